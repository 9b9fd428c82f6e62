/*
 * Displays one page number and swaps its background sprite between the active and inactive icons
 * as PageSystem moves between pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pagenumber : MonoBehaviour
{
    [SerializeField] private Image bgImage;
    [SerializeField] private Text numberText;
    [SerializeField] private Sprite activeIcon;
    [SerializeField] private Sprite inactiveIcon;

    public void setup(int number) {
        numberText.text = number.ToString();
    }

    public void activate() {
        bgImage.sprite = activeIcon;
    }

    public void deactivate() {
        bgImage.sprite = inactiveIcon;
    }
}
