/*
 * Keeps this object hidden until the ratable reports at least one found tool, then shows it and
 * drops the subscription after that first show.
 */
using System;
using UnityEngine;

public class HideIfNeverFoundTools : MonoBehaviour
{
    [SerializeField]
    private FoundOneToolRatable ratable;

    private void Awake()
    {
        // Subscribing before the check lets a later find reactivate the hidden object.
        ratable.OnToolFound += OnToolFound;

        if (ratable.Count < 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            OnToolFound();
        }
    }

    private void OnDestroy()
    {
        if (ratable != null)
        {
            ratable.OnToolFound -= OnToolFound;
        }
    }

    private void OnToolFound()
    {
        gameObject.SetActive(true);
        if (ratable != null)
        {
            ratable.OnToolFound -= OnToolFound;
        }
    }
}
