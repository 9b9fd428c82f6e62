/*
 * Asset describing one achievement: an icon, localization keys for title and description resolved
 * through Loca, and a dotted id. AchievementId returns the whole id, Id only its last segment.
 */
using Sirenix.OdinInspector;

using UnityEngine;

[CreateAssetMenu(menuName = "RA/AchievementData", order = 500)]
public class AchievementData : ScriptableObject, IEncyclopediaEntry
{
    public Sprite Icon => icon;

    public string Name => Loca.Get(title);

    public string TitleKey => title;

    public string DescriptionKey => description;

    public string Description => Loca.Get(description);

    [PreviewField]
    [SerializeField]
    private Sprite icon = null;

    [SerializeField]
    private string id = null;

    [SerializeField]
    private string title = "Achievements/";

    [SerializeField]
    private string description = "Achievements/";

    [SerializeField]
    public string steamNum;

    public string Id
    {
        get
        {
            // For example "a.b.c" gives "c"; an id with no dot is returned whole.
            string[] parts = id.Split('.');
            return parts[parts.Length - 1];
        }
    }

    public string AchievementId => id;
}
