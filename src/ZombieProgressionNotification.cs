using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the threat pop-up: shows the zombie types that the new threat iteration brought in, with
/// the description of the first one.
/// </summary>
public class ZombieProgressionNotification : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private Transform iconContainer;
    [SerializeField] private Image iconPrefab;
    [SerializeField] private TextMeshProUGUI namesField;
    [SerializeField] private NewZombieDescriptionInfoBubble descriptionBubble;

    private readonly List<GameObject> createdIcons = new List<GameObject>();

    private void Awake()
    {
        if (root != null)
            root.SetActive(false);
    }

    public void ShowNewZombieForLevel(int threatIteration)
    {
        CleanUp();

        var manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        if (manager == null || manager.NewestIteration != threatIteration)
            return;

        var names = new List<string>();
        ZombieType first = null;
        foreach (var spawn in manager.NewestZombieTypes)
        {
            var type = spawn.ZombieType;
            if (type == null)
                continue;
            if (first == null)
                first = type;
            names.Add(type.Name);

            if (iconPrefab == null || iconContainer == null)
                continue;
            var icon = Instantiate(iconPrefab, iconContainer);
            icon.sprite = type.Icon;
            icon.gameObject.SetActive(true);
            createdIcons.Add(icon.gameObject);
        }

        if (first == null)
            return;

        if (namesField != null)
            namesField.text = string.Join(", ", names);
        if (root != null)
            root.SetActive(true);

        if (descriptionBubble != null)
        {
            descriptionBubble.SetZombie(first);
            descriptionBubble.SetTarget(descriptionBubble.transform.position);
        }
    }

    public void CleanUp()
    {
        foreach (var icon in createdIcons)
        {
            if (icon != null)
                Destroy(icon);
        }

        createdIcons.Clear();

        if (namesField != null)
            namesField.text = string.Empty;
        if (root != null)
            root.SetActive(false);
        if (descriptionBubble != null)
            descriptionBubble.Hide();
    }
}
