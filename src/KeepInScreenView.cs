/*
 * Each frame after updates, snaps this UI element to a target's position, then shifts it back
 * inside the screen edges, keeping a padding scaled from the canvas reference resolution to the
 * real screen.
 */
using UnityEngine;
using UnityEngine.UI;
using ExtensionMethods;

public class KeepInScreenView : MonoBehaviour {
	[SerializeField] private RectTransform target = null;
	[SerializeField] private float padding;
	[SerializeField] private bool useXClamp;
	[SerializeField] private bool useYClamp;

	private RectTransform myRect = null;
	private CanvasScaler canvas = null;

	private void Start() {
		myRect = GetComponent<RectTransform>();
		canvas = GetComponentInParent<CanvasScaler>();
	}

	private void LateUpdate() {
		transform.position = target.position;

		// With a 960 reference width on a 1920 screen the scale is 2, so a padding of 10 keeps 20
		// pixels clear.
		float screenScale = Screen.width / canvas.referenceResolution.x;
		float screenMaxXPos = padding * screenScale;

		float screenScaleY = Screen.height / canvas.referenceResolution.y;
		float screenMaxYPos = padding * screenScaleY;

		Bounds bounds = myRect.GetWorldBounds();

		if (useYClamp) {
			float maxYClampAmount = bounds.max.y + screenMaxYPos - Screen.height;
			float minYClampAmount = 0 - bounds.min.y + screenMaxYPos;

			// Both edges overflowing means the element is too tall to fit, so the method returns
			// here without applying any Y or X clamp.
			if (maxYClampAmount > 0 && minYClampAmount > 0) {
				return;
			}

			if (maxYClampAmount > 0) {
				transform.position += Vector3.down * maxYClampAmount;
			}
			if (minYClampAmount > 0) {
				transform.position += Vector3.up * minYClampAmount;
			}
		}

		if (useXClamp) {
			float maxXClampAmount = bounds.max.x + screenMaxXPos - Screen.width;
			float minXClampAmount = 0 - bounds.min.x + screenMaxXPos;

			if (maxXClampAmount > 0 && minXClampAmount > 0) {
				return;
			}

			if (maxXClampAmount > 0) {
				transform.position += Vector3.left * maxXClampAmount;
			}
			if (minXClampAmount > 0) {
				transform.position += Vector3.right * minXClampAmount;
			}
		}
	}
}
