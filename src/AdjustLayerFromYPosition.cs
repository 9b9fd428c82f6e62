/*
 * Sets the sprite's sorting order once from y, so lower objects draw in front.
 */
using UnityEngine;

public class AdjustLayerFromYPosition : MonoBehaviour {
    SpriteRenderer spriteRenderer;
    
    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = -(int)(transform.position.y * 1000f); 
    }
}
