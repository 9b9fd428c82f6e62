/*
 * Picks one clip from two inputs, the shop flag and the set of registered bosses, and recomputes
 * the choice whenever either changes and once at start. The shop tune outranks the boss tune,
 * which outranks the normal one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the scene's music: the vending machine tune while a shop is open, the boss music while at
/// least one boss is registered, and the normal music otherwise.
/// </summary>
public class MusicManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource musicSource;

    [SerializeField]
    private AudioClip normalMusic;

    [SerializeField]
    private AudioClip bossMusic;

    [SerializeField]
    private AudioClip vendingMachineMusic;

    /// <summary>
    /// A set, so registering the same boss twice counts it once and a single unregister removes it.
    /// </summary>
    private readonly HashSet<ForceMucicWhileAlive> bosses = new HashSet<ForceMucicWhileAlive>();

    private bool vendingMachineOpen;

    public AudioClip CurrentClip => musicSource != null ? musicSource.clip : null;

    private void Start()
    {
        UpdateMusic();
    }

    public void RegisterBoss(ForceMucicWhileAlive boss)
    {
        bosses.Add(boss);
        UpdateMusic();
    }

    public void UnregisterBoss(ForceMucicWhileAlive boss)
    {
        bosses.Remove(boss);
        UpdateMusic();
    }

    public void PlayVendingMachineMusic()
    {
        vendingMachineOpen = true;
        UpdateMusic();
    }

    public void FinishVendingMachineMusic()
    {
        vendingMachineOpen = false;
        UpdateMusic();
    }

    private void UpdateMusic()
    {
        AudioClip clip;
        // A missing shop or boss clip falls through to the next choice rather than stopping the
        // music.
        if (vendingMachineOpen && vendingMachineMusic != null)
        {
            clip = vendingMachineMusic;
        }
        else if (bosses.Count > 0 && bossMusic != null)
        {
            clip = bossMusic;
        }
        else
        {
            clip = normalMusic;
        }

        // When the chosen clip is already playing, playback is left alone, so repeated updates
        // don't restart the track from the beginning.
        if (musicSource == null || clip == null || (musicSource.clip == clip && musicSource.isPlaying))
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }
}
