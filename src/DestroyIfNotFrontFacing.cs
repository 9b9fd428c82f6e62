/*
 * On Start, decides by height within the parent BorderPlacementGenerator's world rect whether this
 * object stays. If the pivot's bottom lies in the lowest 40% of the generator's height, only this
 * component is removed; otherwise the whole GameObject is destroyed. A missing pivot or generator
 * leaves everything as it is.
 */
using MapGeneration;
using UnityEngine;

public class DestroyIfNotFrontFacing : MonoBehaviour
{
    [SerializeField] private RectTransform compositePivot;
    [SerializeField] private bool noAutoResolveComposite;

    private const float notFrontFacingPercentageThreshhold = 0.4f;

    void Start()
    {
        BorderPlacementGenerator borderPlacementGenerator = GetComponentInParent<BorderPlacementGenerator>();

        if (compositePivot == null || borderPlacementGenerator == null)
            return;

        Rect generatorRect = borderPlacementGenerator.GetComponent<RectTransform>().GetWorldRect();

        float fullGeneratorHeight = generatorRect.yMax - generatorRect.yMin;

        // Example: the generator spans y 0 to 10 and the pivot's yMin is 3, so 0.3 ≤ 0.4 and the
        // object is kept.
        if ((compositePivot.GetWorldRect().yMin - generatorRect.yMin) / fullGeneratorHeight <= notFrontFacingPercentageThreshhold)
        {
            Destroy(this);
            return;
        }

        Destroy(gameObject);
    }
}
