/*
 * After each BeforeWaveStart event, waits one second and then asks every LootShine under this
 * object, inactive ones included, to destroy itself if it is not needed; with no game manager
 * present, the object destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class CleanupLootshines : MonoBehaviour
{
	private RAGameManager gameManager;

	private void Start()
	{
		gameManager = RAGameManager.FindInstance();
		if(gameManager == null)
		{
			Destroy(gameObject);
		} else
		{
			gameManager.BeforeWaveStart += OnMapLoaded;
		}
	}

	private void OnDestroy()
	{
		if(gameManager != null)
		{
			gameManager.BeforeWaveStart -= OnMapLoaded;
		}
	}

	private void OnMapLoaded()
	{
		DOVirtual.DelayedCall(1.0f, () =>
		{
			var children = gameObject.GetComponentsInChildren<LootShine>(true);
			foreach (var child in children)
			{
				child.DestroyIfNotNeeded();
			}
		});
	}
}
