/*
 * Shows a loot glyph over currency loot under the pointer, but only while a wave runs and the
 * pointer is off UI. Each LateUpdate asks CurrencyLooter for loot at the pointer's world position,
 * and the two property setters turn every change into a Hide or TryToExpand call.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ContextLootGlyphFeedback : AbstractInfoBubble {
    public bool DisplayCancel {
        get => displayCancel;
        set {
            if (displayCancel == value) return;
            displayCancel = value;
            // The label is cached rather than written to the text field; ApplyCachedInformation
            // copies it over, and the Hide and TryToExpand pair restarts the bubble in the new
            // state.
            cachedText = displayCancel ? Loca.Get("cancel").ToUpper() : Loca.Get("glyphs/Button_Loot").ToUpper();
            Hide();
            TryToExpand();
        }
    }

    [SerializeField] private GameObject hidableObject;
    private Transform glyphTransform;
    private bool displayCancel = false;
    private Tween timeOutTween;
    private CurrencyLooter looter;
    private WorldMouseClicker worldMouseClicker;
    private RAGameManager gameManager;
    private Camera cam;
    private string cachedText;
    private bool isTrackingPosition;
    private Vector3 trackPosition;

    protected override GameObject ActivatableObject => hidableObject;

    public override void ApplyCachedInformation() {
        text.text = cachedText;
    }
    private bool GlyphIsShown {
        get => glyphIsShown;
        set {
            if (glyphIsShown == value) return;
            glyphIsShown = value;
            if (glyphIsShown) TryToExpand();
            else Hide();
        }
    }
    private bool glyphIsShown = true;

    private void OnEnable() {
        glyphTransform = transform;
        cam = Camera.main;
        worldMouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
        looter = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CurrencyLooter>();
        gameManager = RAGameManager.FindInstance();
        // displayCancel starts false, so setting true here passes the equality guard and fills
        // cachedText before the first expansion.
        DisplayCancel = true;
    }

    private void OnDisable() {
        StopAllCoroutines();
    }


    private void LateUpdate() {
        if (!gameManager.WaveInfo.IsWaveRunning) {
            GlyphIsShown = false;
            isTrackingPosition = false;
            return;
        }
        Vector3 mousePos = worldMouseClicker.GetPointerPosition();
        Vector3 mouseWorldPos = cam.ScreenToWorldPoint(mousePos);
        if (!worldMouseClicker.IsMouseNotOverUI()) {
            GlyphIsShown = false;
            return;
        }
        AbstractCurrencyLoot loot = looter.LootAtPosition(mouseWorldPos);

        if (loot != null) {
            // A glyph that is about to reappear cancels any pending timeout, so tracking is not
            // switched off under it.
            if (!GlyphIsShown) timeOutTween?.Kill(false);
            isTrackingPosition = true;
            trackPosition = loot.transform.position;
            // Loot that already has a looter shows the cancel label instead of the loot label.
            DisplayCancel = loot.Looter != null;
        } else if (GlyphIsShown) {
            timeOutTween?.Kill(false);
            // Tracking stops only after the shrink duration, which keeps the glyph on the loot
            // while it collapses; a new delay replaces any earlier one.
            timeOutTween = DOVirtual.DelayedCall(TweenSetting.ShrinkingDuration, () => isTrackingPosition = false);
        }
        GlyphIsShown = loot != null;
        if (isTrackingPosition) glyphTransform.position = cam.WorldToScreenPoint(trackPosition);
    }

    [SerializeField] private TextMeshProUGUI text;
}
