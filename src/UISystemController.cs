/*
 * TempUISystem holds one UISystemView, or a group of them, under a name, together with transition
 * settings. UISystemController keeps a list of these and one completion callback per name.
 * ActivateUI finds each requested name, swaps that name's previous callback for the new one on the
 * target view (on a group, only its last view), copies the settings across and calls SetActive
 * with IN or OUT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TempUISystem
{
	public string name;
	/// <summary>
	/// isGroup selects whether SetUISystem drives the uiSystems list or the single uiSystem.
	/// </summary>
	public bool isGroup = false;
	public bool isIndividual = false;
	public UISystemView uiSystem;
	public List<UISystemView> uiSystems;

	public bool isSlide = false;
	public bool isFade = false;
	public bool isPop = false;
	public bool isFlip = false;

	public LeanTweenType movementType;

	public bool isCustom = false;

	public SlideInDirection transitionSlideIn;
	public SlideOutDirection transitionSlideOut;

	public PopDirection popDirection;

	public Vector2 customPos;

	/// <summary>
	/// Copied to each view on activation. Inside a group, delayTime is scaled by the view's index.
	/// </summary>
	public int transitionSpeed = 6;
	public float delayTime;

	public TempUISystem()
	{

	}

	/// <summary>
	/// Single-view entry. The transition flags keep their defaults until one of the Set methods is
	/// called.
	/// </summary>
	public TempUISystem(string _name, UISystemView _system, LeanTweenType _leanTween)
	{
		name = _name;
		isGroup = false;
		isIndividual = false;
		uiSystem = _system;
		movementType = _leanTween;
	}

	/// <summary>
	/// Group entry. The list reference is stored as given, so later changes to that list affect
	/// this entry.
	/// </summary>
	public TempUISystem(string _name, List<UISystemView> _systems, LeanTweenType _leanTween)
	{
		name = _name;
		isGroup = true;
		isIndividual = false;
		uiSystems = _systems;
		movementType = _leanTween;
	}

	/// <summary>
	/// Overwrites all four flags at once, whereas SetSlide, SetFade, SetPop and SetFlip each only
	/// turn one on, so several can be true together.
	/// </summary>
	public void SetTransitionType(bool _isSlide, bool _isFade, bool _isPop, bool _isFlip)
	{
		isSlide = _isSlide;
		isFade = _isFade;
		isPop = _isPop;
		isFlip = _isFlip;
	}

	public void SetSlide(SlideInDirection _in, SlideOutDirection _out)
	{
		isSlide = true;
		transitionSlideIn = _in;
		transitionSlideOut = _out;
	}

	public void SetFade(PopDirection _direction)
	{
		isFade = true;
	}

	public void SetPop(PopDirection _direction)
	{
		isPop = true;
		popDirection = _direction;
	}

	public void SetFlip(PopDirection _direction)
	{
		isFlip = true;
	}

	public void SetIsCustom(bool _isCustom, Vector2 _customPos)
	{
		isCustom = _isCustom;
		customPos = _customPos;
	}

	public void SetSpeed(int _speed)
	{
		transitionSpeed = _speed;
	}

	public void SetDelayTime(float _time)
	{
		delayTime = _time;
	}
}

public class UISystemController : MonoBehaviour {

	/// <summary>
	/// Matched by name in SetUISystem, so every entry sharing a name is activated by that name.
	/// </summary>
	public List<TempUISystem> allUI = new List<TempUISystem>(1);
	/// <summary>
	/// Holds one delegate per name. A new registration replaces the old one rather than combining
	/// with it.
	/// </summary>
	private Dictionary<string, Action> OnCompleteTransition = new Dictionary<string, Action>();

	public void AddNewUISystem(TempUISystem _uiSystem)
	{
		allUI.Add(_uiSystem);
	}

	/// <summary>
	/// Assigns rather than appends: after registering A and then B for one name, only B is stored.
	/// A null callback stores null.
	/// </summary>
	private void AddOnCompleteTransition(Action _callback, params string[] _names)
	{
		foreach(string s in _names) {
			if(!OnCompleteTransition.ContainsKey(s)) {
				OnCompleteTransition.Add(s, null);
			}
			OnCompleteTransition[s] = _callback;
		}
	}

	/// <summary>
	/// Delegate subtraction on the stored value only; names not present are skipped, and handlers
	/// already attached to views are left alone.
	/// </summary>
	public void RemoveOnCompleteTransition(Action _callback, params string[] _names)
	{
		foreach(string s in _names) {
			if(OnCompleteTransition.ContainsKey(s)) {
				OnCompleteTransition[s] = OnCompleteTransition[s] - _callback;
			}
		}
	}

	/// <summary>
	/// Dictionary.Remove ignores missing names. Views keep any handler already attached, and
	/// because the name is no longer in the snapshot, SetUISystem will not detach that handler
	/// later.
	/// </summary>
	public void ClearOnCompleteTransition(params string[] _names)
	{
		foreach(string s in _names) {
			OnCompleteTransition.Remove(s);
		}
	}

	/// <summary>
	/// Similar to ActivateUI, but instead of finding the duplicate SetActive with custom, just pass a bool here in the _isActive
	/// </summary>
	/// <param name="_isActive">If set to <c>true</c> is active.</param>
	/// <param name="_callback">Callback to be called when transition is completed</param>
	/// <param name="_names">List of names of UISystems</param>
	public void ActivateUI(bool _isActive, Action _callback, params string[] _names)
	{
		if(_isActive) {
			ActivateUI(TransitionType.IN, _callback, _names);
		}
		else {
			ActivateUI(TransitionType.OUT, _callback, _names);
		}
	}

	/// <summary>
	/// Runs the given transition on a list of UISystems
	/// </summary>
	/// <param name="_type">Transition passed to SetActive of each UISystem</param>
	/// <param name="_callback">Callback to be called when transition is completed</param>
	/// <param name="_names">List of names of UISystems</param>
	public void ActivateUI(TransitionType _type, Action _callback, params string[] _names)
	{
		// With nothing registered, only an error is logged; no callback is stored and no view
		// changes.
		if(allUI.Count == 0) {
			Debug.LogError("No UI is assign");
		}
		else {
			SetUISystem(_type, _callback, _names);
		}
	}

	private void SetUISystem(TransitionType _type, Action _callback, params string[] _names)
	{
		// Snapshot taken before the new callback overwrites the stored one, so the old delegate
		// can still be detached from the view. Without it, each call would stack one more handler
		// on OnComplete.
		Dictionary<string, Action> previousCallbacks = new Dictionary<string, Action>(OnCompleteTransition);
		AddOnCompleteTransition(_callback, _names);
		foreach(TempUISystem temp in allUI)
		{
			foreach(string s in _names)
			{
				if(temp.name == s) {
					if(!temp.isGroup) {
						if(temp.uiSystem != null) {
							// Removing null is a no-op, so a name with no earlier callback just
							// attaches the current one.
							temp.uiSystem.OnComplete -= previousCallbacks.ContainsKey(s) ? previousCallbacks[s] : null;
							temp.uiSystem.OnComplete += OnCompleteTransition[s];
							// All settings are pushed on every call, so a view shared by several
							// entries ends up with those of the entry activated last.
							temp.uiSystem.isSlide = temp.isSlide;
							temp.uiSystem.isFade = temp.isFade;
							temp.uiSystem.isPop = temp.isPop;
							temp.uiSystem.isFlip = temp.isFlip;
							temp.uiSystem.movementType = temp.movementType;
							
							temp.uiSystem.isCustom = temp.isCustom;
							temp.uiSystem.transitionSlideIn = temp.transitionSlideIn;
							temp.uiSystem.transitionSlideOut = temp.transitionSlideOut;
							temp.uiSystem.popDirection = temp.popDirection;
							temp.uiSystem.customPos = temp.customPos;
							temp.uiSystem.transitionSpeed = temp.transitionSpeed;
							temp.uiSystem.delayTime = temp.delayTime;
							
							temp.uiSystem.SetActive(_type);
						}
					}
					else {
						// Null views are skipped. If the last slot is null, no view in the group
						// gets the callback.
						for(int i = 0; i < temp.uiSystems.Count; i++) {
							if(temp.uiSystems[i] != null) {
								//add callback on the last item for non sequential operation
								if(i == temp.uiSystems.Count-1) {
									temp.uiSystems[i].OnComplete -= previousCallbacks.ContainsKey(s) ? previousCallbacks[s] : null;
									temp.uiSystems[i].OnComplete += OnCompleteTransition[s];
								}
								
								temp.uiSystems[i].isSlide = temp.isSlide;
								temp.uiSystems[i].isFade = temp.isFade;
								temp.uiSystems[i].isPop = temp.isPop;
								temp.uiSystems[i].isFlip = temp.isFlip;
								temp.uiSystems[i].movementType = temp.movementType;
								
								temp.uiSystems[i].isCustom = temp.isCustom;
								temp.uiSystems[i].transitionSlideIn = temp.transitionSlideIn;
								temp.uiSystems[i].transitionSlideOut = temp.transitionSlideOut;
								temp.uiSystems[i].popDirection = temp.popDirection;
								temp.uiSystems[i].customPos = temp.customPos;
								temp.uiSystems[i].transitionSpeed = temp.transitionSpeed;
								// Delays grow with position: with delayTime 0.3, a three-view
								// group gets 0, 0.3 and 0.6.
								temp.uiSystems[i].delayTime = temp.delayTime * i;
								
								temp.uiSystems[i].SetActive(_type);
							}
						}
					} //if else isGroup
				} //if compare name
			} //foreach _names
		} //foreach list<TempUISYstem>
	}
}
