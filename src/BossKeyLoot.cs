/*
 * Decides one frame after Start whether this key loot survives. If any Boss exists, or another key
 * loot has a higher instance ID, it destroys itself; otherwise it activates its representation.
 */
using System.Collections;
using UnityEngine;

public class BossKeyLoot : MonoBehaviour
{
    [SerializeField] private GameObject representation;
    public void Start()
    {
        StartCoroutine(checkForBosses());
    }

    private IEnumerator checkForBosses()
    {
        // Waiting one frame lets objects created in the same frame exist before the searches run.
        yield return null;
        bool otherItemExists = false;

        if (FindObjectsOfType<Boss>().Length != 0)
        {
            otherItemExists = true;
        }
        else
        {
            foreach (var item in FindObjectsOfType<BossKeyLoot>())
            {
                // Each copy yields to any copy with a larger instance ID, so among several keys
                // only the one with the highest ID remains.
                if (item.GetInstanceID() > GetInstanceID())
                {
                    otherItemExists = true;
                }
            }
        }

        if (otherItemExists)
        {
            Destroy(gameObject);
        }
        else if (representation != null)
            representation.SetActive(true);
    }
}
