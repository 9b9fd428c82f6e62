// BitStrap stand-in: SafeAction calls every registered action, logging an exception in one without skipping the rest (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BitStrap
{
    [Serializable]
    public partial class SafeAction
    {
        private readonly List<Action> actions = new List<Action>();

        public void Register(Action action)
        {
            if (action != null)
            {
                actions.Add(action);
            }
        }

        public void Unregister(Action action)
        {
            actions.Remove(action);
        }

        public void Call()
        {
            foreach (var action in actions.ToArray())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
