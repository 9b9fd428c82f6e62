// BitStrap stand-in: Singleton<T> finds the scene's one instance of T on first use (working replacement).
using UnityEngine;

namespace BitStrap
{
    public abstract partial class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }
                return instance;
            }
        }
    }
}
