/*
 * Restarts the assigned particle system from an empty state whenever this object is enabled.
 */
using UnityEngine;

public class PlayParticleSystemOnEnable : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particles;

    private void OnEnable()
    {
        particles.Clear();
        particles.Play();
    }
}
