using UnityEngine;

/// <summary>
/// Keeps a drone hovering around a survivor: the override character when one is set, else the
/// nearest living survivor. The drone circles its owner and catches up smoothly.
/// </summary>
public class DroneMovement : MonoBehaviour
{
    [SerializeField] private float hoverDistance = 1.5f;
    [SerializeField] private float orbitSpeed = 60f;
    [SerializeField] private float followSpeed = 4f;
    [SerializeField] private float heightOffset = 1f;

    private Transform myTransform;
    private CharacterBehaviour followedCharacter;
    private float orbitAngle;

    /// <summary>
    /// The character this drone belongs to; while it lives the drone follows only it.
    /// </summary>
    public CharacterBehaviour OverRideCharacter { get; set; }

    private void Awake()
    {
        myTransform = transform;
        orbitAngle = Random.Range(0f, 360f);
    }

    private void Update()
    {
        var target = resolveTarget();
        if (target == null)
        {
            return;
        }

        orbitAngle = Mathf.Repeat(orbitAngle + orbitSpeed * Time.deltaTime, 360f);
        var radians = orbitAngle * Mathf.Deg2Rad;
        var orbitOffset = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f) * hoverDistance;
        var destination = target.Position + orbitOffset + Vector3.up * heightOffset;
        destination.z = myTransform.position.z;

        // Exponential smoothing keeps the catch-up independent of the frame rate.
        var t = 1f - Mathf.Exp(-followSpeed * Time.deltaTime);
        myTransform.position = Vector3.Lerp(myTransform.position, destination, t);
    }

    private CharacterBehaviour resolveTarget()
    {
        if (OverRideCharacter != null && !OverRideCharacter.Character.Stats.IsDead)
        {
            return OverRideCharacter;
        }

        if (followedCharacter != null && !followedCharacter.Character.Stats.IsDead)
        {
            return followedCharacter;
        }

        followedCharacter = null;
        var position = myTransform.position;
        float best = float.MaxValue;
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            if (survivor == null)
            {
                continue;
            }

            float distance = (survivor.Position - position).sqrMagnitude;
            if (distance < best)
            {
                best = distance;
                followedCharacter = survivor;
            }
        }

        return followedCharacter;
    }
}
