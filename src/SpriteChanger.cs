/*
 * Assigns one randomly chosen sprite to every listed renderer, either once at Start before
 * removing itself or on every enable when shouldDestroy is off.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SpriteChanger : MonoBehaviour
{
	
	[SerializeField] private SpriteRenderer[] spriteRenderes;
	[SerializeField] private Sprite[] possibleSprites;
	[SerializeField] private bool shouldDestroy = true;

	public Sprite[] PossibleSprites { get => possibleSprites; set => possibleSprites = value; }

	private void OnEnable()
	{
		if (!shouldDestroy)
			changeSprite();
	}

	void Start()
	{
		if (shouldDestroy)
		{
			changeSprite();
			// Removes only this component, not the GameObject.
			Destroy(this);
		}
	}

	public void changeSprite()
	{
		var targetSprite = PossibleSprites[UnityEngine.Random.Range(0, PossibleSprites.Length)];
		foreach (var spriteRenderer in spriteRenderes)
		{
			spriteRenderer.sprite = targetSprite;
		}
	}
}
