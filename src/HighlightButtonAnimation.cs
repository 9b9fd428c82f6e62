/*
 * Pulses the object while it is enabled. Each enable kills the transform's running tweens and
 * restores the scale captured in Awake. It then loops a yoyo scale to scaleFactor times that size
 * (1.1 gives 10% larger) over duration, and blends an attached Image's colour toward endColor the
 * same way.
 */
using DG.Tweening;
using PS.Debugging;
using UnityEngine;
using UnityEngine.UI;
using Logger = PS.Debugging.ModalLogger;
public class HighlightButtonAnimation : MonoBehaviour
{
    private Vector3 initialScale;

    [SerializeField] private float scaleFactor = 1.1f;
    [SerializeField] private float duration    = 1f;

    [SerializeField] private Color endColor;

    void Awake()
    {
        initialScale = transform.localScale;
    }



    private void OnEnable()
    {
        this.transform.DOKill();
        this.transform.localScale = initialScale;
        this.transform.DOScale(this.initialScale * this.scaleFactor, this.duration).SetLoops(-1, LoopType.Yoyo);
        var image = GetComponent<Image>();
        if (image)
        {
            image.DOBlendableColor(endColor,this.duration).SetLoops(-1,LoopType.Yoyo);
        }
    }

}
