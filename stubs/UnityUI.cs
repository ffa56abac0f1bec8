// Stand-in for Unity's UI (Toggle, ToggleGroup, Slider, Button, Image, Text), its events, the EventSystem
// and the standard image effects: state and events only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList())
            {
                Engine.Guard(() => call());
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList())
            {
                Engine.Guard(() => call(arg0));
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized] bool on;
        [NonSerialized] ToggleGroup toggleGroup;
        [NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return toggleGroup; }
            // Setting null throws in this stub, and an earlier group keeps this toggle in its
            // list, unlike Unity, which accepts null and moves the toggle out of its old group.
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        // In a group that allows no switch-off, the one toggle that is on stays on.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on || (!value && toggleGroup && !toggleGroup.allowSwitchOff && !toggleGroup.toggles.Any(t => t != this && t.on)))
                {
                    return;
                }
                on = value;
                if (value && toggleGroup)
                {
                    foreach (Toggle other in toggleGroup.toggles.Where(t => t != this && t.on).ToList())
                    {
                        other.on = false;
                        other.onValueChanged.Invoke(false);
                    }
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void SetAllTogglesOff()
        {
            bool allow = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle toggle in toggles)
            {
                toggle.isOn = false;
            }
            allowSwitchOff = allow;
        }
    }

    public class Slider : MonoBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [NonSerialized] float current;
        [NonSerialized] public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        public float value
        {
            get { return current; }
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        [NonSerialized] GameObject selected;

        public static EventSystem current
        {
            get { return Engine.ActiveObjects().Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e && e.enabled); }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }

        /// <summary>
        /// The pointer id is ignored in this stub; Unity answers for the given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return Engine.PointerOverUI;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : UnityEngine.MonoBehaviour
    {
    }

    public class Bloom : UnityEngine.MonoBehaviour
    {
    }

    public class ColorCorrectionCurves : UnityEngine.MonoBehaviour
    {
    }
}
