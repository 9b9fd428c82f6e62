/*
 * Plays one clip as a one-shot through the AudioSource fetched in Awake whenever PlaySound is
 * called.
 */
using UnityEngine;

public sealed class AudioOnAnimation : MonoBehaviour
{
  
  [SerializeField] private AudioClip SoundToPlay;
  [SerializeField] private AudioSource source;

  void Awake() 
  {
    // Awake replaces any AudioSource assigned in the inspector with the one on this same object.
    source = GetComponent<AudioSource>();
  }

  public void PlaySound()
  {
    source.PlayOneShot(SoundToPlay);
  }
}
