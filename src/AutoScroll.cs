/*
 * Moves a scroll view's vertical position smoothly up and down every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour
{
    [SerializeField] private float speed = 1;

    public float Speed { get => speed; set => speed = value; }

    [SerializeField] private ScrollRect scroll;

    private void Update()
    {
        // Maps the sine's range of -1 to 1 onto 0 to 1, so the view swings between bottom and top.
        float pos = (Mathf.Sin(Time.time * speed) + 1) / 2;

        scroll.verticalNormalizedPosition = pos;
    }
}
