/*
 * Plays a configured sound through the SoundSpawner singleton when the sibling Button is clicked.
 * If there is no Button, it plays whenever a Toggle's value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPressSound : MonoBehaviour {

    [SerializeField]
    private VariableSound sound;

    private Toggle toggle;
    
    // Start is called before the first frame update
    void Start() {
        var button = GetComponent<Button>();
        if (button != null) {
            button.onClick.AddListener(PlaySound);
            return;
        }
        
        toggle = GetComponent<Toggle>();
        if (toggle!=null) {
            toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }
    }

    /// <summary>
    /// Wraps PlaySound to match the toggle event's bool signature; the value is ignored, so turning
    /// the toggle on or off both play the sound.
    /// </summary>
    private void OnToggleValueChanged(bool value) {
        PlaySound();
    }

    private void OnDestroy() {
        if (toggle != null) {
            toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
        }
    }

    public void PlaySound() {
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(sound);
    }
}
