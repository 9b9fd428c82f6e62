using System;

/// <summary>
/// One part of a tutorial page: a text key and an optional GIF shown with it.
/// </summary>
[Serializable]
public class TutorialSegment
{
    public string tutorialText;
    public Gif tutorialGif;
}
