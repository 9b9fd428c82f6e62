// Unity engine stand-in: UnityEngine.Assertions, the namespace the game imports; Assert holds no checks, as the project calls none (plain stand-in).

namespace UnityEngine.Assertions
{
    public static partial class Assert
    {
    }
}
