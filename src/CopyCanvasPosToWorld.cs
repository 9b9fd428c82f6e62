/*
 * Each LateUpdate, places this object part way between its start position and the world point
 * under a canvas RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyCanvasPosToWorld : MonoBehaviour
{

    [SerializeField] private RectTransform referenceCanvasTransform;
    public float LerpPercentage {
        get { return lerpPercentage; }
        set { lerpPercentage = value; }
    }
    private Transform _transform;
    private Camera cam;
    private Vector3 startingPosition;
    [SerializeField] private float lerpPercentage;

    private void Start() {
        cam = Camera.main;
        _transform = transform;
        startingPosition = _transform.position;
    }
    void LateUpdate()
    {
        
    Vector3 positionToSet =  cam.ScreenToWorldPoint(referenceCanvasTransform.position);
    positionToSet.z = 0;
    // A lerpPercentage of 0 keeps the start position, 1 reaches the canvas point and 0.5 sits
    // halfway; z is zeroed first so the object stays at depth 0.
    _transform.position = Vector3.Lerp(startingPosition, positionToSet, lerpPercentage);
        
    }
}
