/*
 * Holds a map's dungeon nodes and a lock flag.
 */
using UnityEngine;

public class DungeonMap : MonoBehaviour {
	
	public DungeonNode[] dungeonList;
	public bool isLock;
}
