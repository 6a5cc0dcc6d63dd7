using UnityEngine;

/// <summary>
/// A class where control the logging placed in your script.
/// Disables Debug.LogError(), Debug.LogWarning(), and Debug.Log().
/// </summary>
public static class Debug {

	/// <summary>
	/// Use this instead of Debug.Log.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Log(object message)
	{
	}

	/// <summary>
	/// Use this instead of Debug.LogError.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogError(object message)
	{
	}

	/// <summary>
	/// Use this instead of Debug.LogWarning.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogWarning(object message)
	{
	}
}
