// Stands in for Unity's UI components (UnityEngine.UI) and events (UnityEngine.Events); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Copied by Instantiate; its persistent calls (set in a prefab) then target the copy's components.
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string method;
        }

        List<PersistentCall> persistent = new List<PersistentCall>();
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        internal void AddPersistentListener(Object target, string method) => persistent.Add(new PersistentCall { target = target, method = method });

        public void Invoke()
        {
            foreach (PersistentCall p in persistent)
                p.target.GetType().GetMethod(p.method).Invoke(p.target, null);
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // Unity requires a RectTransform on every graphic; it comes here on first use.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        float current;

        public float value
        {
            get => current;
            set
            {
                // If minValue exceeds maxValue, Math.Clamp throws here; Unity's Slider clamps with
                // Mathf.Clamp, which does not throw.
                float v = Math.Clamp(value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    /// <summary>
    /// Nothing here lays out the children; Unity's GridLayoutGroup places them in cells.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public Corner startCorner;
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }
}
