/*
 * After the attached Button is clicked, this moves selection to the first selectable entry in
 * nextButtons, but only when the last active controller was a joystick. Mouse and keyboard clicks
 * leave selection unchanged.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectButtonAfterPress : MonoBehaviour
{
    [SerializeField] DefaultControllerButton[] nextButtons;
	private InputInformation inputInformation;

    void Start()
    {
		inputInformation = GameObjectSingleton<InputInformation>.Instance;
        Button associatedButton = GetComponent<Button>();

        // Without a Button on this object no listener is added, though SelectNextButton can still
        // be called directly.
        if (associatedButton != null)
		{
			associatedButton.onClick.AddListener(SelectNextButton);
		}
    }

    public void SelectNextButton()
	{
		if (inputInformation.LastActiveController == Rewired.ControllerType.Joystick)
		{
			// select the first available next button
			foreach (var button in nextButtons)
			{
				if (button.IsSelectable())
				{
					button.GetComponent<Button>().Select();
					return;
				}
			}
		}
	}

	
}
