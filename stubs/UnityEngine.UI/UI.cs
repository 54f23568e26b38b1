// Stand-in for Unity UI (UnityEngine.UI): graphics, texts, buttons, toggles, sliders and layout groups
// that hold their state and raise their UnityEvents. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public virtual bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    /// <summary>A click (delivered through ExecuteEvents) raises onClick while the button is interactable.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [NonSerialized] ButtonClickedEvent clickEvent = new ButtonClickedEvent();

        /// <summary>Listeners are added at run time, so a copy of the button starts with none.</summary>
        public ButtonClickedEvent onClick { get { return clickEvent; } set { clickEvent = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }

    /// <summary>Setting isOn to a new value raises onValueChanged; a click flips it.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool on;
        [NonSerialized] ToggleEvent changed = new ToggleEvent();

        public ToggleEvent onValueChanged { get { return changed; } set { changed = value; } }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>Setting value clamps it to minValue..maxValue (whole numbers if asked) and raises onValueChanged when it changes.</summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float current, min, max = 1f;
        bool whole;
        [NonSerialized] SliderEvent changed = new SliderEvent();

        public SliderEvent onValueChanged { get { return changed; } set { changed = value; } }
        public RectTransform handleRect { get; set; }

        public float minValue { get { return min; } set { min = value; Set(current); } }
        public float maxValue { get { return max; } set { max = value; Set(current); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(current); } }
        public float value { get { return current; } set { Set(value); } }
        public float normalizedValue { get { return Mathf.InverseLerp(min, max, current); } }

        void Set(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (whole) clamped = Mathf.Round(clamped);
            if (clamped == current) return;
            current = clamped;
            if (handleRect != null)
            {
                handleRect.anchorMin = new Vector2(normalizedValue, 0f);
                handleRect.anchorMax = new Vector2(normalizedValue, 1f);
            }
            onValueChanged.Invoke(current);
        }
    }

    public class LayoutGroup : UIBehaviour
    {
        [NonSerialized] readonly List<RectTransform> children = new List<RectTransform>();

        public RectOffset padding { get; set; } = new RectOffset();
        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return children; } }

        /// <summary>The width the group asks for, set by CalculateLayoutInputHorizontal.</summary>
        public float preferredWidth { get; protected set; }

        /// <summary>First step of a layout pass: gathers the active child rects the group lays out.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            children.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) is RectTransform rect && rect.gameObject.activeInHierarchy) children.Add(rect);
            }
            preferredWidth = padding.left + padding.right;
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }

        /// <summary>Asks for a roughly square grid: ceil(sqrt(n)) columns of cells.</summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int columns = Math.Max(1, Mathf.CeilToInt(Mathf.Sqrt(rectChildren.Count)));
            preferredWidth = padding.left + padding.right + (cellSize.x + spacing.x) * columns - spacing.x;
        }
    }
}
