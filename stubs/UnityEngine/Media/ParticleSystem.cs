// Unity engine stand-in: ParticleSystem (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
    }
}
