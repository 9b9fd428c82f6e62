// Unity engine stand-in: Animator, its parameters, triggers and played states stored and reported back; no animation is evaluated (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public partial struct AnimatorStateInfo
    {
        internal float normalized;
        internal float stateLength;

        public float normalizedTime => normalized;

        public float length => stateLength;
    }

    public partial struct AnimatorClipInfo
    {
        internal AnimationClip clipValue;
        internal float weightValue;

        public AnimationClip clip => clipValue;

        public float weight => weightValue;
    }

    public partial class Animator : Behaviour
    {
        private static readonly uint[] crcTable = BuildTable();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        private readonly HashSet<int> triggers = new HashSet<int>();
        private readonly Dictionary<int, string> names = new Dictionary<int, string>();

        [SerializeField] private RuntimeAnimatorController controller;
        [SerializeField] private float animatorSpeed = 1f;
        [SerializeField] private AnimatorUpdateMode animatorUpdateMode;
        [SerializeField] private AnimatorCullingMode animatorCullingMode;
        private int currentState;
        private float stateStartTime;
        private float stateNormalizedOffset;

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        private int Hash(string name)
        {
            int id = StringToHash(name);
            names[id] = name;
            return id;
        }

        private string NameOf(int id)
        {
            return names.TryGetValue(id, out var n) ? n : id.ToString();
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                return controller;
            }
            set
            {
                controller = value;
                Rebind();
            }
        }

        public float speed
        {
            get
            {
                return animatorSpeed;
            }
            set
            {
                animatorSpeed = value;
            }
        }

        public AnimatorUpdateMode updateMode
        {
            get
            {
                return animatorUpdateMode;
            }
            set
            {
                animatorUpdateMode = value;
            }
        }

        public AnimatorCullingMode cullingMode
        {
            get
            {
                return animatorCullingMode;
            }
            set
            {
                animatorCullingMode = value;
            }
        }

        public void SetTrigger(string name)
        {
            SetTrigger(Hash(name));
        }

        public void SetTrigger(int id)
        {
            // The trigger stays in the set until ResetTrigger or Rebind removes it; Unity also
            // clears a trigger automatically once a transition consumes it.
            triggers.Add(id);
            RaiseClipEvents(id, true);
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(Hash(name));
        }

        public void ResetTrigger(int id)
        {
            triggers.Remove(id);
        }

        public void SetBool(string name, bool value)
        {
            SetBool(Hash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            bools[id] = value;
            RaiseClipEvents(id, value);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Hash(name), value);
        }

        /// <summary>
        /// dampTime and deltaTime are ignored, so the value is set at once; Unity instead eases the
        /// parameter toward the target over successive calls.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            SetFloat(Hash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            floats[id] = value;
        }

        /// <summary>
        /// As with the string overload, the damping arguments are dropped and the stored value
        /// jumps straight to the target, unlike Unity's damped approach.
        /// </summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            if (floats.TryGetValue(id, out var v))
            {
                return v;
            }
            return 0f;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(Hash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            ints[id] = value;
            RaiseClipEvents(id, value);
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            if (ints.TryGetValue(id, out var v))
            {
                return v;
            }
            return 0;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(Hash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash)
        {
            Play(stateNameHash, -1, float.NegativeInfinity);
        }

        public void Play(int stateNameHash, int layer)
        {
            Play(stateNameHash, layer, float.NegativeInfinity);
        }

        /// <summary>
        /// The layer argument is ignored, so all layers share one current state here; Unity keeps a
        /// separate current state for each layer.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            currentState = stateNameHash;
            stateStartTime = CurrentTime;
            stateNormalizedOffset = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
            clipEventTime = float.NaN;
        }

        public string currentStateName => currentState == 0 ? null : NameOf(currentState);

        private float CurrentTime => animatorUpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        private AnimationClip CurrentClip()
        {
            var clips = controller?.animationClips;
            if (clips == null || clips.Length == 0)
            {
                return null;
            }
            string stateName = currentStateName;
            return clips.FirstOrDefault(c => c != null && c.name == stateName) ?? clips[0];
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = CurrentClip();
            float length = clip != null && clip.length > 0f ? clip.length : 1f;
            return new AnimatorStateInfo
            {
                stateLength = length,
                normalized = stateNormalizedOffset + (CurrentTime - stateStartTime) * animatorSpeed / length
            };
        }

        /// <summary>
        /// No state machine is consulted: the clip is the controller clip named like the current
        /// state, else the first clip, always at weight 1, and layerIndex is ignored.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = CurrentClip();
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clipValue = clip, weightValue = 1f } };
        }

        public void Rebind()
        {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            triggers.Clear();
            currentState = 0;
            stateStartTime = CurrentTime;
            stateNormalizedOffset = 0f;
            clipEventTime = float.NaN;
            PlayClipEvents();
        }

        /// <summary>
        /// Nothing is evaluated; moving the start time back only makes the elapsed time read by
        /// GetCurrentAnimatorStateInfo grow by deltaTime, whereas Unity's Animator.Update steps the
        /// animation itself.
        /// </summary>
        public void Update(float deltaTime)
        {
            stateStartTime -= deltaTime;
        }
    }

    public partial class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get
            {
                return clips;
            }
            set
            {
                clips = value ?? new AnimationClip[0];
            }
        }
    }

    public partial class AnimationClip : Object
    {
        [SerializeField] private float clipLength = 1f;
        [SerializeField] private float clipFrameRate = 60f;
        [SerializeField] private WrapMode clipWrapMode;
        [SerializeField] private bool clipLooping;

        public float length
        {
            get
            {
                return clipLength;
            }
            set
            {
                clipLength = value;
            }
        }

        public float frameRate
        {
            get
            {
                return clipFrameRate;
            }
            set
            {
                clipFrameRate = value;
            }
        }

        public bool isLooping
        {
            get
            {
                return clipLooping || clipWrapMode == WrapMode.Loop;
            }
            set
            {
                clipLooping = value;
            }
        }
    }
}
