/*
 * Adds ClearChildren, which detaches and destroys every child of a transform.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class TransformExtension
	{
		public static void ClearChildren(this Transform transform)
		{
			while(transform.childCount > 0)
			{
				var child = transform.GetChild(0);
				// Object.Destroy is deferred, so detaching first is what lowers childCount
				// immediately; without it the loop would never end.
				child.SetParent(null);
				Object.Destroy(child.gameObject);
			}
		}
	}
}
