using UnityEngine;

public class ScalePanSpeedWithZoom : MonoBehaviour {

	[SerializeField]
	float mouseInputMultiplier = 1.5f;

	[SerializeField]
	float minOrthoSize;
	[SerializeField]
	float maxOrthoSize;
	[SerializeField]
	float minSpeed;
	[SerializeField]
	float maxSpeed;
	[SerializeField]
	Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom mouseInput;
	[SerializeField]
	InputAxisCameraMovement axisInput;

	Camera cam;

	float oldOrthoSize;

	void Start() {
		cam = GetComponent<Camera>();
	}

	void Update () {
		float orthoSize = cam.orthographicSize;
		// Speeds are only rewritten when the zoom changes; oldOrthoSize starts at 0, so the first
		// frame sets them.
		if (orthoSize!=oldOrthoSize) {
			// The lerp amount of the ortho size between the min ortho and max ortho sizes
			float lerpAmount = Mathf.Clamp01((orthoSize - minOrthoSize) / (maxOrthoSize - minOrthoSize));
			// Lerp the speed based on the lerp perctage
			float speed = (maxSpeed - minSpeed) * lerpAmount + minSpeed;
			if (mouseInput != null) {
				// Only edge panning gets the extra multiplier; e.g. speed 4 gives 6 by default.
				mouseInput.EdgesPanSpeed.x = speed * mouseInputMultiplier;
				mouseInput.EdgesPanSpeed.y = speed * mouseInputMultiplier;
			}
			if (axisInput != null) {
				axisInput.Speed = speed;
			}
			oldOrthoSize = orthoSize;
		}
	}
}
