/*
 * Keeps the offset between server time and the device's UTC clock, so UtcNow gives server-adjusted
 * time. LoadServerTime clears the ready flag, fetches server time when online and stores the
 * offset. When offline, it shows a retry popup that calls itself again with the same callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;

public static class ServerTimeCache
{
	private static TimeSpan timeDiff;

	private static bool isInit;

	public static DateTime UtcNow
	{
		get
		{
			// For example, if the server reads 12:00:05 while the device reads 12:00:00, the
			// offset is +5 s and every reading is shifted forward by 5 s.
			return DateTime.UtcNow.Add(ServerTimeCache.timeDiff);
		}
	}

	public static bool HasInited
	{
		get
		{
			return ServerTimeCache.isInit;
		}
	}

	public static DateTime LocalToServerTime(DateTime localUtcTime)
	{
		if (!ServerTimeCache.isInit)
		{
			Debug.LogWarning("ServerTimeCache has not been initialized.");
		}
		// Before any load, the offset is the default zero TimeSpan, so the local time is returned
		// unchanged.
		return localUtcTime.Add(ServerTimeCache.timeDiff);
	}

	public static void LoadServerTime(Action<DateTime> successCallback = null)
	{
        // HasInited reads false from here until a server reply arrives.
        ServerTimeCache.isInit = false;

		if (GameSparksManager.Instance.CheckOnlineStatus())
        {
            GameSparksManager.Instance.GetServerTime((DateTime serverTime) =>
            {
                ServerTimeCache.SetCache(serverTime);
                MonsterManager.Instance.InvalidateActiveMonsters();

                if (successCallback != null)
                {
                    successCallback(serverTime);
                }
            }, true);
        }
        else
        {
            GameSparksManager.Instance.PopOutHandler("No internet connection", "Retry", () =>
            {
                ServerTimeCache.LoadServerTime(successCallback);
            });
        }
	}

	private static void SetCache(DateTime serverTime)
	{
		ServerTimeCache.timeDiff = serverTime.Subtract(DateTime.UtcNow);
		ServerTimeCache.isInit = true;
	}
}
