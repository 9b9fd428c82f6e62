/*
 * A scene point that characters can target, with a serialized priority, its current position and a
 * cap of two claimers; it registers itself with the shared target registry while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class WanderPoint : MonoBehaviour, ICharacterTarget, ILimitedCharacterTarget
{
    private Transform myTransform;
    private void Awake() {
        this.myTransform = this.transform;
    }
    [SerializeField]
    private float priority = 1;
    public float Priority {
        get {
            return this.priority;
        }
    }
    public Vector3 Position {
        get {
            return myTransform.position;
        }
    }
    public int MaxClaims {
        get {
            return 2;
        }
    }
    public HashSet<CharacterBehaviour> Claimers { get; private set; }
    private void OnEnable() {
        // The claimer set is rebuilt on each enable, so claims held before a disable are dropped
        // when the point comes back.
        this.Claimers = new HashSet<CharacterBehaviour>();
        CharacterTargetRegistry.Instance.Add(this);
    }
    private void OnDisable() {
        CharacterTargetRegistry.Instance.Remove(this);
    }
}
