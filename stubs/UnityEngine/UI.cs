// Stand-in for Unity's UI (UnityEngine.UI, and Canvas/CanvasGroup in UnityEngine): components that
// keep the state the game reads and writes. Nothing is drawn or laid out; Button and Toggle react to
// the pointer clicks the host sends.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		public bool preserveAspect;

		// The sprite's size in pixels becomes the size of the image.
		public void SetNativeSize()
		{
			if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private bool m_IsOn;
		[SerializeField] private ToggleGroup m_Group;
		public ToggleEvent onValueChanged = new ToggleEvent();

		// True from OnEnable to OnDisable: only then is it a member of its group.
		[NonSerialized] private bool live;

		// Setting a new value fires onValueChanged. In a group, turning one on turns the others off,
		// and the last one stays on unless the group allows switching off.
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (m_Group != null && live)
				{
					if (m_IsOn) m_Group.NotifyToggleOn(this);
					else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) m_IsOn = true;
				}
				if (m_IsOn == value) onValueChanged.Invoke(m_IsOn);
			}
		}

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (live) Leave();
				m_Group = value;
				if (live) Join();
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) isOn = !isOn;
		}

		protected virtual void OnEnable()
		{
			live = true;
			Join();
		}

		protected virtual void OnDisable()
		{
			Leave();
			live = false;
		}

		private void Join()
		{
			if (m_Group == null) return;
			m_Group.toggles.Add(this);
			if (m_IsOn) m_Group.NotifyToggleOn(this);
		}

		private void Leave()
		{
			if (m_Group != null) m_Group.toggles.Remove(this);
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;

		[NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in toggles.ToArray())
			{
				if (t != toggle) t.isOn = false;
			}
		}

		public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
	}

	public class InputField : Selectable
	{
		[SerializeField] private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class ScrollRect : UIBehaviour { }

	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
	}
}
