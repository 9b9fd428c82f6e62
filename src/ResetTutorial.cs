/*
 * Provides the main-menu reset action: it deactivates itself outside the main menu, and
 * TryToResetTutorial asks for confirmation before calling ResetTutorial on the tutorial manager.
 */
using UnityEngine;

public class ResetTutorial : MonoBehaviour
{
	private void Start()
	{
		if (FindObjectOfType<MainMenuController>() == null)
		{
			gameObject.SetActive(false);
		}
	}

	public void TryToResetTutorial()
	{
		Popup popup = Popup.Instance;
		popup.SetText(Loca.Get("interface/reset_tutorial"), "", false);
		// The reset happens only inside the confirm delegate, so dismissing the prompt changes
		// nothing.
		popup.ShowPrompt(delegate
		{
			GameObjectSingleton<TutorialManager>.Instance.ResetTutorial();
		}, 0f);
	}
}
