/*
 * Plays the assigned sound through the sound spawner on TriggerPlaySound; with no sound assigned
 * it does nothing.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private VariableSound sound = null;

    public void TriggerPlaySound()
    {
        if (sound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(this.sound);
        }
    }
}
