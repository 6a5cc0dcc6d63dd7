// Stand-in for UnityEngine.EventSystems: the pointer and drag handler interfaces and their event
// data. Host's pointer calls (the engine's part) raise them; RaycastAll finds the UI graphics under a point.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Pointer event data, handler interfaces and a hit test that lists the UI graphics under a
	/// point.
	/// </summary>
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		private static EventSystem instance;

		public static EventSystem current
		{
			// Unity gives null when no EventSystem exists, but this getter makes one on a new
			// object.
			get { return instance != null ? instance : (instance = new GameObject("EventSystem").AddComponent<EventSystem>()); }
			set { instance = value; }
		}

		/// <summary>Every active UI graphic whose rectangle holds the pointer, topmost first.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// Unlike Unity's RaycastAll, this one keeps old list entries and tests only unrotated
			// rectangles, in reverse hierarchy order.
			var order = new List<GameObject>();
			foreach (GameObject root in Host.SceneObjects().Where(g => g.transform.parent == null)) order.AddRange(root.Subtree());
			for (int i = order.Count - 1; i >= 0; i--)
			{
				GameObject g = order[i];
				UI.Graphic graphic = g.GetComponent<UI.Graphic>();
				if (graphic == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled) continue;
				var rt = (RectTransform)g.transform;
				Vector3 size = Vector3.Scale(rt.lossyScale, rt.sizeDelta), min = rt.position - Vector3.Scale(size, rt.pivot);
				if (eventData.position.x >= min.x && eventData.position.x <= min.x + size.x && eventData.position.y >= min.y && eventData.position.y <= min.y + size.y)
				{
					raycastResults.Add(new RaycastResult { gameObject = g });
				}
			}
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }

		public bool used { get; private set; }

		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public GameObject pointerPress;
		public GameObject pointerDrag;
		public GameObject pointerEnter;
		public int pointerId;
		public bool dragging;
	}

	public interface IEventSystemHandler { }

	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
