// The crate system's crate on screen: shows one LootCrateInstance and plays its open animation on its Animator (working replacement).
using UnityEngine;

namespace PS.Games.CrateSystem
{
    public partial class LootCrateInstanceRepresentation : MonoBehaviour
    {
        [SerializeField] private string openState = "Open";
        [SerializeField] private string idleState = "Idle";

        public LootCrateInstance InstanceToRepresent { get; set; }

        public void PlayOpenAnimation()
        {
            GetComponent<Animator>().Play(openState);
        }

        public void StopAnimations()
        {
            GetComponent<Animator>().Play(idleState);
        }
    }
}
