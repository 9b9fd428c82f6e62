/*
 * Sets one Animator bool, named by parameter, to the configured state once on Start.
 */
using UnityEngine;

public class ForceAnimatorParameter : MonoBehaviour
{
    [SerializeField]
    private string parameter;
    [SerializeField]
    private bool state;

    private void Start()
    {
        GetComponent<Animator>().SetBool(parameter, state);
    }
}
