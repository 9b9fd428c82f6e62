using UnityEngine;

namespace __RAScripts.__HelperScripts
{
    /// <summary>
    /// A machine in a factory room that cannot be reached while its room is not the one being
    /// played; the room switches the machine's colliders off and on.
    /// </summary>
    public interface IFactoryHidableMachine
    {
        GameObject gameObject { get; }
    }
}
