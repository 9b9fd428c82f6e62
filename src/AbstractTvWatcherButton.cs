/*
 * Base for a UI button that starts a rewarded TV watch through the scene's PartsAndScrapTvWatcher,
 * passing the subclass's callerId. On enable it finds and caches that watcher, rewires the click
 * listener and starts a loop that shows the reward amount and swaps icons. A successful watch
 * hides the representation and then calls watchingComplete. Every frame, Update shows or hides the
 * representation from shouldHide, so subclasses control visibility through that method.
 */
using System.Collections;
using PS.Ads;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractTvWatcherButton : MonoBehaviour
{
    [SerializeField] private Text amountText;
    [SerializeField] private GameObject representationToActivate;
    [SerializeField] private Image partsIcon;
    [SerializeField] private Image scrapIcon;

    private PartsAndScrapTvWatcher tvWatcher;
    protected Button button;

    private void Awake()
    {
        button = GetComponentInChildren<Button>();
    }

    protected virtual void OnEnable()
    {

        // The watcher is looked up once and kept across disable and enable cycles.
        if (tvWatcher == null)
        {
            tvWatcher = FindObjectOfType<PartsAndScrapTvWatcher>();
        }
        registerButtonEvent();
        StartCoroutine(rewardDisplayLoop());
    }

    private IEnumerator rewardDisplayLoop()
    {
        // All reward visuals stay hidden for one frame before the loop starts showing the scrap
        // icon and the amount.
        this.partsIcon.enabled = this.scrapIcon.enabled = amountText.enabled = false;
        yield return null;

        this.scrapIcon.enabled = amountText.enabled = true;
        WaitForSeconds wait = new WaitForSeconds(2f);

        bool showScrap = true;
        while (true)
        {
            var amount = tvWatcher.RewardedAmount();
            amountText.text = "+" + amount.Parts;
            yield return wait;
                
            // With a positive parts amount the icons alternate every two seconds, parts on the
            // first pass and scrap on the next; otherwise the scrap icon stays on.
            if (amount.Parts > 0)
            {
                showScrap = !showScrap;
                this.partsIcon.enabled = !showScrap;
                this.scrapIcon.enabled = showScrap;
            }
            else
            {
                this.partsIcon.enabled = false;
                this.scrapIcon.enabled = true;
            }
        }
    }

    private void registerButtonEvent()
    {
        // OnEnable runs on every enable, so clearing first keeps repeated enables from stacking
        // several watch requests on one click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
            tvWatcher.StartWatchTV(callerId(), watchCallback));
    }

    private void watchCallback()
    {
        hideMe();
        watchingComplete();
    }

    protected void hideMe()
    {
        representationToActivate.SetActive(false);
    }
    
    protected void show()
    {
        representationToActivate.SetActive(true);
    }

    private void Update()
    {
        if (shouldHide())
        {
            hideMe();
            return;
        }
        show();
    }

    /// <summary>
    /// Gets the caller id for the tv watch reward
    /// </summary>
    protected abstract string callerId();

    /// <summary>
    /// when successfull watch, hide me after end
    /// </summary>
    protected abstract void watchingComplete();

    /// <summary>
    /// Determines if this button should be hidden
    /// </summary>
    protected abstract bool shouldHide();
}
