using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen pointer of controller players: sits at the screen centre, shows the sprite set by
/// the aiming code and is hidden while mouse or keyboard is used.
/// </summary>
public class ConsoleCursor : MonoBehaviour
{
    [SerializeField] private Image image;

    private RectTransform rectTransform;
    private InputInformation inputInformation;
    private Sprite currentSprite;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }

    private void Start()
    {
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    public void Set(Sprite sprite)
    {
        currentSprite = sprite;
        if (image != null)
        {
            image.sprite = sprite;
        }
        updateVisibility();
    }

    private void LateUpdate()
    {
        if (rectTransform != null)
        {
            rectTransform.position = WorldMouseClicker.ScreenCenterPosition();
        }
        updateVisibility();
    }

    private void updateVisibility()
    {
        if (image == null)
        {
            return;
        }

        image.enabled = currentSprite != null && inputInformation != null && inputInformation.UsingJoystick;
    }
}
