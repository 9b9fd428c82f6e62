/*
 * Sets targetRenderer's sprite to spriteToUse whenever this component is enabled, or when
 * PerformSwitch is called directly.
 */
using UnityEngine;

public class SpriteSwitcher : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer targetRenderer;

    [SerializeField]
    private Sprite spriteToUse;

    public void PerformSwitch()
    {
        targetRenderer.sprite = spriteToUse;
    }

    private void OnEnable()
    {
        PerformSwitch();
    }
}
