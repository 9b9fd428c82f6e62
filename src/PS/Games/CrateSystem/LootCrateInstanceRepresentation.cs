// The crate system's crate on screen: shows one LootCrateInstance and tracks its opening animation state (working replacement).
using System;
using UnityEngine;

namespace PS.Games.CrateSystem
{
    public partial class LootCrateInstanceRepresentation : MonoBehaviour
    {
        public LootCrateInstance InstanceToRepresent { get; set; }

        public bool IsPlayingOpenAnimation { get; private set; }

        public event Action OpenAnimationStarted;

        public void PlayOpenAnimation()
        {
            IsPlayingOpenAnimation = true;
            OpenAnimationStarted?.Invoke();
        }

        public void StopAnimations()
        {
            IsPlayingOpenAnimation = false;
        }
    }
}
