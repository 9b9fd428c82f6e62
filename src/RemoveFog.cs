using UnityEngine;

/// <summary>
/// Clears the fog over a spot of the map while enabled and active, by showing its fog cut-outs.
/// </summary>
public class RemoveFog : MonoBehaviour
{
    [SerializeField] private GameObject[] fogCutouts = new GameObject[0];

    private void OnEnable()
    {
        setCutouts(true);
    }

    private void OnDisable()
    {
        setCutouts(false);
    }

    private void setCutouts(bool visible)
    {
        foreach (var cutout in fogCutouts)
        {
            if (cutout != null)
            {
                cutout.SetActive(visible);
            }
        }
    }
}
