// Unity engine stand-in: AudioSource (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class AudioSource : Behaviour
    {
    }
}
