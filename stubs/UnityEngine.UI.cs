// Stand-in for Unity's UI (UnityEngine.UI): components that keep what they are told; the host reads
// Text to print the screen and invokes Button.onClick for a click. Slider clamps its value.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture2D texture;
    }

    public class Outline : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public Image image => GetComponent<Image>();
    }

    public class Slider : Behaviour
    {
        float valueField;
        public float minValue, maxValue = 1;
        public float value
        {
            get => valueField;
            set => valueField = System.Math.Clamp(value, minValue, maxValue);
        }
    }
}
