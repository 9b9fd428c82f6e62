// Unity engine stand-in: the event data passed to UI handlers (plain stand-in: the host or a test fills it in).

namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public partial class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        /// <summary>
        /// With no event system of its own, this stub falls back to EventSystem.current, and then
        /// to a null getter and a no-op setter. Unity uses only its own event system and throws
        /// when it is null.
        /// </summary>
        private EventSystem System => m_EventSystem != null ? m_EventSystem : EventSystem.current;

        public GameObject selectedObject
        {
            get
            {
                var es = System;
                return es != null ? es.currentSelectedGameObject : null;
            }
            set
            {
                var es = System;
                if (es != null)
                {
                    es.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerPress { get; set; }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public InputButton button { get; set; }
    }

    public partial class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveDir = MoveDirection.None;
        }

        public MoveDirection moveDir { get; set; }
    }
}
