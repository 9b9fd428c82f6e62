using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level badges of survivors: each badge covers the levels from its minimum level on.
/// </summary>
[CreateAssetMenu(menuName = "RA/Character Badges List")]
public class CharacterBadgesList : ScriptableObject
{
    [Serializable]
    public struct LevelBadge
    {
        public int minimumLevel;
        public Sprite badge;
        public Color textColor;
    }

    [SerializeField] private LevelBadge[] badges = new LevelBadge[0];

    /// <summary>
    /// Picks the badge with the highest minimum level not above the given level; the text shows
    /// the level one-based.
    /// </summary>
    public void GetAndSetImage(int level, Image image, TextMeshProUGUI text)
    {
        int bestIndex = -1;
        for (int i = 0; i < badges.Length; i++)
        {
            if (badges[i].minimumLevel <= level && (bestIndex < 0 || badges[i].minimumLevel >= badges[bestIndex].minimumLevel))
            {
                bestIndex = i;
            }
        }

        if (text != null)
        {
            text.text = (level + 1).ToString();
        }

        if (bestIndex < 0)
        {
            return;
        }

        if (image != null)
        {
            image.sprite = badges[bestIndex].badge;
        }

        if (text != null)
        {
            text.color = badges[bestIndex].textColor;
        }
    }
}
