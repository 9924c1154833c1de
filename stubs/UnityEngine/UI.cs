// Stand-in for the engine (not the engine itself): the UI components, events and event system the
// scripts use. Nothing is drawn; a host click stands for a tap.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;

        public Color color = new Color(1f, 1f, 1f);
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public Color color = new Color(1f, 1f, 1f);
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    /// <summary>
    /// A changed value fires onValueChanged.
    /// </summary>
    public class Slider : MonoBehaviour
    {
        private float sliderValue;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get
            {
                return sliderValue;
            }
            set
            {
                // Any float is kept. Unity's Slider first clamps the value to its minValue to
                // maxValue range (0 to 1 by default) and only fires when the clamped value
                // changes.
                if (sliderValue != value)
                {
                    sliderValue = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
