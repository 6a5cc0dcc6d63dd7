// Stands in for PlayerPrefsX, the Unify community wiki's "ArrayPrefs2" script (static helpers
// that keep bools and arrays in PlayerPrefs). Only what the game calls, over UnityEngine.PlayerPrefs,
// with its own encoding:
// - a bool is an int key, 1 or 0;
// - a string array is one string key: each element written as "<length>:<text>", one after the
//   other ("" for an empty array), so no element's text can be mistaken for a separator.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	public static bool SetStringArray(string key, string[] stringArray)
	{
		if (stringArray == null)
		{
			return false;
		}

		StringBuilder builder = new StringBuilder();
		foreach (string element in stringArray)
		{
			string text = element ?? string.Empty;
			builder.Append(text.Length.ToString(CultureInfo.InvariantCulture));
			builder.Append(':');
			builder.Append(text);
		}
		PlayerPrefs.SetString(key, builder.ToString());
		return true;
	}

	/// <summary>The stored array; an empty array when the key is missing or unreadable.</summary>
	public static string[] GetStringArray(string key)
	{
		List<string> result = new List<string>();
		if (!PlayerPrefs.HasKey(key))
		{
			return result.ToArray();
		}

		string data = PlayerPrefs.GetString(key);
		int index = 0;
		while (index < data.Length)
		{
			int colon = data.IndexOf(':', index);
			int length;
			if (colon < 0 || !int.TryParse(data.Substring(index, colon - index), NumberStyles.None, CultureInfo.InvariantCulture, out length)
				|| colon + 1 + length > data.Length)
			{
				return new string[0];
			}
			result.Add(data.Substring(colon + 1, length));
			index = colon + 1 + length;
		}
		return result.ToArray();
	}
}
