using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    //do not modify in the editor, used for UI to display
    public float fps = 30.0f;

    //modify in editor to increase or decrease the given fps counter
    public float updateInterval = 0.5f;

    public bool showGUI;

    public bool dontDestroy;

    private float lastInterval;
    private int frames;


    // Use this for initialization
    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;

        if (dontDestroy)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        ++frames;

        var timeNow = Time.realtimeSinceStartup;

        // Average over the interval, for example 30 frames in 0.5 s give 60 fps.
        // realtimeSinceStartup ignores timeScale.
        if (timeNow > lastInterval + updateInterval)
        {
            fps = (float) frames / (timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;
        }
    }

    void OnGUI()
    {
        if (showGUI)
        {
            var w = Screen.width;
            var h = Screen.height;

            var style = new GUIStyle();

            // Integer math: at a height of 1080, the label is 21 pixels high and the font size is
            // 108.
            var rect = new Rect(20, 20, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h * 10 / 100;
            style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
            // The format rounds to a whole number.
            var text = string.Format("{0:0.} fps", fps);
            GUI.Label(rect, text, style);
        }
    }
}
