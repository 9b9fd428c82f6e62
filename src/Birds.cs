/*
 * Scatters flocks of bird particles. On Start, each assigned particle system gets a random burst
 * count and the idle material. FlyAway switches the systems that are playing to the flying look,
 * then stops and clears every system after a delay. Start caches the renderers by index, so
 * particleRenderers lines up with particles, and FlyAway must not run before Start.
 */
using System.Collections;
using UnityEngine;

public class Birds : MonoBehaviour {
    [SerializeField]
    private int animRowFlying;

    [SerializeField]
    private int animRowIdle;

    [SerializeField]
    private float animSpeedFly;

    [SerializeField]
    private float animSpeedIdle;

    [SerializeField]
    private Material flyingMaterial;

    /// <summary>
    /// Set by the first FlyAway call; later calls return at once, so the delayed clear is scheduled
    /// only once.
    /// </summary>
    private bool hasFlownAway;

    [SerializeField]
    private Material idleMaterial;

    [SerializeField]
    private int maxBirdsPerParticleSystem;

    [SerializeField]
    private int minBirdsPerParticleSystem;
    [SerializeField]
    private ParticleSystem[] particles;

    private Renderer[] particleRenderers;

    [SerializeField]
    private float flyTimeBeforeDestroy = 1f;

    void Start() {
        particleRenderers = new Renderer[particles.Length];
        for (int i = 0; i < particles.Length; i++) {
            var particle = particles[i];
            var particleRenderer = particleRenderers[i] = particle.GetComponent<Renderer>();

            ApplyMaxBirdCount(particle);
            
            SetAnimationSpeed(particle, animSpeedIdle);
            SetAnimation(particle, particleRenderer, false, idleMaterial);
        }
    }

    private void ApplyMaxBirdCount(ParticleSystem particle) {
        // Random.Range on ints excludes its upper bound, so the +1 makes the maximum reachable:
        // min 2 and max 5 give 2 to 5 birds.
        int maxBirds = Random.Range(minBirdsPerParticleSystem, maxBirdsPerParticleSystem + 1);
        particle.emission.SetBurst(0,new ParticleSystem.Burst(0, maxBirds));

        // With zero birds the system is never played, which also makes FlyAway skip it.
        if (maxBirds > 0) {
            particle.Play();
        }
    }

    public void FlyAway() {
        if (hasFlownAway) {
            return;
        }

        for (int i = 0; i < particles.Length; i++) {
            var particle = particles[i];
            if (!particle.isPlaying) {
                continue;
            }

            SetSpeed(particle);
            SetAnimationSpeed(particle, animSpeedFly);
            
            var particleRenderer = particleRenderers[i];
            SetAnimation(particle, particleRenderer, true, flyingMaterial);
        }

        StartCoroutine(DelayedDestroy());
        hasFlownAway = true;
    }

    private IEnumerator DelayedDestroy() {
        yield return new WaitForSeconds(flyTimeBeforeDestroy);
        foreach (var particle in particles) {
            particle.Stop();
            particle.Clear();
        }
    }

    /// <summary>
    /// Sets the velocity-over-lifetime multiplier to 1, so the module's velocities apply at full
    /// scale during flight.
    /// </summary>
    private void SetSpeed(ParticleSystem particle) {
        var velocityModule = particle.velocityOverLifetime;
        velocityModule.speedModifier = new ParticleSystem.MinMaxCurve(1);
    }

    private void SetAnimation(ParticleSystem particle, Renderer particleRenderer, bool animated, Material mat) {
        particleRenderer.sharedMaterial = mat;
        var animModule = particle.textureSheetAnimation;
        animModule.enabled = animated;
    }

    private void SetAnimationSpeed(ParticleSystem particle, float speed) {
        var main = particle.main;
        // Reads the constant lifetime only. The cycle count is lifetime times speed, rounded:
        // lifetime 4 and speed 1.5 give 6 sheet cycles per particle.
        float lifetime = main.startLifetime.constant;

        var animModule = particle.textureSheetAnimation;
        animModule.cycleCount = Mathf.RoundToInt(lifetime * speed);
    }
    
}
