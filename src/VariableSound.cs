/*
 * Asset that describes a sound with variation. Each GetNewSound call picks a random clip and rolls
 * pitch and volume within the configured ranges. The other settings describe 3D range, rolloff and
 * instance limits for whatever plays the sound.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "VariableSound", order = 3)]
public class VariableSound : ScriptableObject
{
    [SerializeField]
    [Range(-3, 3)]
    private float maximumPitch = 1.3f;

    [SerializeField]
    [Range(0, 1f)]
    private float maximumVolume = 1f;

    [SerializeField]
    [Range(-3, 3)]
    private float minimumPitch = 0.7f;

    [SerializeField]
    [Range(0, 1f)]
    private float minimumVolume = 0.8f;

    [SerializeField]
    private int managedMaxInstances = 0;

    [SerializeField]
    private bool playIn3D = true;

    [SerializeField]
    private float minimumRange = 10f;

    [SerializeField]
    private float maximumRange = 25f;

    [SerializeField]
    private AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

    [SerializeField]
    private AudioClip[] sourceClips = null;

    [SerializeField]
    private bool dontRestartSoundOnPlay = false;

    [SerializeField]
    private bool canRestartInAmbientSoundManager = false;

    public bool PlayIn3D => this.playIn3D;
    public float MinimumRange => this.minimumRange;
    public float MaximumRange => this.maximumRange;
    public AudioRolloffMode RolloffMode => this.rolloffMode;
    public AudioClip[] SourceClips => this.sourceClips;
    public int ManagedMaxInstances { get => managedMaxInstances; set => managedMaxInstances = value; }
    public bool DontRestartSoundOnPlay { get => dontRestartSoundOnPlay; set => dontRestartSoundOnPlay = value;
    }
    public bool CanRestartInAmbientSoundManager => canRestartInAmbientSoundManager;

    public RandomizedSound GetNewSound()
    {
        // Requires at least one clip; Random.Range with int arguments excludes the upper bound, so
        // every index it returns is valid.
        int randomClipID = Random.Range(0, this.sourceClips.Length);
        AudioClip newClip = this.sourceClips[randomClipID];
        // Float ranges include both ends; the defaults give volume 0.8–1 and pitch 0.7–1.3, and
        // pitch may go negative within its -3 to 3 slider.
        var volume = Random.Range(minimumVolume, maximumVolume);
        var pitch = Random.Range(minimumPitch, maximumPitch);
        
        return new RandomizedSound(newClip, pitch, volume);
    }
}
