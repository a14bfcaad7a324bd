// Stands in for the engine's events (UnityEngine.Events), UI widgets (UnityEngine.UI: Text, Image,
// Button, Slider) and pointer events (UnityEngine.EventSystems). Nothing is drawn; the widgets keep
// their state for the game and the start to read.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public class UnityEvent
	{
		List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction call) { m_calls.Remove(call); }
		public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
	}

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		[SerializeField] string m_text = "";

		public string text { get { return m_text; } set { m_text = value ?? ""; } }

		/// <summary>Lines times a 30-pixel line height.</summary>
		public float preferredHeight { get { return 30f * (m_text.Split('\n').Length); } }
	}

	public class Image : MonoBehaviour
	{
		[SerializeField] Sprite m_sprite;
		[SerializeField] Color m_color = Color.white;

		public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
		public Color color { get { return m_color; } set { m_color = value; } }

		public void SetNativeSize()
		{
			if (m_sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(m_sprite.rect.width, m_sprite.rect.height);
		}
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_on_click = new ButtonClickedEvent();
		[SerializeField] bool m_interactable = true;

		public ButtonClickedEvent onClick { get { return m_on_click; } }
		public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
	}

	public class Slider : MonoBehaviour
	{
		[SerializeField] float m_value;

		/// <summary>
		/// Always clamped to 0..1 in this stub; Unity clamps to the slider's minValue and maxValue,
		/// which only default to 0 and 1.
		/// </summary>
		public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold = 10;
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem event_system) { }
		public Vector2 position { get; set; }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
