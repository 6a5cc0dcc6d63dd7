/*
 * Keeps at most one UI Image child per sprite resource path. ShowIcon creates the child and
 * RemoveIcon destroys it; showing a path that is already shown is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EffectIconManager : MonoBehaviour 
{
	private Dictionary<string, GameObject> iconDic;
	/// <summary>
	/// Created on first access. RemoveIcon reads iconDic directly only after this getter has run,
	/// so that read never sees null.
	/// </summary>
	private Dictionary<string, GameObject> IconDic { 
		get 
		{ 
			if(iconDic == null)
			{
				iconDic = new Dictionary<string, GameObject>();
			}
			
			return iconDic; 
		} 
	}
	
	public void ShowIcon(string path)
	{
		
		if(!IconDic.ContainsKey(path))
		{
			GameObject newIcon = new GameObject("EffectIcon");
			newIcon.AddComponent<Image>().sprite = Resources.Load<Sprite>(path);
			newIcon.transform.SetParent(transform, false);
			IconDic.Add(path, newIcon);
		}
	}
	
	public void RemoveIcon(string path)
	{
		if(IconDic.ContainsKey(path))
		{
			Destroy(iconDic[path]);
			IconDic.Remove(path);
		}
	}
}
