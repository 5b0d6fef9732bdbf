// Stand-in for Unity (not the engine): UI components, UnityEvents and TextMeshPro texts.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) { a(); } }
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) { a(arg); } }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
    public static class RectTransformUtility
    {
        /// <summary>A plain 2D mapping: the point relative to the rectangle's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Camera, pivot, rotation and scale are ignored; Unity maps the point through the
            // camera and the rectangle's transform.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
    public class Slider : Behaviour
    {
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        float current;
        /// <summary>Clamped to 0..1; a change calls onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                // The range is fixed at 0 to 1; Unity's Slider clamps to its minValue and maxValue
                // instead.
                float v = Mathf.Clamp01(value);
                if (v == current) { return; }
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
