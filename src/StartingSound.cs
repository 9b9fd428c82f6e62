using UnityEngine;

/// <summary>
/// The truck's engine start sound, played when the squad calls the truck back.
/// </summary>
public class StartingSound : MonoBehaviour
{
    [SerializeField]
    private VariableSound engineStartSound;

    public void StartEngine()
    {
        if (engineStartSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(engineStartSound, transform.position);
        }
    }
}
