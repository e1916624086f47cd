// Stand-in for Unity's UI (UnityEngine.UI, .EventSystems, .Events): not Unity. Texts, buttons,
// toggles and event triggers as plain components; the host delivers clicks and pointer events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }

        /// <summary>A copy for a cloned object: listeners on the original's components call the clone's.</summary>
        internal UnityEvent Remapped(Dictionary<Object, Object> map)
        {
            // Unity's Instantiate copies only persistent listeners, not those added by
            // AddListener; here every listener is carried to the clone, rebound where its target
            // was cloned.
            var e = new UnityEvent();
            foreach (var l in listeners)
                e.listeners.Add(l.Target is Object o && map.TryGetValue(o, out var t) ? (Action)Delegate.CreateDelegate(typeof(Action), t, l.Method) : l);
            return e;
        }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class EventSystem
    {
        /// <summary>
        /// Always present here; in Unity, current is null until an EventSystem component is enabled
        /// in the scene.
        /// </summary>
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }

    public enum EventTriggerType { PointerEnter, PointerExit }

    public class EventTrigger : Behaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();

        /// <summary>The host delivers a pointer event: each entry for it runs.</summary>
        public void Execute(EventTriggerType id)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(new BaseEventData());
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public void Select() => EventSystems.EventSystem.current.currentSelectedGameObject = gameObject;
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }
}
