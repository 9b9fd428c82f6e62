/*
 * Marks the tutorial page read when the ProgressLootable raises Looted. The lootable is the
 * assigned one, or else the nearest one found on this object or its parents.
 */
using UnityEngine;

public class RemoveTutorialOnLooted : MonoBehaviour
{
    [SerializeField]
    private TutorialPage tutorial;
    [SerializeField]
    private ProgressLootable lootable;

    // Start is called before the first frame update
    void Start()
    {
        if(lootable == null)
        {
            lootable = GetComponentInParent<ProgressLootable>();
        }
        lootable.Looted += OnLooted;
    }

    private void OnDestroy()
    {
        if(lootable != null)
        {
            lootable.Looted -= OnLooted;
        }
    }

    private void OnLooted(ProgressLootable _lootable)
    {
        tutorial.MarkAsRead();
    }
}
