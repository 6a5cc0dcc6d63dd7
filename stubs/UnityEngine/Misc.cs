// Stand-in for UnityEngine's services: Time, Application, SceneManager, PlayerPrefs (in memory),
// Input (set by Host), Screen, SystemInfo and the script attributes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// In this stub it equals unscaledTime, the sum of the steps passed to Advance, unlike
		/// Unity, which measures real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The local network is reachable; a test may set NotReachable.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set by Quit: the host decides what quitting means.</summary>
		public static bool quitRequested;

		public static readonly List<string> openedUrls = new List<string>();

		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }

		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }

		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }

		public static void Quit() { quitRequested = true; }

		/// <summary>
		/// The URL is only recorded here, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); }
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }

		public static void SetFloat(string key, float value) { values[key] = value; }

		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }

		public static float GetFloat(string key, float defaultValue = 0f) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static void DeleteKey(string key) { values.Remove(key); }

		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// Writes nothing, so the values live only in memory until the process ends, unlike Unity,
		/// which saves them to persistent storage.
		/// </summary>
		public static void Save() { }
	}

	public enum KeyCode { None, Escape, Return, Space }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void Reset()
		{
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width = 768;
		public static int height = 1366;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed values here, unlike Unity, which reports the real device.
		/// </summary>
		public static string deviceUniqueIdentifier = "device-0001";
		public static string deviceModel = "Stand-in device";
		public static string operatingSystem = "Linux";
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string sceneName;

		public Scene(string name) { sceneName = name; }

		public string name { get { return sceneName ?? ""; } }
	}

	public static class SceneManager
	{
		internal static Scene activeScene = new Scene("");

		public static Scene GetActiveScene() { return activeScene; }

		public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.RequestScene(sceneName); }
	}
}
