// Stand-in for the engine's UI and event types (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// texts, the scroll view, and events with listeners, with the members the game's scripts use.
using System.Collections.Generic;
using EngineHost;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0, T1>
	{
		readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in listeners.ToArray()) call(arg0, arg1); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	public class Text : EventSystems.UIBehaviour
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	// The mouse wheel over the view (its RectTransform, in screen pixels) moves the content: without end when
	// Unrestricted, within the content's size when Elastic.
	public class ScrollRect : EventSystems.UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic }
		public MovementType movementType = MovementType.Elastic;
		public RectTransform content;

		void Update()
		{
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			Vector2 size = ((RectTransform)transform).sizeDelta;
			Vector3 p = transform.position, m = Input.mousePosition;
			if (wheel == 0 || content == null || System.Math.Abs(m.x - p.x) > size.x / 2 || System.Math.Abs(m.y - p.y) > size.y / 2) return;
			Vector3 pos = content.localPosition;
			pos.y -= wheel;
			if (movementType != MovementType.Unrestricted)
				pos.y = System.Math.Max(0, System.Math.Min(pos.y, content.sizeDelta.y - size.y));
			content.localPosition = pos;
		}
	}
}
