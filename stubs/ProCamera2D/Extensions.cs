// ProCamera2D stand-in: shake and numeric-boundary extensions that keep their settings (plain stand-in).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public partial class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake instance;


        public static ProCamera2DShake Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ProCamera2DShake>();
                }
                return instance;
            }
        }

        public static bool Exists => Instance != null;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Empty in this stub, so no preset (by name or by index) and no ShakeOnce call ever moves
        /// the camera, unlike ProCamera2D, which plays the shake.
        /// </summary>
        public void Shake(string presetName)
        {
        }

        public void Shake(int presetIndex)
        {
            Shake(presetIndex.ToString());
        }

        public void ShakeOnce(float duration = 0.5f, Vector2 strength = default, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default, float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            Shake("ShakeOnce");
        }
    }

    public partial class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary = 10f;
        public float BottomBoundary = -10f;
        public float LeftBoundary = -10f;
        public float RightBoundary = 10f;
    }
}
