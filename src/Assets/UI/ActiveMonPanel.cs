/*
 * Turns three monster slots around a vertical axis like a carousel, with rest angles at 0, 120 and
 * 240 degrees. Drags rotate the axis directly. After release, FixedUpdate keeps the drag speed
 * going while a pull toward the nearest rest angle and damping bring it to a stop. Each rotation
 * copies the rotateList positions onto the slots and rescales and reorders them by depth.
 * UpdateCurrentIndex reports arrival at a rest angle through OnIndexChange.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using System;

public class ActiveMonPanel : MonoBehaviour , IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler {

	const float gravity = 3000;
	const float minVelocity = 1600;
	const float maxVelocity = 2000;
	const float snapAngleHalfRange = 2;
	const float clickRange = 10;

	public ActiveMonSlot[] slotList;
	public Transform[] rotateList;
	public Transform axis;
	public int currentIndex;
	public Action OnIndexChange;
	public Action OnClick;

	float rotateRadius;
	float scaleRange;
	float posAtScale1;

	float beginXPos;
	float beginTime;
	float velocity;

	bool isDown;
	Vector3 pointerDownPos;

	bool swipeEnabled = true;
	public bool SwipeEnabled {
		get {
			return this.swipeEnabled;
		}
		set {
			swipeEnabled = value;
		}
	}	

	bool clickEnabled = true;
	public bool ClickEnabled {
		get {
			return this.clickEnabled;
		}
		set {
			clickEnabled = value;
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		posAtScale1 = rotateList[0].position.z;
		rotateRadius = Mathf.Abs(posAtScale1);
		scaleRange = 0.5f;
		// -1 differs from every index UpdateCurrentIndex sets, so the first arrival at a rest
		// angle counts as a change.
		currentIndex = -1;

		RotateMon(0);	
	}

	void FixedUpdate()
	{
		if (!isDown)
		{
			float accelaration = 0;

			//活動範圍
			float angle = axis.localEulerAngles.y;
			// Outside a ±2 degree band around 0, 120 or 240, acceleration points to the nearest of
			// those angles. Positive velocity lowers the angle because RotateMon turns by the
			// negative. So 30 degrees gets +gravity and drifts to 0, while 90 gets -gravity and
			// climbs to 120.
			if ((angle > snapAngleHalfRange && angle < 60) 
			    || (angle > 120 + snapAngleHalfRange && angle < 180) 
			    || (angle > 240 + snapAngleHalfRange && angle < 300))
			{
				accelaration = gravity;
			}
			else if ((angle >= 60 && angle < 120 - snapAngleHalfRange) 
			         || (angle >= 180 && angle < 240 - snapAngleHalfRange) 
			         || (angle >= 300 && angle < 360 - snapAngleHalfRange))
			{
				accelaration = -gravity;
			}

			velocity += accelaration * Time.deltaTime;
			if (Mathf.Abs(velocity) > 0.1f || Mathf.Abs(accelaration) > 1)
			{
				MoveMon(velocity * Time.deltaTime);
				angle = axis.localEulerAngles.y;

				// Damping grows near a rest angle: 0.9 per step, 0.54 within 5 degrees and 0.162
				// within 2 degrees, so the motion settles instead of swinging past.
				velocity *= 0.9f;
				if (angle < 5 || angle > 355 
				    || (angle < 120 + 5 && angle > 120 - 5) 
				    || (angle < 240 + 5 && angle > 240 - 5))
				{
					velocity *= 0.6f;
					if (angle < 2 || angle > 358
					    || (angle < 120 + 2 && angle > 120 - 2) 
					    || (angle < 240 + 2 && angle > 240 - 2))
					{
						velocity *= 0.3f;
					}
				}
			}
		}


		UpdateCurrentIndex();
	}

	public void SetCurrentIndex(int index)
	{
		if (index >= 0 && index < 3)
		{			
			// Turning by the current angle minus index*120 lands on index*120: at 30 degrees,
			// index 2 gives RotateMon(-210), a +210 turn to 240. This ignores swipeEnabled.
			RotateMon(axis.localEulerAngles.y - index * 120);
		}
	}

	public GameObject AddToSlot(Monster mon, int slotIndex)
	{
		GameObject obj = null;
		if (!string.IsNullOrEmpty(mon.MonsterPath))
		{
			obj = (GameObject)Instantiate(Resources.Load(mon.MonsterPath));		
			slotList[slotIndex].Init(mon, obj.transform);
		} 
		else 
		{
			slotList[slotIndex].Init(null, null);
		}
		return obj;
	}

	public void InvalidateMons()
	{
		foreach (var slot in slotList)
		{
			slot.Invalidate();
		}
	}

	#region IMoveHandler implementation

	public void OnDrag(PointerEventData eventData)
	{		
		MoveMon(eventData.delta.x);
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		beginXPos = eventData.position.x;
		beginTime = Time.time;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		float dt = Time.time - beginTime;
		// This is the average speed over the drag in pixels per second. A flick under 0.2 s faster
		// than 150 is raised to 1600, so 60 px in 0.1 s (600) becomes 1600. Anything above 2000 is
		// cut to 2000.
		velocity = (eventData.position.x - beginXPos) / dt;

		float ave = Mathf.Abs(velocity);
		if (dt < 0.2f && ave > 150 && ave < minVelocity)
		{
			velocity = velocity < 0 ? -minVelocity : minVelocity;
		}
		if (ave > maxVelocity)
		{
			velocity = velocity < 0 ? -maxVelocity : maxVelocity;
		}
	}

	#endregion

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		// Pressing stops any coasting, and isDown pauses the FixedUpdate motion until release.
		velocity = 0;

		isDown = true;
		pointerDownPos = Input.mousePosition;
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		isDown = false;

		// A click is a press and release less than 10 pixels apart, compared as squared lengths.
		if ((Input.mousePosition - pointerDownPos).sqrMagnitude < clickRange * clickRange
		   && OnClick != null && clickEnabled)
		{
			OnClick();
		}
	}

	#endregion

	void MoveMon(float distance)
	{
		if (swipeEnabled) {
			// Treats the distance as travel on a circle of rotateRadius: with a radius of 400, 400
			// pixels turns 45 degrees.
			float angleDegree = Mathf.Atan2 (distance, rotateRadius) * Mathf.Rad2Deg;
			RotateMon (angleDegree);
		}
	}

	void RotateMon(float angleDegree)
	{
		axis.Rotate(Vector3.up, -angleDegree);
		for (int i = 0; i < 3; i++)
		{
			slotList[i].transform.position = rotateList[i].position;
		}

		UpdateMonDepthAndScale();	
	}

	void UpdateMonDepthAndScale()
	{
		// Largest z comes first, so sibling index follows depth and the nearest slot ends up last.
		var list = slotList.OrderByDescending(x => x.transform.position.z).ToArray();
		for (int i = 0; i < 3; i++)
		{
			var trans = list[i].transform;
			trans.SetSiblingIndex(i);

			float currentZ = trans.position.z;
			// Scale falls linearly over a 2*radius depth span: with rotateList[0] starting at z =
			// -200, z = -200 gives 1, z = 0 gives 0.75 and z = 200 gives 0.5.
			float newScale = 1 - ((currentZ - posAtScale1) / (rotateRadius * 2)) * scaleRange;
			trans.localScale = new Vector3(newScale, newScale, newScale);
		}
		
	}

	void UpdateCurrentIndex()
	{
		int oldIndex = currentIndex;

		float angle = axis.localEulerAngles.y;
		// Between the ±2 degree bands the previous index is kept, so the index changes only on
		// arrival at a rest angle.
		if (angle >= 360 - snapAngleHalfRange || angle <= snapAngleHalfRange)
		{	
			currentIndex = 0;
		}
		else if (angle >= 120 - snapAngleHalfRange && angle <= 120 + snapAngleHalfRange) 
		{			
			currentIndex = 1;
		}
		else if (angle >= 240 - snapAngleHalfRange && angle <= 240 + snapAngleHalfRange)
		{ 	
			currentIndex = 2;
		}

		if (currentIndex != oldIndex && OnIndexChange != null)
		{
			OnIndexChange();
		}
	}

}
