/*
 * Shows the shared currency panel above this object's canvas while the expandable panel on the
 * same object is open, and stops showing it when the panel closes. This object is passed as the
 * requester for both calls.
 */
using UnityEngine;

public class ShowCurrencyPanelWhenPanelOpen : MonoBehaviour
{
    [SerializeField] int layerOffset = 1;
    
    Canvas referenceCanvas;
    CurrencyPanel currencyPanel;

    AbstractExpandablePanel panel;

    void Start()
    {
        panel = GetComponent<AbstractExpandablePanel>();
        referenceCanvas = GetComponentInParent<Canvas>();

        // Without an expandable panel there is no subscription, and the currency panel is never
        // looked up.
        if(panel == null)
        {
            return;
        }

        currencyPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CurrencyPanel>();

        panel.OnOpenStateChanged += OnOpenStateChanged;
    }

    void OnDestroy()
    {
        if(panel != null)
        {
            panel.OnOpenStateChanged -= OnOpenStateChanged;
        }
    }

    void OnOpenStateChanged(bool expanded)
    {
        if(expanded)
        {
            // Example: a parent canvas sorting order of 5 with layerOffset 1 asks for order 6,
            // drawing the currency panel above this canvas.
            currencyPanel.Show(this, referenceCanvas.sortingOrder + layerOffset);
        }
        else
        {
            currencyPanel.StopShowing(this);
        }
    }
}
