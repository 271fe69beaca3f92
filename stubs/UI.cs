// Stand-in for Unity's UI (UnityEngine.UI): the widgets keep their state; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
		public Color color = Color.white;
		public FontStyle fontStyle;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;

		public void SetNativeSize () => GetComponent<RectTransform> ().sizeDelta = sprite.rect.size;
	}

	public class Button : Behaviour { }

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
	}

	public class Slider : Behaviour
	{
		float current;
		public UnityEvent<float> onValueChanged = new UnityEvent<float> ();

		// A new value invokes onValueChanged, as when the user moves the slider.
		public float value {
			get => current;
			set {
				if (current == value)
					return;
				current = value;
				onValueChanged.Invoke (value);
			}
		}
	}
}
