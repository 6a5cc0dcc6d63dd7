using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows pooled animation objects
/// and releases them back to the pool after the animation duration
/// </summary>
public class AnimPool : MonoBehaviour
{
	/// <summary>
	/// The prefab.
	/// </summary>
	public GameObject prefab;

	/// <summary>
	/// The name of the pool.
	/// </summary>
	public string poolName;

	/// <summary>
	/// The duration of the animation.
	/// </summary>
	public float animDuration;

	/// <summary>
	/// The pool.
	/// </summary>
	private PrefabPool pool;

	/// <summary>
	/// The object list.
	/// </summary>
	private Queue<GameObject> objectList;

	#region UIBehaviour
	/// <summary>
	/// Init prefab pool and init object list.
	/// </summary>
	void Awake()
	{
		pool = new PrefabPool(poolName, prefab);
		objectList = new Queue<GameObject>();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Shows the animation at the specified position.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="isWorldPosition">If set to <c>true</c> is world position; otherwise local position</param>
	public void ShowAnim(Vector3 position, bool isWorldPosition = false)
	{
		// Each call takes one item and schedules exactly one RemoveAnim, so queued items and
		// pending removals stay paired one to one.
		var item = pool.GetPrefab();
		item.transform.SetParent(transform, false);

		if (isWorldPosition)
		{
			item.transform.position = position;
		}
		else
		{
			// A local position needs a RectTransform on the prefab; a world position does not.
			item.GetComponent<RectTransform>().anchoredPosition = position;
		}

		// Removal is first in, first out. While animDuration stays the same, the item released is
		// the oldest one, whose time is up.
		objectList.Enqueue(item);
		Invoke("RemoveAnim", animDuration);
	}
	#endregion

	#region Helper Methods
	/// <summary>
	/// Removes the animation.
	/// </summary>
	void RemoveAnim()
	{
		// This guard stops a stray RemoveAnim call from dequeuing an empty queue.
		if (objectList.Count > 0)
		{
			pool.ReleasePrefab(objectList.Dequeue());
		}
	}
	#endregion
}
