/*
 * On Start, marks the parent character's skin as unlocked in the encyclopedia, if the character
 * has one.
 */
using UnityEngine;

public class UnlockEncyclopediaSkin : MonoBehaviour
{
  [SerializeField] private EncyclopediaPersistency persistency;
  private void Start()
  {
    var skin = GetComponentInParent<CharacterBehaviour>().Character.Representation.Skin;
    if (skin == null) return;
    persistency.SetUnlockState(skin, true);
  }
}
