using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's analytics front: times the sessions and hands every screen and
/// event hit on to the Google Analytics plugin (googleAnalytics).
/// A plain singleton, created on first use, so that any scene can call it.
/// Time differences are in hours.
/// </summary>
public class GooglePlayServiceController
{
	private const string KEY_FIRST_TIME_DATETIME = "GA_FirstTimeDateTime";
	private const string TIME_FORMAT = "O";

	private static GooglePlayServiceController instance;

	/// <summary>When the current scene's session started (see StartSession).</summary>
	public static DateTime StartSessionTime;

	/// <summary>When the main tutorial started (see StartTutorialSession).</summary>
	public static DateTime TutorialSessionTime;

	public GoogleAnalyticsV3 googleAnalytics;

	public static GooglePlayServiceController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GooglePlayServiceController();
			}
			return instance;
		}
	}

	private GooglePlayServiceController()
	{
		googleAnalytics = new GoogleAnalyticsV3();
	}

	/// <summary>
	/// Starts timing a scene's session; BottomPanel reports its duration when leaving.
	/// </summary>
	public void StartSession()
	{
		StartSessionTime = DateTime.UtcNow;
	}

	public void StartTutorialSession()
	{
		TutorialSessionTime = DateTime.UtcNow;
	}

	public void SendDeviceInfo()
	{
		GATrackEvent("Device Info", "Operating System", SystemInfo.operatingSystem, 1);
		GATrackEvent("Device Info", "Device Model", SystemInfo.deviceModel, 1);
	}

	/// <summary>
	/// Remembers on this device when the game was first started (kept on later calls).
	/// </summary>
	public void SetFirstTimeDateTime()
	{
		if (!PlayerPrefs.HasKey(KEY_FIRST_TIME_DATETIME))
		{
			PlayerPrefs.SetString(KEY_FIRST_TIME_DATETIME, DateTime.UtcNow.ToString(TIME_FORMAT, CultureInfo.InvariantCulture));
		}
	}

	public void GATrackScreen(string screenName)
	{
		googleAnalytics.LogScreen(screenName);
	}

	public void GATrackEvent(string category, string action, string label, long value)
	{
		googleAnalytics.LogEvent(category, action, label, value);
	}

	/// <summary>
	/// Hours from earlier to later.
	/// </summary>
	public double GetTimeDifference(DateTime later, DateTime earlier)
	{
		return (later - earlier).TotalHours;
	}

	/// <summary>
	/// Hours since the game was first started on this device.
	/// </summary>
	public double GetTimeDifference_NowAndFirstStarted()
	{
		SetFirstTimeDateTime();

		DateTime firstTime;
		if (!DateTime.TryParseExact(PlayerPrefs.GetString(KEY_FIRST_TIME_DATETIME), TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out firstTime))
		{
			return 0;
		}

		return GetTimeDifference(DateTime.UtcNow, firstTime.ToUniversalTime());
	}
}
