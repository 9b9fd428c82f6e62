/*
 * At Start, dims a card and blocks interaction when its mission is an ILockableMission that is not
 * activatable. Mission must already be set by then, and if the object has no
 * AbstractCardRepresentation the component removes itself.
 */
using UnityEngine;

public class LockableCardRepresentation : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup canvasGroup = default;
	[SerializeField]
	private float lockedAlpha = default;

	private void Start()
	{
		var abstractCard = this.GetComponent<AbstractCardRepresentation>();
		if(abstractCard == null)
		{
			Destroy(this);
			return;
		}

		var mission = abstractCard.Mission as ILockableMission;
		if(mission == null)
		{
			return;
		}

		if(mission.Activatable == false)
		{
			this.canvasGroup.alpha = this.lockedAlpha;
			this.canvasGroup.interactable = false;
		}
	}
}
