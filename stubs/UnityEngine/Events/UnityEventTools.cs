// Unity editor stand-in: UnityEventTools, the persistent call with a fixed argument that a scene file holds (working replacement).
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddIntPersistentListener(UnityEvent unityEvent, UnityAction<int> call, int argument)
        {
            unityEvent.AddListener(new ArgumentCall<int>(call, argument).Invoke);
        }

        public static void AddBoolPersistentListener(UnityEvent unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.AddListener(new ArgumentCall<bool>(call, argument).Invoke);
        }
    }
}

namespace UnityEngine.Events
{
    // A call of a method with the argument the scene file gives it; a copy of its object calls the copy.
    internal interface IArgumentCall
    {
        System.Delegate Call { get; }

        UnityAction With(System.Delegate call);
    }

    internal sealed class ArgumentCall<T> : IArgumentCall
    {
        private readonly UnityAction<T> call;
        private readonly T argument;

        public ArgumentCall(UnityAction<T> call, T argument)
        {
            this.call = call;
            this.argument = argument;
        }

        public System.Delegate Call => call;

        public UnityAction With(System.Delegate other)
        {
            return new ArgumentCall<T>((UnityAction<T>)other, argument).Invoke;
        }

        public void Invoke()
        {
            call(argument);
        }
    }
}
