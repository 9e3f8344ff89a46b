// Stand-in for UnityEngine.UI (uGUI): Text, Image, Button, Toggle with ToggleGroup, InputField,
// ScrollRect and Scrollbar, with only the members that the game scripts call. Not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public TextAnchor alignment;

        public Text() { color = Color.black; }

        internal override void CopyFrom(Component original)
        {
            Text o = (Text)original;
            text = o.text; color = o.color; alignment = o.alignment;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        internal override void CopyFrom(Component original)
        {
            Image o = (Image)original;
            sprite = o.sprite; color = o.color;
        }
    }

    public class Selectable : Behaviour { }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Selectable
    {
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        public string text = string.Empty;
        /// <summary>
        /// Always false here, whereas Unity's InputField reports true while the field holds
        /// keyboard focus.
        /// </summary>
        public bool isFocused { get { return false; } }

        internal override void CopyFrom(Component original) { text = ((InputField)original).text; }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null) toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
            }
        }

        /// <summary>
        /// Fires onValueChanged only on a change. In an active group, turning on first turns the
        /// others off, and the group's only toggle that is on can't be turned off.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on) return;
                bool grouped = toggleGroup != null && gameObject.activeInHierarchy;
                if (grouped && !value && !toggleGroup.AnyOtherOn(this)) return;
                on = value;
                if (grouped && value)
                    foreach (Toggle other in toggleGroup.toggles.ToArray())
                        if (other != this && !other.destroyed && other.isOn) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        internal override void CopyFrom(Component original) { on = ((Toggle)original).on; }
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle t in toggles) if (t != toggle && !t.destroyed && t.isOn) return true;
            return false;
        }
    }

    public class Scrollbar : Selectable { }

    /// <summary>Dragging moves the content by the drag's delta (across only when horizontal).</summary>
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool horizontal = true;
        public Scrollbar horizontalScrollbar;
        public RectTransform content;

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            // Unlike Unity's ScrollRect, the content moves by the raw delta with no vertical
            // switch, bounds, elasticity or inertia, and the scrollbar is not moved.
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0f, eventData.delta.y);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }
}
