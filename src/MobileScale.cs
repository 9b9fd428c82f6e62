/*
 * Component holding a serialized scaleModifier value set in the Inspector.
 */
using UnityEngine;

public class MobileScale : MonoBehaviour
{
    [SerializeField] private float scaleModifier;

    private void Awake()
    {
    }
}
