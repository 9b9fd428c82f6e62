/*
 * Tutorial asset holding a title, its segments and an optional following page, with its read state
 * kept in the save file.
 */
using PS.SaveX;
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Tutorial/TutorialPage")]
public class TutorialPage : ScriptableObject
{

    public event Action OnTutorialFinished;

    [SerializeField]
    private String tutorialTitle;
    public String TutorialTitle
    {
        get
        {
            return tutorialTitle;
        }
    }

    [SerializeField]
    private TutorialSegment[] content;
    public TutorialSegment[] Content
    {
        get
        {
            return content;
        }
    }


    public TutorialPage followingTutorial;

    public Boolean HasBeenRead
    {
        get
        {
            // The asset name is the save key, stored as 1 for read and 0 otherwise; a missing key
            // counts as unread.
            return SaveFactory.SaveFile.GetInt(name, 0) == 1;
        }
        set
        {
            SaveFactory.SaveFile.SetInt(name, value ? 1 : 0);
        }
    }

    public void MarkAsRead()
    {
        HasBeenRead = true;

        // Only MarkAsRead raises the event; setting HasBeenRead directly notifies nobody.
        if (OnTutorialFinished != null)
        {
            OnTutorialFinished();
        }
    }
}
