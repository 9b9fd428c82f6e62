/*
 * Flipbook animation that picks a sprite each frame from elapsed time and speed, wrapping past the
 * end of the array.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class CycleUIImage : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    [SerializeField]
    private Image image;

    [SerializeField]
    private float speed;

    private void Start()
    {
        if(image == null)
        {
            image = GetComponent<Image>();
        }
    }

    private void Update()
    {
        // Speed is sprites per second: at speed 2 with 4 sprites and time 3.2, Repeat(6.4, 4) is
        // 2.4, giving index 2.
        var spriteIndex = (int) Mathf.Repeat(Time.time * this.speed, this.sprites.Length);
        image.sprite = this.sprites[spriteIndex];
    }
}
