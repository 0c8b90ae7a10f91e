// Stand-in for Unity UI (UnityEngine.UI): Text, Image, Button, Toggle, Slider, InputField,
// LayoutGroup and ScrollRect, with their values and events; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityStandIn;

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text = "";
        public Font font;
        public int fontSize = 30;

        /// <summary>An estimate: a wide character is a font size across, a narrow one half of it.</summary>
        public float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    float w = 0;
                    foreach (char ch in line)
                    {
                        w += ch > 0x2E80 ? fontSize : fontSize * 0.5f;
                    }
                    widest = System.Math.Max(widest, w);
                }
                return widest;
            }
        }

        public float preferredHeight
        {
            // Two lines at font size 30 give 2 × 30 × 1.2 = 72 here; Unity's Text measures the
            // height with the font instead.
            get { return (text ?? "").Split('\n').Length * fontSize * 1.2f; }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            Text t = (Text)copy;
            t.text = text;
            t.font = font;
            t.fontSize = fontSize;
        }
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
        public Sprite overrideSprite;

        /// <summary>
        /// Does nothing here, while Unity's Image.SetNativeSize sizes the RectTransform to the
        /// sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            Image i = (Image)copy;
            i.sprite = sprite;
            i.overrideSprite = overrideSprite;
        }
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public Button()
        {
            clicked.owner = this;
        }

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            clicked.CopyPersistentTo(((Button)copy).clicked);
        }
    }

    /// <summary>The toggles of one group: switching one on switches the others off.</summary>
    internal class ToggleGroupRef
    {
        public GameObject owner;
        public readonly List<Toggle> members = new List<Toggle>();
    }

    public class Toggle : UIBehaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private readonly ToggleEvent changed = new ToggleEvent();
        internal bool on;
        private ToggleGroupRef toggleGroup;

        public Toggle()
        {
            changed.owner = this;
        }

        public ToggleEvent onValueChanged
        {
            get { return changed; }
        }

        internal ToggleGroupRef group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                value.members.Add(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value && toggleGroup != null)
                {
                    foreach (Toggle other in toggleGroup.members.ToArray())
                    {
                        if (other != this && other != null && other.on)
                        {
                            other.isOn = false;
                        }
                    }
                }
                changed.Invoke(value);
            }
        }

        /// <summary>
        /// A tap: a toggle flips, but a grouped one that is on stays on and still raises
        /// onValueChanged(true), as in a group that does not allow switching off.
        /// </summary>
        internal void Click()
        {
            if (toggleGroup != null && on)
            {
                changed.Invoke(true);
            }
            else
            {
                isOn = !on;
            }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            Toggle t = (Toggle)copy;
            t.on = on;
            changed.CopyPersistentTo(t.changed);
            if (toggleGroup != null)
            {
                t.group = cloner.Contains(toggleGroup.owner)
                    ? cloner.MapShared(toggleGroup, g => new ToggleGroupRef { owner = cloner.Map(g.owner) })
                    : toggleGroup;
            }
        }
    }

    public class Slider : UIBehaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private readonly SliderEvent changed = new SliderEvent();
        private float current;

        public Slider()
        {
            changed.owner = this;
        }

        public SliderEvent onValueChanged
        {
            get { return changed; }
        }

        public float value
        {
            get { return current; }
            set
            {
                // No clamp here: Unity's Slider keeps value between minValue and maxValue (0 to 1
                // by default), so setting 5 there gives 1, but here it stays 5.
                if (current == value)
                {
                    return;
                }
                current = value;
                changed.Invoke(value);
            }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            Slider s = (Slider)copy;
            s.current = current;
            changed.CopyPersistentTo(s.changed);
        }
    }

    /// <summary>A text box; what is typed shows in the Text below it.</summary>
    public class InputField : UIBehaviour
    {
        private string current = "";

        public string text
        {
            get { return current; }
            set
            {
                // Unity's InputField writes through its textComponent and raises onValueChanged;
                // here the first direct child that has a Text gets the value, and no event is
                // raised.
                current = value ?? "";
                foreach (Transform child in transform.children)
                {
                    Text t = child.GetComponent<Text>();
                    if (t != null)
                    {
                        t.text = current;
                        break;
                    }
                }
            }
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            ((InputField)copy).current = current;
        }
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped,
        }

        public RectTransform content;
        public bool horizontal;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float verticalNormalizedPosition { get; set; }

        /// <summary>
        /// Empty here, so the content never moves or springs back; Unity's ScrollRect updates
        /// velocity, elasticity and clamping in LateUpdate.
        /// </summary>
        protected virtual void LateUpdate()
        {
        }

        internal override void CopyTo(Component copy, Cloner cloner)
        {
            ScrollRect s = (ScrollRect)copy;
            s.content = content;
            s.horizontal = horizontal;
            s.vertical = vertical;
        }
    }
}
