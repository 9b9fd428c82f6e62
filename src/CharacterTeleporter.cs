/*
 * Plays a teleport effect on a character's sprites, moves the character's pathfinder to a target
 * after a delay, fades the effect out again, then restores the sprites' materials and destroys its
 * own GameObject. Start finds the parent AIPathDD, its sprite renderers and two singleton tactics,
 * then calls StartTeleport straight away, so SetTarget and SetTeleportDelay have to be called
 * before Start runs, for example right after Instantiate. StartTeleport adds this component to the
 * character's AutonomousLocks, adds one fade component per sprite and schedules performTeleport.
 * performTeleport removes the lock and schedules cleanUP. cleanUpTween holds whichever of these
 * delayed calls is pending.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pathfinding;
using UnityEngine;

public class CharacterTeleporter : MonoBehaviour, ITargetSetter
{
    [SerializeField] private bool activateRegroup = true;

    private readonly Dictionary<SpriteRenderer, Material> materialCache = new Dictionary<SpriteRenderer, Material>();
    private readonly List<_2dxFX_NewTeleportation2> teleportEffects = new List<_2dxFX_NewTeleportation2>();

    [SerializeField] private float teleportDelay = 2f;

    private Tween cleanUpTween;
    private AIPathDD pathfinder;
    private ShootAtPlayerTarget shootAt;
    private SquadRegroupTactic regroupTactic;
    private SpriteRenderer[] spriteRenderers;

    private Vector3 teleportTarget;

    public void SetTarget(Vector3 target)
    {
        teleportTarget = target;
    }

    public void SetTeleportDelay(float _delay)
    {
        teleportDelay = _delay;
    }

    private void Start()
    {
        pathfinder = GetComponentInParent<AIPathDD>();
        // Renderers without a sprite are left out, so they get no effect component and are not
        // restored later.
        spriteRenderers = pathfinder.GetComponentsInChildren<SpriteRenderer>().Where(t => t.sprite != null).ToArray();
        regroupTactic = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SquadRegroupTactic>();
        shootAt = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ShootAtPlayerTarget>();

        StartTeleport();
    }

    private void StartTeleport()
    {
        var character = pathfinder.GetComponent<CharacterBehaviour>();
        if (character == null)
        {
            return;
        }

        // Aborts and destroys itself when the character is hidden. It also aborts when the
        // character is not autonomous, unless the shoot-at tactic is the one and only lock.
        if (!character.IsVisible ||
            !character.Autonomous && (character.AutonomousLocks.Count != 1 || !character.AutonomousLocks.Contains(shootAt)))
        {
            cleanUP();
            return;
        }

        // Registers this teleporter as a lock on the character; performTeleport removes it again
        // whether or not the move happens.
        character.AutonomousLocks.Add(this);

        foreach (var renderer in spriteRenderers)
        {
            // The shared material is stored before the effect component is added, so cleanUP can
            // put it back afterwards.
            materialCache.Add(renderer, renderer.sharedMaterial);
            var effect = renderer.gameObject.AddComponent<_2dxFX_NewTeleportation2>();
            teleportEffects.Add(effect);
        }

        foreach (var t in teleportEffects)
        {
            t._Fade = 0f;
            // Fades each effect from 0 to 1 over teleportDelay, the same time as the delayed call
            // below, so the move happens when the effect is full.
            DOTween.To(() => t._Fade, x => t._Fade = x, 1f, teleportDelay);
        }

        cleanUpTween = DOVirtual.DelayedCall(teleportDelay, performTeleport);
    }

    private void performTeleport()
    {
        // Equals(null) also catches a pathfinder whose Unity object was destroyed during the
        // delay.
        if (pathfinder == null || pathfinder.Equals(null))
        {
            return;
        }

        var character = pathfinder.GetComponent<CharacterBehaviour>();
        if (character == null)
        {
            return;
        }

        // The fade-out and the wait before clean-up each take half the delay; for example, a 2 s
        // delay gives 1 s.
        var t = teleportDelay * .5f;

        if (character.IsVisible)
        {
            // The move and the regroup happen only if the character is still visible; otherwise
            // the lock is still released and clean-up still follows.
            pathfinder.Teleport(teleportTarget, true);
            foreach (var te in teleportEffects)
            {
                te._Fade = 1f;
                DOTween.To(() => te._Fade, x => te._Fade = x, 0f, t);
            }

            if (activateRegroup)
            {
                regroupTactic.RegroupForPos(pathfinder.transform.position);
            }
        }

        character.AutonomousLocks.Remove(this);
        // cleanUP runs once the fade-out has finished.
        cleanUpTween = DOVirtual.DelayedCall(t, cleanUP);
    }

    private void OnDisable()
    {
        // Disabling removes the effects and destroys the object at once; OnDestroy then kills any
        // pending delayed call.
        cleanUP();
    }

    private void OnDestroy()
    {
        // Kills the pending teleport or clean-up so it does not run on a destroyed object.
        cleanUpTween?.Kill();
    }

    private void cleanUP()
    {
        foreach (var te in teleportEffects)
        {
            Destroy(te);
        }

        foreach (var mat in materialCache)
        {
            var spriteRenderer = mat.Key;
            // The renderer may have been destroyed since it was cached; such entries are skipped.
            if (spriteRenderer == null || spriteRenderer.Equals(null))
            {
                continue;
            }

            spriteRenderer.sharedMaterial = mat.Value;
        }

        Destroy(gameObject);
    }
}
