using UnityEngine;

namespace PS.Games.RA.Game
{
    /// <summary>
    /// A place survivors are sent to as a group, such as the truck or a door; listed in the target
    /// registry while enabled so the forced grouping handlers can bid on it.
    /// </summary>
    public class BaseCharacterTarget : MonoBehaviour, ICharacterTarget
    {
        private Transform myTransform;

        public Vector3 Position => myTransform.position;

        private void Awake()
        {
            myTransform = transform;
        }

        private void OnEnable()
        {
            CharacterTargetRegistry.Instance.Add(this);
        }

        private void OnDisable()
        {
            CharacterTargetRegistry.Instance.Remove(this);
        }
    }
}
