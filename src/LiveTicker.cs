using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LiveTicker : MonoBehaviour
{
    [SerializeField]
    private LiveTickerMessages messages;
    
    [SerializeField]
    private float speed = 1.5f;

    private int msgs;

    [SerializeField]
    private ScrollRect scroll;

    [SerializeField]
    private Text tickerText;

    private void Start()
    {
    }

    /// <summary>
    /// Picks numberOfMessages random messages from all messages and sets up the text in the ticker
    /// </summary>
    public void ShowTickerMessages(int numberOfMessages)
    {
        ShowTicker();

        msgs = numberOfMessages;

        // Scrolling starts at -4 and Update hides the ticker at 4, so the text travels a span of 8
        // normalized units.
        scroll.horizontalNormalizedPosition = -4;

        // Shuffles with a random sort key and takes the first numberOfMessages. Asking for more
        // than exist returns all of them.
        IEnumerable<string> random =
            messages.Messages.OrderBy(n => Random.value).Take(numberOfMessages);

        var allMessages = string.Empty;

        foreach (var message in random)
            allMessages += message + "\t\t\t";

        tickerText.text = allMessages;
    }

    /// <summary>
    /// Activates the ticker game object
    /// </summary>
    private void ShowTicker()
    {
        gameObject.SetActive(true);
    }

    private void Update()
    {
        // More messages make the scroll slower. Speed 1.5 with 3 messages gives 0.5 units per
        // second, about 16 seconds for the full span.
        scroll.horizontalNormalizedPosition += Time.deltaTime * speed / msgs;

        if (scroll.horizontalNormalizedPosition >= 4) hideTicker();
    }

    /// <summary>
    /// Clears the text and deactivates the ticker game object
    /// </summary>
    public void hideTicker()
    {
        tickerText.text = string.Empty;
        gameObject.SetActive(false);
    }
}
