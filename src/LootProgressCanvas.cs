/*
 * Drives a loot progress widget made of a fill bar, an animated dots indicator, a bobbing pointer
 * arrow, a pop-in scale for the whole container and pooled particle bursts. Awake takes the shared
 * pool and starts the widget hidden, not pointing and not looting, and callers then toggle each
 * part independently. Each toggle first kills or stops its previous tween or coroutine, so
 * repeated calls do not stack animations.
 */
using DG.Tweening;
using PS.OptimizationTools;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LootProgressCanvas : MonoBehaviour {
    [SerializeField] private Image fill = null;
    [SerializeField] private Image dots = null;
    [SerializeField] private float dotAnimInterval;
    [SerializeField] private RectTransform pointerArrow = null;
    [SerializeField] private RectTransform pointerStart = null;
    [SerializeField] private float pointDistance;
    [SerializeField] private Transform container = null;
    [SerializeField] private PanelTweenSetting popupTween = null;
    [SerializeField] private int pixelHeight;

    [SerializeField] private Transform particlePivot;
    [SerializeField] private ParticleSystem particles;
    private GameObjectPool pool;

    private Coroutine dotRoutine = null;

    private float fillPercentage;
    public float FillPercentage {
        get { return fillPercentage; }
        // The fill snaps to steps of 1/pixelHeight: with pixelHeight 100, a value of 0.337 becomes
        // round(33.7)/100 = 0.34.
        set { fillPercentage = value; fill.fillAmount = Mathf.Round(fillPercentage * pixelHeight) / pixelHeight; }
    }

    private void Awake() {
        pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
        SetVisible(false);
        SetPointing(false);
        SetActiveLooting(false);
    }

    public void SetPointing(bool _pointing) {
        pointerArrow.gameObject.SetActive(_pointing);
        pointerArrow.DOKill();
        // Resetting to the start position after the kill keeps the yoyo from drifting when
        // pointing is toggled in the middle of a move.
        pointerArrow.localPosition = pointerStart.localPosition;
        if (_pointing) {
            pointerArrow.DOLocalMoveY(pointerArrow.localPosition.y - pointDistance, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
    }

    public void SetVisible(bool visible) {
        container.DOKill();

        Vector3 endScale = visible ? Vector3.one : Vector3.zero;
        float time = visible ? popupTween.ExpandingDuration : popupTween.ShrinkingDuration;
        Ease ease = visible ? popupTween.ExpandingEase : popupTween.ShrinkingEase;

        container.DOScale(endScale, time).SetEase(ease);
    }

    public void PlayParticles() {
        if(particles == null) return;

        var g = pool.RequestInstance(particles.transform, null, true);
        // The Vector2 cast drops the pivot's z, so the particles are placed at z 0.
        g.transform.position = (Vector2)particlePivot.position;
        g.GetComponent<ParticleSystem>().Play();
    }

    public void SetActiveLooting(bool state) {
        dots.enabled = state;

        if (dotRoutine != null) {
            StopCoroutine(dotRoutine);
        }

        if (state) {
            dotRoutine = StartCoroutine(DotRoutine());
        }
    }

    /// <summary>
    /// Loops forever, filling the dots in thirds and then emptying them, one step per
    /// dotAnimInterval, and reuses one WaitForSeconds for every wait.
    /// </summary>
    private IEnumerator DotRoutine() {
        WaitForSeconds delay = new WaitForSeconds(dotAnimInterval);

        while (true) {
            dots.fillAmount = 0.33f;
            yield return delay;
            dots.fillAmount = 0.66f;
            yield return delay;
            dots.fillAmount = 1f;
            yield return delay;
            dots.fillAmount = 0f;
            yield return delay;
        }
    }

}
