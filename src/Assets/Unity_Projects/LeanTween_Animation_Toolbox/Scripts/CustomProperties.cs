using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Use this to store extra data that are not available in Unity GameObject
/// Can be used for item passive / active attribute
/// Getter, Checker, and Setter are checked on null / invalid key
/// </summary>
public class CustomProperties : MonoBehaviour 
{
	/// <summary>
	/// The int dictionary.
	/// </summary>
	Dictionary<string, int> intDic;

	/// <summary>
	/// The float dictionary.
	/// </summary>
	Dictionary<string, float> floatDic;

	/// <summary>
	/// The string dictionary.
	/// </summary>
	Dictionary<string, string> stringDic;

	/// <summary>
	/// The object dictionary.
	/// </summary>
	Dictionary<string, object> objDic;
	
	#region Setter Methods
	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetInt(string key, int value)
	{
		// Each type has its own dictionary, created on the first set, so one key can hold an int,
		// a float, a string and an object independently. A null key throws ArgumentNullException
		// from ContainsKey.
		if(intDic == null)
		{
			intDic = new Dictionary<string, int>();
		}

		// Overwrites an existing key instead of throwing, as Add would on a duplicate.
		if(intDic.ContainsKey(key))
		{
			intDic[key] = value;
		}
		else
		{
			intDic.Add(key, value);
		}
	}

	/// <summary>
	/// Sets the float.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetFloat(string key, float value)
	{
		if(floatDic == null)
		{
			floatDic = new Dictionary<string, float>();
		}

		if(floatDic.ContainsKey(key))
		{
			floatDic[key] = value;
		}
		else
		{
			floatDic.Add(key, value);
		}
	}

	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetString(string key, string value)
	{
		if(stringDic == null)
		{
			stringDic = new Dictionary<string, string>();
		}

		if(stringDic.ContainsKey(key))
		{
			stringDic[key] = value;
		}
		else
		{
			stringDic.Add(key, value);
		}
	}

	/// <summary>
	/// Sets the object.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void SetObject(string key, object value)
	{
		if(objDic == null)
		{
			objDic = new Dictionary<string, object>();
		}

		if(objDic.ContainsKey(key))
		{
			objDic[key] = value;
		}
		else
		{
			objDic.Add(key, value);
		}
	}
	#endregion

	#region Getter Methods
	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="key">Key.</param>
	public int GetInt(string key)
	{
		// A missing key, or no dictionary yet, yields 0, the same as a stored 0; ContainsInt tells
		// them apart. Once the dictionary exists, a null key throws.
		if(intDic != null)
		{
			if(intDic.ContainsKey(key))
			{
				return intDic[key];
			}
		}

		return 0;
	}
	
	/// <summary>
	/// Gets the float.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="key">Key.</param>
	public float GetFloat(string key)
	{
		if(floatDic != null)
		{
			if(floatDic.ContainsKey(key))
			{
				return floatDic[key];
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Gets the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public string GetString(string key)
	{
		if(stringDic != null)
		{		
			if(stringDic.ContainsKey(key))
			{
				return stringDic[key];
			}
		}
		
		// A missing key gives an empty string, not null; a stored null string is returned as null.
		return string.Empty;
	}
	
	/// <summary>
	/// Gets the object.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="key">Key.</param>
	public object GetObject(string key)
	{
		if(objDic != null)
		{
			if(objDic.ContainsKey(key))
			{
				return objDic[key];
			}
		}
		
		// Null means either a missing key or a stored null; ContainsObject distinguishes them.
		return null;
	}
	#endregion

	#region Checker Methods
	/// <summary>
	/// Determines whether the key is contain in int.
	/// </summary>
	/// <returns><c>true</c> if is key is contain in int; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public bool ContainsInt(string key)
	{
		if(intDic!=null)
		{
			return intDic.ContainsKey(key);
		}

		// False until something of this type has been set.
		return false;
	}
	
	/// <summary>
	/// Determines whether the key is contain in float.
	/// </summary>
	/// <returns><c>true</c> if is key is contain in float; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public bool ContainsFloat(string key)
	{
		if(floatDic!=null)
		{
			return floatDic.ContainsKey(key);
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether the key is contain in string.
	/// </summary>
	/// <returns><c>true</c> if is key is contain in string; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public bool ContainsString(string key)
	{
		if(stringDic!=null)
		{
			return stringDic.ContainsKey(key);
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether the key is contain in object.
	/// </summary>
	/// <returns><c>true</c> if is key is contain in object; otherwise, <c>false</c>.</returns>
	/// <param name="key">Key.</param>
	public bool ContainsObject(string key)
	{
		if(objDic!=null)
		{
			return objDic.ContainsKey(key);
		}
		
		return false;
	}
	#endregion

	#region Remover Methods
	/// <summary>
	/// Removes the key int.
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveInt(string key)
	{
		// Removing a missing key does nothing.
		if(intDic != null)
		{
			if(intDic.ContainsKey(key))
			{
				intDic.Remove(key);
			}
		}
	}

	/// <summary>
	/// Removes the key float.
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveFloat(string key)
	{
		if(floatDic != null)
		{
			if(floatDic.ContainsKey(key))
			{
				floatDic.Remove(key);
			}
		}
	}

	/// <summary>
	/// Removes the key string.
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveString(string key)
	{
		if(stringDic != null)
		{
			if(stringDic.ContainsKey(key))
			{
				stringDic.Remove(key);
			}
		}
	}
	
	/// <summary>
	/// Removes the key object.
	/// </summary>
	/// <param name="key">Key.</param>
	public void RemoveObject(string key)
	{
		if(objDic != null)
		{
			if(objDic.ContainsKey(key))
			{
				objDic.Remove(key);
			}
		}
	}
	#endregion
}
