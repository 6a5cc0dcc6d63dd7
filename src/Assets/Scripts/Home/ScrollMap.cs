/*
 * Turns a vertical swipe on the world map into a map change by comparing where the drag began and
 * where it ended.
 */
using UnityEngine;

using UnityEngine.EventSystems;

public class ScrollMap : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler {

	[SerializeField]
	private WorldMap worldMap;

	Vector2 currentPos;
	Vector2 previousPos;

	public bool isActive = true;

	float scrollingCap = 50f;

	public virtual void OnBeginDrag (PointerEventData e) {
		if (isActive) {
			previousPos = e.position;
		}
	}

	public virtual void OnDrag (PointerEventData e) {
	}

	public virtual void OnEndDrag (PointerEventData e) {
		if (isActive) {
			currentPos = e.position;
			// A drag ending 80 pixels below its start gives -80, past the 50 cap, so the next map
			// opens if it exists and is unlocked. This is the same test WorldMap uses for its up
			// arrow.
			float distance = currentPos.y - previousPos.y;
			if (distance < -scrollingCap) {
				if (worldMap.GetCurrentMapIndex() + 1 < worldMap.mapList.Length && !worldMap.mapList[worldMap.GetCurrentMapIndex() + 1].isLock) {
					worldMap.ButtonClick_ArrowUp();
				}
			} else if (distance > scrollingCap) {
				if (worldMap.GetCurrentMapIndex() > 0) {
					worldMap.ButtonClickArrowDown();
				}
			}
		}
	}


}
