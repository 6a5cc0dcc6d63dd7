// Stands in for GoogleAnalyticsV3 of the "Google Analytics Plugin for Unity" (the type of
// GooglePlayServiceController.googleAnalytics). Nothing is sent anywhere: every hit it is
// given is kept, in order, in the public list `hits`, for the tests to read.
// A plain class rather than the plugin's MonoBehaviour: it needs no GameObject or frames.
using System.Collections.Generic;

public class GoogleAnalyticsV3
{
	public const string HIT_SESSION_START = "sessionStart";
	public const string HIT_SCREEN = "screenview";
	public const string HIT_EVENT = "event";

	/// <summary>One hit as the plugin would have sent it.</summary>
	public class Hit
	{
		public string hitType;
		public string screenName;
		public string category;
		public string action;
		public string label;
		public long value;

		public override string ToString()
		{
			if (hitType == HIT_SCREEN)
			{
				return hitType + ": " + screenName;
			}
			if (hitType == HIT_EVENT)
			{
				return hitType + ": " + category + " / " + action + " / " + label + " / " + value;
			}
			return hitType;
		}
	}

	/// <summary>Every hit received, oldest first.</summary>
	public readonly List<Hit> hits = new List<Hit>();

	/// <summary>True once StartSession was called.</summary>
	public bool sessionStarted;

	public void StartSession()
	{
		sessionStarted = true;
		hits.Add(new Hit { hitType = HIT_SESSION_START });
	}

	public void LogScreen(string title)
	{
		hits.Add(new Hit { hitType = HIT_SCREEN, screenName = title });
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		hits.Add(new Hit { hitType = HIT_EVENT, category = eventCategory, action = eventAction, label = eventLabel, value = value });
	}
}
