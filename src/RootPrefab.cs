/*
 * Runs in edit mode too, resetting ignoreApply to false whenever Start runs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RootPrefab : MonoBehaviour
{
    [HideInInspector]
    public bool ignoreApply;

    private void Start()
    {
        ignoreApply = false;
    }
}
