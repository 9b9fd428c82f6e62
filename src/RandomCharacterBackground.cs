/*
 * Tints this object's Image with a random entry of possibleColors at Start. An empty array leaves
 * the color unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomCharacterBackground : MonoBehaviour
{
    [SerializeField]
    private Color[] possibleColors;
    private Image background;
    private void Start()
    {
        background = GetComponent<Image>();
        if (possibleColors.Length > 0)
        {
            background.color = possibleColors[Random.Range(0, possibleColors.Length)];
        }
    }
}
