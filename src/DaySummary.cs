/*
 * Builds one day's summary card in two phases. Apply fills the day label, a mission card, the
 * surviving characters and the resource counters right away, and stores the package in cachedData.
 * LoadCachedItems later runs a coroutine that reads cachedData, so Apply must come first. The
 * coroutine creates the found-item icons, spreading the work over frames with a caller-supplied
 * Stopwatch. When it finishes it fades the loading overlay out and the content in, then invokes
 * the callback. Generic event missions hide the day, survivor and resource sections.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DaySummary : AbstractSelectableIcon
{
    [Header("Day")]
    [SerializeField]
    private CanvasGroup dayObjectCanvas;
    [SerializeField]
    private TextMeshProUGUI dayField;
    [SerializeField]
    private DaySummaryFoundItem foundItemPrefab;
    [SerializeField]
    private Transform foundItemsContainer;
    [SerializeField]
    private GameObject foundItemsSpacer;

    [Header("Found Items")]
    [SerializeField]
    private GameObject foundItemsTitle;

    [SerializeField]
    private Transform missionCardContainer;
    [Header("Mission Card")]
    [SerializeField]
    private MissionCard missionCardPrefab;

    [Header("Parts")]
    [SerializeField]
    private GameObject partsTitleObject;
    [SerializeField]
    private GameObject partsSpacerObject;

    [SerializeField]
    private GameObject currencyObject;
    [SerializeField]
    private TextMeshProUGUI partsField;
    [SerializeField]
    private GameObject partsObject;
    [SerializeField]
    private TextMeshProUGUI foodField;
    [SerializeField]
    private GameObject foodObject;
    [SerializeField]
    private TextMeshProUGUI toolsField;
    [SerializeField]
    private GameObject toolsObject;

    [Header("Survivors")]
    [SerializeField]
    private GameObject survivorTitleObject;

    [SerializeField]
    private Transform survivorContainer;
    [SerializeField]
    private DaySummarySurvivor survivorPrefab;

    [Header("Auto Scroll")]
    [SerializeField]
    private AutoScrollView autoScroll;

    [Header("Loading")]
    [SerializeField]
    private CanvasGroup loadingCanvas;
    [SerializeField]
    private CanvasGroup contentCanvas;

    private Tween fadingTween;
    private Coroutine fillingRoutine; 

    private DayTrackingPersistency.DayTrackingInformationPackage cachedData;

    /// <summary>
    /// Starts with the loading overlay fully visible and the content hidden; only FillItems fades
    /// them back.
    /// </summary>
    public void Apply(int day, DayTrackingPersistency.DayTrackingInformationPackage data)
    {
        loadingCanvas.alpha = 1f;
        contentCanvas.alpha = 0f;

        // day is zero-based here, so day 0 is shown as day 1 in the localized format.
        dayField.text = string.Format(Loca.Get("day_x"), day + 1).ToUpper();
        var mission_go = Instantiate(missionCardPrefab, Vector3.zero, Quaternion.identity, missionCardContainer);
        mission_go.ApplyMission(data.mission);
        mission_go.Selectable = false;
        mission_go.Disabled = true;


        bool isGenericMission = data.mission is GenericEventMission;
        // Stretches the mission card to fill its container by zeroing the anchors and offsets.
        var rect = mission_go.GetComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;

        dayObjectCanvas.alpha = isGenericMission ? 0 : 1;

        DestroyAllChildren(survivorContainer);
        survivorContainer.gameObject.SetActive(!isGenericMission);
        survivorTitleObject.SetActive(!isGenericMission);
        if (!isGenericMission && data.characters != null)
        {
            // Character stats use one-based days. For day 2 this keeps survivors with DayFound ≤ 3
            // who never died (-1) or died on day 3 or later. Survivors who die on this very day
            // are still listed, so DaySummarySurvivor can mark them dead.
            foreach (var survivor in data.characters.Where(t => t != null).Where(t => t.Stats.DayFound <= day+1).Where(t => t.Stats.DayDied == -1 || t.Stats.DayDied > day))
            {
                var survivor_go = Instantiate(survivorPrefab, Vector3.zero, Quaternion.identity, survivorContainer);
                survivor_go.ApplyCharacter(survivor, day);
            }
        }

        partsTitleObject.SetActive(!isGenericMission);
        partsSpacerObject.SetActive(!isGenericMission);

        currencyObject.SetActive(!isGenericMission);
        partsObject.SetActive(!isGenericMission);
        partsField.text = data.parts.ToString();
        foodObject.SetActive(!isGenericMission);
        foodField.text = data.food.ToString();
        // Tools stay hidden at zero, but the text is written either way.
        toolsObject.SetActive(!isGenericMission && data.tools > 0f);
        toolsField.text = data.tools.ToString();

        cachedData = data;
    }

    public void LoadCachedItems(Action callback, Stopwatch stopWatch)
    {
        // The handle is kept so OnDestroy can stop a fill that is still running.
        fillingRoutine = StartCoroutine(FillItems(callback, stopWatch));
    }

    private IEnumerator FillItems(Action callback, Stopwatch stopWatch)
    {
        var data = cachedData;
        // The frame budget is about 33.3 ms, matching 30 frames per second. The stopwatch is the
        // caller's, so time it has already counted uses up part of the first frame's budget.
        var allowedFrameLength = 1000f/30f;

        DestroyAllChildren(foundItemsContainer);

        List<IEquipable> foundItems = new List<IEquipable>();

        // Icons appear in this order: powers, then items, then weapons.
        if (data.foundPowers != null)
            foundItems.AddRange(data.foundPowers);
        if (data.foundItems != null)
            foundItems.AddRange(data.foundItems);
        if (data.foundWeapons != null)
            foundItems.AddRange(data.foundWeapons);

        // With nothing found, the title and spacer are hidden; nothing here turns them back on.
        if (foundItems.Count == 0)
        {
            foundItemsTitle.SetActive(false);
            foundItemsSpacer.SetActive(false);
        }

        foreach (var item in foundItems)
        {
            var item_go = Instantiate(foundItemPrefab, Vector3.zero, Quaternion.identity, foundItemsContainer);
            item_go.ApplyItem(item);
            // The check runs after each icon. Once the budget is spent, it waits one frame and
            // restarts the stopwatch for the next batch.
            if(stopWatch.ElapsedMilliseconds > allowedFrameLength)
            {
                yield return null;
                stopWatch.Restart();
            }
        }

        // Auto-scrolling is turned on only after all icons exist.
        autoScroll.enabled = true;
        // Fades the loading overlay out over 0.1 s, then the content in over 0.25 s. fadingTween
        // is reassigned so OnDestroy kills whichever fade is running.
        fadingTween = loadingCanvas.DOFade(0f, 0.1f).OnComplete(() =>
        {
            fadingTween = contentCanvas.DOFade(1f, 0.25f);
        });

        // The callback runs as soon as the icons are built, before the fades finish.
        callback?.Invoke();
    }

    /// <summary>
    /// Stops the fill coroutine and any running fade so neither keeps working on this object's
    /// canvases after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (fillingRoutine != null)
        {
            StopCoroutine(fillingRoutine);
        }
        fadingTween?.Kill();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so looping over the live child list while
    /// removing children works.
    /// </summary>
    private void DestroyAllChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Selection has no visual effect on this icon; all three overrides are empty.
    /// </summary>
    public override void Deselect()
    {

    }

    public override void Highlight()
    {
        
    }

    public override void Select()
    {
        
    }
}
