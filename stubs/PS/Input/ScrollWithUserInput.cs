// PS.Input stand-in: scrolls a content transform while enabled by the user's scroll input, which the input source sets (working replacement).
using UnityEngine;

namespace PS.Input
{
    public partial class ScrollWithUserInput : MonoBehaviour
    {
        [SerializeField]
        private Transform content;

        [SerializeField]
        private float speed = 500f;

        [SerializeField]
        private bool vertical = true;

        // The user's scroll input this frame, from -1 to 1.
        public float ScrollInput { get; set; }

        private void Update()
        {
            if (content == null || ScrollInput == 0f)
            {
                return;
            }
            float delta = Mathf.Clamp(ScrollInput, -1f, 1f) * speed * Time.unscaledDeltaTime;
            content.localPosition += vertical ? new Vector3(0f, delta, 0f) : new Vector3(-delta, 0f, 0f);
        }
    }
}
