using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps instances of a prefab for reuse.
/// </summary>
public class PrefabPool
{
	private string poolName;
	private GameObject prefab;
	private Stack<GameObject> freeList = new Stack<GameObject>();

	public PrefabPool(string poolName, GameObject prefab)
	{
		this.poolName = poolName;
		this.prefab = prefab;
	}

	/// <summary>
	/// Hands out a free instance, or a new one when none is free.
	/// </summary>
	public GameObject GetPrefab()
	{
		GameObject go = null;
		while (go == null && freeList.Count > 0)
		{
			go = freeList.Pop();
		}

		if (go == null)
		{
			go = Object.Instantiate(prefab);
			go.name = poolName;
		}

		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Takes an instance back.
	/// </summary>
	public void ReleasePrefab(GameObject go)
	{
		go.SetActive(false);
		freeList.Push(go);
	}
}
