/*
 * Shows or hides the currency display by counting requesters. Each caller registers with Show and
 * a sorting layer, and the panel fades in while any request remains, drawn at the highest
 * requested layer. It fades out once every requester has called StopShowing.
 */
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine;

public class CurrencyPanel : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup hidingCanvasGroup;
    /// <summary>
    /// Keyed by requester; a repeated Show from the same requester keeps its first layer.
    /// </summary>
    private Dictionary<object, int> showRequests = new Dictionary<object, int>();

    private Canvas myCanvas;

    private void Awake()
    {
        myCanvas = GetComponent<Canvas>();
        
        //make sure this is singleton
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CurrencyPanel>();
        Refresh();
    }

    public void Show(object requester, int layer)
    {
        if (showRequests.ContainsKey(requester) == false)
        {
            showRequests.Add(requester,layer);    
        }
        Refresh();
    }
    
    public void StopShowing(object requester)
    {
        if (showRequests.ContainsKey(requester))
        {
            showRequests.Remove(requester);            
        }
        Refresh();
    }

    private void Refresh()
    {
        var shown = showRequests.Count > 0;
        SetShown(shown);
    }

    private Tween hideTween;
    private void SetShown(bool shown)
    {
        // Kills a running fade so that quick show and hide calls don't fight.
        hideTween?.Kill();
        if (shown)
        {
            // Requests at layers 5 and 10 give a sorting order of 10.
            int max = showRequests.Values.Max();
            myCanvas.sortingOrder = max;
        }
        hidingCanvasGroup.blocksRaycasts = shown;
        hidingCanvasGroup.interactable = shown;
        hideTween = hidingCanvasGroup.DOFade(shown ? 1 : 0, 0.4f).SetEase(Ease.InOutSine);
    }
}
