// A plain stand-in for the Unity engine's UI, EventSystems and Events: values only, nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
                call();
        }

        // A cloned button calls the clone's own components.
        internal UnityEvent remap(Dictionary<Object, Object> map)
        {
            UnityEvent ev = new UnityEvent();
            foreach (UnityAction call in m_Calls)
            {
                Object target;
                ev.m_Calls.Add(call.Target is Object o && map.TryGetValue(o, out target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
            }
            return ev;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The one awakened last.</summary>
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() { current = this; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public void Select()
        {
            // With no EventSystem awake this throws, where Unity's Select returns without
            // selecting.
            EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Button : Selectable
    {
        public SpriteState spriteState;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    /// <summary>Its value stays inside 0..1, Unity's default minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Max(0, Mathf.Min(1, value)); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
