/*
 * When this component is destroyed, also destroys every GameObject listed in ToBeDestroyed.
 */
using UnityEngine;

public class DestroyWhenDestroyed : MonoBehaviour
{
    [SerializeField]
    private GameObject[] ToBeDestroyed;

    private void OnDestroy()
    {
        foreach (var item in ToBeDestroyed)
        {
            Destroy(item);
        }
    }
}
