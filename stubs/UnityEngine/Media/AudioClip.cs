// Unity engine stand-in: AudioClip (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
    }
}
