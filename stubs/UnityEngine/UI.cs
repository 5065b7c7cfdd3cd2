// Stand-in for uGUI (UnityEngine.UI), UnityEngine.Events and UnityEngine.EventSystems: the widgets' state
// and their events (Button.onClick, Slider.onValueChanged raised when its value is set, EventTrigger
// entries). Nothing is drawn; the host raises clicks and pointer events through the events themselves.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// Unlike UnityEngine.Events.UnityEvent, this stub has no RemoveListener, no RemoveAllListeners
	/// and no persistent Inspector listeners, so Invoke runs only the calls added through
	/// AddListener.
	/// </summary>
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		/// <summary>Host side: the pointer event reaches every entry of its type.</summary>
		public void Raise(EventTriggerType type)
		{
			// In Unity, the EventSystem delivers these with PointerEventData. This stub fires
			// entries only when the host calls Raise, and it hands each entry a bare
			// BaseEventData.
			foreach (Entry e in triggers.ToArray()) if (e.eventID == type) e.callback.Invoke(new BaseEventData());
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		/// <summary>
		/// This gives null when the object's transform is not a RectTransform; Unity's Graphic
		/// requires a RectTransform on its object.
		/// </summary>
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		/// <summary>
		/// Unity's Image clamps fillAmount to 0..1. Here it is a plain field that keeps any value.
		/// </summary>
		public float fillAmount = 1;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : MonoBehaviour
	{
		public class SliderEvent : Events.UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// In Unity, setting minValue or maxValue re-clamps the current value. Here they are plain
		/// fields, so value is clamped only on its next set.
		/// </summary>
		public float minValue = 0, maxValue = 1;
		public bool wholeNumbers;
		float current;
		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
