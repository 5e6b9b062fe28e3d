// Stand-in for Unity's UI package (UnityEngine.UI): the components the scripts use, keeping their
// state in serialized fields so that a clone keeps its texts, sprites and scene-set calls.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Component
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>As in Unity, a new value is announced through onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Component
    {
        [SerializeField] string m_Text = "";
        public Text textComponent;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        /// <summary>Shown in textComponent as well.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value;
                if (textComponent != null)
                    textComponent.text = value;
            }
        }
    }

    public class Slider : Component
    {
        public float value;
        public float maxValue;
    }

    public class Scrollbar : Component { }

    public class ScrollRect : Component
    {
        public bool vertical;
        public Scrollbar verticalScrollbar;
        public float verticalNormalizedPosition;
    }

    public class Shadow : Component
    {
        public Vector2 effectDistance;
    }
}
