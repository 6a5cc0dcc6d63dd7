using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contain the general configuration of the UI transition
/// Also a reference of the UISystemModel, view to view communication
/// </summary>
[RequireComponent(typeof(UISystem.UISystemModel))]
public class UISystemView : MonoBehaviour
{
	/// <summary>
	/// Called after all the transition is completed
	/// </summary>
	public Action OnComplete;

	/// <summary>
	/// The ui system model.
	/// </summary>
	UISystem.UISystemModel uiSystemModel;

	/// <summary>
	/// Type of the transition.
	/// </summary>
	TransitionType transitionType;

	/// <summary>
	/// Determine if the object has been called to transition once
	/// </summary>
	bool isActive;

	#region Settings
	/// <summary>
	/// The type of transition activation.
	/// </summary>
	public ActivationType activationType;

	/// <summary>
	/// The movement type.
	/// </summary>
	public LeanTweenType movementType;

	/// <summary>
	/// Whether the transition type is slide or not
	/// </summary>
	public bool isSlide;

	/// <summary>
	/// Whether the transition type is fade or not
	/// </summary>
	public bool isFade;

	/// <summary>
	/// Whether the transition type is pop or not
	/// </summary>
	public bool isPop;

	/// <summary>
	/// Whether the transition type is flip or not
	/// </summary>
	public bool isFlip;

	/// <summary>
	/// The transition direction for slide in transition only.
	/// </summary>
	public SlideInDirection transitionSlideIn;

	/// <summary>
	/// The transition direction for slide out transition only.
	/// </summary>
	public SlideOutDirection transitionSlideOut;

	/// <summary>
	/// If custom posiiton is activated, this position is used to slide in (animate in) the object
	/// </summary>
	public Vector3 customPos;

	/// <summary>
	/// The pop direction.
	/// </summary>
	public PopDirection popDirection;

	/// <summary>
	/// The transition speed.
	/// </summary>
	public int transitionSpeed = 6;

	/// <summary>
	/// The delay time.
	/// </summary>
	public float delayTime;

	/// <summary>
	/// Is custom in/out position is activated
	/// </summary>
	public bool isCustom;
	#endregion

	#region Origin Value
	/// <summary>
	/// The origin position.
	/// </summary>
	public Vector3 originPos;

	/// <summary>
	/// The rotation.
	/// </summary>
	public Quaternion originRot;

	/// <summary>
	/// The size.
	/// </summary>
	public Vector2 originSize;
	#endregion

	#region Border Value
	/// <summary>
	/// The minimum bound x.
	/// </summary>
	public float minBoundX;

	/// <summary>
	/// The max bound x.
	/// </summary>
	public float maxBoundX;

	/// <summary>
	/// The minimum bound y.
	/// </summary>
	public float minBoundY;

	/// <summary>
	/// The max bound y.
	/// </summary>
	public float maxBoundY;
	#endregion

	#region Component Reference
	/// <summary>
	/// The parent Canvas.
	/// </summary>
	public Canvas myCanvas;

	/// <summary>
	/// The parent Canvas of this current gameobject/ui
	/// </summary>
	public RectTransform myCanvasRectTransform;

	/// <summary>
	/// The RectTransform component. Every UI has RectTransform component by default
	/// </summary>
	public RectTransform myRectTransform;

	/// <summary>
	/// The CanvasGroup component.
	/// Every UI that uses UISystem will automatically get a CanvasGroup component
	/// </summary>
	public CanvasGroup myGroup;
	#endregion

	#region Unity Builid-In Function
	/// <summary>
	/// Default function for UnityEngine.MonoBehaviour
	/// Initialize all the necessary components and values
	/// </summary>
	void Awake()
	{
		// Components come first because InitTransform reads the RectTransform. Bounds wait for
		// Start.
		InitComponent();
		InitTransform();
	}

	void Start()
	{
		// Runs after every Awake. It needs myCanvas from InitComponent, so a view with no parent
		// Canvas throws here.
		InitBound();
	}
	#endregion

	#region Init Methods
	/// <summary>
	/// Initialize all needed components from the system.
	/// </summary>
	void InitComponent()
	{
		// The nearest Canvas up the hierarchy supplies the bounds and the scale.
		if (gameObject.GetComponentInParent<Canvas>())
		{
			myCanvas = gameObject.GetComponentInParent<Canvas>();
			myCanvasRectTransform = myCanvas.GetComponent<RectTransform>();
		}
		else
		{
			Debug.LogError("[" + name + "] is not initialize");
		}

		if (GetComponent<CanvasGroup>() == null)
		{
			// Fade sets alpha on this group, so one is added if missing.
			myGroup = gameObject.AddComponent<CanvasGroup>();
		}
		else
		{
			myGroup = GetComponent<CanvasGroup>();
		}

		if (!gameObject.GetComponent<RectTransform>())
		{
			Debug.LogError("No Rect Transform is found.");
		}
	}

	/// <summary>
	/// Initialize all transform reference
	/// </summary>
	void InitTransform()
	{
		if (gameObject.GetComponent<RectTransform>())
		{
			myRectTransform = GetComponent<RectTransform>();

			// Zero counts as unset. An origin set in the inspector, or through SetStartingPosition
			// before Awake, is kept; a view meant to rest at zero takes its current anchored
			// position instead.
			if (originPos == Vector3.zero)
			{
				originPos = myRectTransform.anchoredPosition3D;
			}

			originRot = myRectTransform.rotation;
			originSize = myRectTransform.sizeDelta;
		}
	}

	/// <summary>
	/// Initialize the screen bound for the view
	/// Check in which Render Mode the UI currently using
	/// </summary>
	void InitBound()
	{
		// Bounds are set only for the three render modes below; otherwise they keep their
		// serialized values.
		if (myCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
		{
			// Each bound lies 500 beyond a canvas edge. Example: canvas x 0, width 1080 and scale
			// 1 give minBoundX -1040 and maxBoundX 1040.
			minBoundX = myCanvasRectTransform.anchoredPosition3D.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 - 500;
			maxBoundX = myCanvasRectTransform.anchoredPosition3D.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 + 500;
			minBoundY = myCanvasRectTransform.anchoredPosition3D.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 - 500;
			maxBoundY = myCanvasRectTransform.anchoredPosition3D.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 + 500;
		}
		else if (myCanvas.renderMode == RenderMode.ScreenSpaceCamera)
		{
			// Same formula as overlay mode.
			minBoundX = myCanvasRectTransform.anchoredPosition3D.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 - 500;
			maxBoundX = myCanvasRectTransform.anchoredPosition3D.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 + 500;
			minBoundY = myCanvasRectTransform.anchoredPosition3D.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 - 500;
			maxBoundY = myCanvasRectTransform.anchoredPosition3D.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 + 500;
		}
		else if (myCanvas.renderMode == RenderMode.WorldSpace)
		{
			// World space adds half the screen size. Screen.width / 2 is integer division, so a
			// width of 1081 adds 540.
			minBoundX = (-Screen.width / 2) + (myCanvasRectTransform.anchoredPosition3D.x - (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 - 500);
			maxBoundX = (Screen.width / 2) + (myCanvasRectTransform.anchoredPosition3D.x + (myCanvasRectTransform.rect.width * myCanvasRectTransform.localScale.x) / 2 + 500);
			minBoundY = (-Screen.height / 2) + (myCanvasRectTransform.anchoredPosition3D.y - (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 - 500);
			maxBoundY = (Screen.height / 2) + (myCanvasRectTransform.anchoredPosition3D.y + (myCanvasRectTransform.rect.height * myCanvasRectTransform.localScale.y) / 2 + 500);
		}
	}
	#endregion

	#region UI View Communication
	/// <summary>
	/// Gets the UISystemModel component
	/// </summary>
	/// <returns>The system model.</returns>
	public UISystem.UISystemModel UISystemModel()
	{
		// Cached after the first lookup. RequireComponent keeps the component present.
		if (uiSystemModel == null)
		{
			uiSystemModel = gameObject.GetComponent<UISystem.UISystemModel>();
		}

		return uiSystemModel;
	}

	/// <summary>
	/// Sets the active.
	/// </summary>
	/// <param name="_type">Type.</param>
	public void SetActive(TransitionType _type)
	{
		transitionType = _type;

		UISystemModel().SetActive(transitionType);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Sets the starting position for each UI view.
	/// Mainly used when the UI has another dynamic transition script
	/// </summary>
	/// <param name="_pos">Position.</param>
	public void SetStartingPosition(Vector3 _pos)
	{
		// Takes effect from the next transition, since slides and resets read originPos each time.
		originPos = _pos;
	}
	#endregion
}
