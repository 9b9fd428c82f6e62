/*
 * Shows a count as tally marks: one five-mark image for each full five, then one image for the
 * remainder, replacing whatever the target held before.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillsToDashes : MonoBehaviour
{
    [SerializeField] private Image prefab;

    [SerializeField] private Sprite s1;
    [SerializeField] private Sprite s2;
    [SerializeField] private Sprite s3;
    [SerializeField] private Sprite s4;
    [SerializeField] private Sprite s5;

    [SerializeField] private Transform target;

    public void SetKills(int num)
    {
        clear();

        // For 13, fivers is 2 and rest is 3, giving two s5 images and one s3 image.
        var fivers = num / 5;
        var rest = num - (fivers * 5);

        spawnFivers(fivers);
        spawnRest(rest);
    }

    private void spawnFivers(int fivers)
    {
        for (var i = 0; i < fivers; i++)
        {
            spawn(s5);
        }
    }

    private void spawn(Sprite s)
    {
        var image = Instantiate(prefab, Vector3.zero, Quaternion.identity, target);
        image.sprite = s;
    }

    private void spawnRest(int rest)
    {
        // A remainder of zero adds nothing.
        switch (rest)
        {
            case 1:
                spawn(s1);
                break;
            case 2:
                spawn(s2);
                break;
            case 3:
                spawn(s3);
                break;
            case 4:
                spawn(s4);
                break;
        }
    }

    private void clear()
    {
        // Destroy is deferred to the end of the frame, so the old children still exist while the
        // new ones are being added.
        foreach (Transform child in target)
            Destroy(child.gameObject);
    }
}
