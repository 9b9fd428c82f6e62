/*
 * Start plays the crate's fall animation. FinishedDrop raises DropFinished, swaps the crate to the
 * opened sprite and moves every child sprite onto the "Auto Order" sorting layer.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using UnityEngine;

public class GenericAirdrop : MonoBehaviour
{

	[SerializeField] private Animator animator;
	[SerializeField] private SpriteRenderer[] renderers;
	[SerializeField] private Sprite openedSprite;
	[SerializeField] private SpriteRenderer crate;

	public Sprite OpenedSprite
	{
		get => openedSprite;
		set => openedSprite = value;
	}


	public void Start()
	{
		// Replaces any serialized list with all child SpriteRenderers, the crate's included.
		renderers = GetComponentsInChildren<SpriteRenderer>();
		StartDrop();
	}

	private void StartDrop()
	{
		animator.SetTrigger("Fall");
	}
	public event System.Action DropFinished;
	public void FinishedDrop()
	{
		DropFinished?.Invoke();
		crate.sprite = OpenedSprite;
		foreach (var spriteRenderer in renderers)
		{
			spriteRenderer.sortingLayerName = "Auto Order";
		}
	}
}
