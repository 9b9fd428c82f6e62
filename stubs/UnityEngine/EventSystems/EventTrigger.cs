// Unity engine stand-in: EventTrigger, which forwards the UI events it receives to its entries' callbacks (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Select = 9,
        Deselect = 10
    }

    public partial class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public partial class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public partial class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>
        /// This list is not serialized here, unlike Unity, where it is a serialized field, so
        /// entries come only from code.
        /// </summary>
        [NonSerialized] private List<Entry> m_Delegates = new List<Entry>();

        protected EventTrigger()
        {
        }

        public List<Entry> triggers
        {
            get
            {
                return m_Delegates;
            }
            // A null list is stored as given, unlike Unity, whose getter replaces a null list with
            // a new empty one.
            set
            {
                m_Delegates = value;
            }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerEnter, eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerExit, eventData);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            Execute(EventTriggerType.Select, eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            Execute(EventTriggerType.Deselect, eventData);
        }
    }
}
