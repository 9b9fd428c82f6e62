/*
 * Sets this rect's height to the summed heights of the reference rects plus additionalSize, capped
 * at the canvas scaler's reference height minus padding on both sides. It recomputes one frame
 * after Start and whenever the reference height changes.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ScalingSettingsWindow : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] refRectTransforms = default;

    [SerializeField]
    private float additionalSize = default;

    [SerializeField]
    private float padding = 100;

    private CanvasScaler canvas;

    private RectTransform myRect;

    private float oldResolutionY;

    private void Start()
    {
        canvas = GetComponentInParent<CanvasScaler>();
        myRect = GetComponent<RectTransform>();
        StartCoroutine(deferedUpdate());
    }

    private IEnumerator deferedUpdate()
    {
        yield return null;

        UpdateSize();
    }

    private void Update()
    {
        // oldResolutionY starts at 0, so for any non-zero reference height the first Update
        // recomputes too and stores the cap height used below.
        if (oldResolutionY != canvas.referenceResolution.y)
        {
            oldResolutionY = canvas.referenceResolution.y;
            UpdateSize();
        }
    }

    private void UpdateSize()
    {
        float newSize = additionalSize;
        foreach (RectTransform rect in refRectTransforms)
        {
            newSize += rect.rect.height;
        }

        // clamp
        newSize = Mathf.Clamp(newSize, 0, oldResolutionY - padding * 2);

        Vector2 sizePrefs = myRect.sizeDelta;
        sizePrefs.y = newSize;
        myRect.sizeDelta = sizePrefs;
    }
}
