/*
 * Each LateUpdate, turns a character's sprites and weapon toward the current fight position or
 * target. It tracks the equipped weapon, re-subscribing the recoil handler to its shot event when
 * the slot changes. It picks a target point, flips both renderers by which side that point is on,
 * then orients the weapon holder for melee or ranged weapons. Ranged weapons get an angle eased
 * toward the target. Each shot triggers a short punch tween against the aim direction.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CharacterToEnemyFacing : MonoBehaviour {
    [SerializeField] private SpriteRenderer baseCharacterRenderer;
    [SerializeField] private float lerpFactor = 8f;
    [SerializeField] private SpriteRenderer overlayRenderer;

    private CharacterBehaviour character;

    private WeaponInstance currentWeaponInstance;
    private Transform myTransform;
    private Tween rotationTween;

    [SerializeField] private Transform weaponHolderTransform;
    [SerializeField] private Transform weaponTransform;

    [SerializeField] private Transform muzzleTransform;

    private AutoFightController autoFightController;
    private FightHandler fightHandler;
    private Vector3 targetPosition;
    private Vector3 lerpedTargetPosition;

    private Tween recoilTween;

    #region Monobehaviour

    private void Awake() {
        character = GetComponent<CharacterBehaviour>();
        myTransform = transform;
        fightHandler = GetComponent<FightHandler>();
        autoFightController = GetComponent<AutoFightController>();
    }

    private void OnDestroy() {
        if (currentWeaponInstance != null) currentWeaponInstance.HasShot -= CurrentWeaponInstance_hasShot;
    }

    private void LateUpdate() {
        var weaponItemSlot = character.Character.Stats.WeaponItemSlot;
        // Comparing against the cached instance detects weapon swaps; the old instance is
        // unsubscribed first so a weapon never holds a stale handler.
        if (weaponItemSlot != currentWeaponInstance) {
            if (currentWeaponInstance != null) currentWeaponInstance.HasShot -= CurrentWeaponInstance_hasShot;
            currentWeaponInstance = weaponItemSlot;
            // Only weapons with positive Range get recoil on shots.
            if (currentWeaponInstance != null && currentWeaponInstance.Range > 0)
                currentWeaponInstance.HasShot += CurrentWeaponInstance_hasShot;
        }


        var myPosition = myTransform.position;
        var activeTime = Time.time;
        var currentTarget = character.CurrentTarget;
        // Within one second of the last fight the last fought position wins; otherwise a live
        // MonoBehaviour target (Unity's null check catches destroyed ones) is used; failing both,
        // the previous target point is kept.
        targetPosition = activeTime - fightHandler.LastFightTime < 1 ? (Vector3)fightHandler.LastFoughtPosition :
            currentTarget is MonoBehaviour monoTarget && monoTarget != null ? character.CurrentTarget.Position : targetPosition;


        var deltaTime = Time.deltaTime;
        lerpedTargetPosition = targetPosition;
        var wasFacingLeft = baseCharacterRenderer.flipX;
        var isFacingLeft = lerpedTargetPosition.x < myPosition.x;
        baseCharacterRenderer.flipX = isFacingLeft;
        overlayRenderer.flipX = isFacingLeft;
        if (weaponItemSlot == null) return;
        var weaponInformation = weaponItemSlot.WeaponType.WeaponInformation;


        muzzleTransform.localPosition = weaponInformation.MuzzlePosition;

        var isMelee = currentWeaponInstance.BulletSpeed == 0;

        // Uses the previous frame's facing: ranged weapons get the opposite sign to melee, pairing
        // with the 180° y rotation below.
        var scaleValue = (wasFacingLeft ? -1 : 1) * (isMelee ? 1 : -1);
        weaponHolderTransform.localScale = new Vector3(scaleValue, 1, 1);

        var eulerHolder = weaponHolderTransform.localEulerAngles;
        eulerHolder.y = isMelee ? 0 : 180;
        weaponHolderTransform.localEulerAngles = eulerHolder;

        // Melee weapons keep zero local rotation and skip angle easing.
        if (isMelee) {
            weaponTransform.localEulerAngles = Vector3.zero;
            return;
        }

        var desiredWeaponAngle = 0f;
        var targetWeaponAngle = 0f;

        var deltaTarget = targetPosition - myPosition;

        // Outside the one-second fight window desiredWeaponAngle stays 0, so the weapon eases back
        // to level.
        if (activeTime - fightHandler.LastFightTime < 1) {
            var range = weaponItemSlot.Range;

            var weaponFlagged = weaponInformation.FlipFacingAxis;


            var direction = weaponFlagged ? myTransform.up : myTransform.right * (wasFacingLeft ? -1 : 1);
            desiredWeaponAngle = Vector2.Angle(deltaTarget, direction);
            // Vector2.Angle is unsigned (0–180), so the sign is taken from whether the target is
            // below the character, or always negated for flagged weapons.
            desiredWeaponAngle = weaponFlagged ? -desiredWeaponAngle : targetPosition.y < myPosition.y ? -desiredWeaponAngle : desiredWeaponAngle;
        }

        // Eases a fraction deltaTime × lerpFactor of the way each frame; at 60 fps with factor 8
        // that is about 13%, with LerpAngle taking the short way across 0/360.
        targetWeaponAngle = Mathf.LerpAngle(weaponTransform.localEulerAngles.z, desiredWeaponAngle, deltaTime * lerpFactor);

        // A facing change completes any running rotation tween; while one exists, the per-frame
        // angle is not written.
        if (wasFacingLeft != isFacingLeft && rotationTween != null) rotationTween.Kill(true);
        if (rotationTween != null) return;
        var localEuler = new Vector3(0f, 0f, targetWeaponAngle);
        weaponTransform.localEulerAngles = localEuler;
    }

    #endregion


    private void CurrentWeaponInstance_hasShot() {
        // Only one recoil runs at a time; the completion callback clears the field so the next
        // shot can start another.
        if (recoilTween != null) return;

        var myPosition = myTransform.position;
        var deltaTarget = targetPosition - myPosition;

        var aps = currentWeaponInstance.AttacksPerSeconds;

        // Mathf.Lerp clamps its factor, so 0 attacks per second gives 0.15, 1.75 gives 0.085 and
        // 3.5 or more gives 0.02: faster weapons kick less.
        var maxRecoilDistance = Mathf.Lerp(0.02f, 0.15f, 1f - aps / 3.5f);

        var localRecoilVector = -deltaTarget.normalized * maxRecoilDistance;
        recoilTween = weaponHolderTransform.DOPunchPosition(localRecoilVector, 0.1f, 10).OnComplete(() => recoilTween = null);
    }

    public static float ClampAngle(float angle, float min, float max) {
        // For angles near 0°, values above 180 are mapped to negatives so clamping works across
        // the seam: angle 350, min 300, max 30 becomes -10 within [-60, 30], then returns as 350.
        if (angle < 90 || angle > 270) {
            if (angle > 180) angle -= 360;
            if (max > 180) max -= 360;
            if (min > 180) min -= 360;
        }

        angle = Mathf.Clamp(angle, min, max);
        if (angle < 0) angle += 360;
        return angle;
    }
}
