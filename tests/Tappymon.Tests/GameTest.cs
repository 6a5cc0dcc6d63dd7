using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Facebook.Unity;
using GameSparks.StandIn;
using UnityEngine;
using Xunit;

// Every test starts from a clean state: a fresh engine, server, Facebook account and game statics.
[Collection("Game")]
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		GameSparksServer.Reset();
		FacebookStandIn.Reset();
		ResetGameStatics();
	}

	/// <summary>The game is closed and started again on the same device: PlayerPrefs and the server stay.</summary>
	protected static void Restart()
	{
		Host.Reset("", true);
		ResetGameStatics();
	}

	private static Dictionary<FieldInfo, object> initialStatics;

	// Statics go back to their values of a fresh start (taken at the first test, the device then empty);
	// the two read-only singletons reload their state from the save data.
	private static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			Type[] types = typeof(TitleScene).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
			foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			initialStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
		}
		foreach (var pair in initialStatics) pair.Key.SetValue(null, Copy(pair.Value));
		TutorialManager.TutorialProgress = PlayerPrefsManager.GetTutorialProgress();
		UserData.Instance.UserDataRefresh();
		MonsterManager.Instance.MonsterManagerRefresh();
	}

	private static object Copy(object value)
	{
		if (value is Array array) return array.Clone();
		if (value is IDictionary dictionary)
		{
			var copy = (IDictionary)Activator.CreateInstance(value.GetType());
			foreach (DictionaryEntry e in dictionary) copy.Add(e.Key, Copy(e.Value));
			return copy;
		}
		if (value is IList list)
		{
			var copy = (IList)Activator.CreateInstance(value.GetType());
			foreach (object item in list) copy.Add(Copy(item));
			return copy;
		}
		return value;
	}

	/// <summary>A scene object as its scene would hold it: each empty object reference of T is filled
	/// with a new object of the field's type, then the object is activated.</summary>
	protected static T Build<T>() where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T script = go.AddComponent<T>();
		for (Type type = typeof(T); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.GetValue(script) != null || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
				var child = new GameObject(f.Name);
				child.transform.SetParent(go.transform, false);
				if (f.FieldType == typeof(GameObject)) f.SetValue(script, child);
				else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType));
			}
		}
		go.SetActive(true);
		return script;
	}

	protected static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	protected static GS_UIInterface LoginUI
	{
		get { return GameSparksManager.Instance.GetComponent<GameSparksView>().UI_Interface; }
	}

	protected static MessageDialog Dialog
	{
		get { return MessageDialog.GetInstanceList().LastOrDefault(); }
	}

	/// <summary>Answers the open dialog with its OK (or Yes) button, or its No button.</summary>
	protected static void Answer(bool yes = true)
	{
		MessageDialog dialog = Dialog;
		Assert.NotNull(dialog);
		Host.Click(yes ? (dialog.okButton.activeSelf ? dialog.okButton : dialog.yesButton) : dialog.noButton);
		Host.RunFrames(1);
	}

	protected static string Scene
	{
		get { return Application.loadedLevelName; }
	}

	protected static TitleScene OpenTitle()
	{
		TitleScene title = Build<TitleScene>();
		Host.RunFrames(1);
		return title;
	}

	/// <summary>A new device logs in as a guest and answers the welcome dialog (job S4).</summary>
	protected static void NewGuest()
	{
		OpenTitle();
		Host.Click(LoginUI.GuestLogin.gameObject);
		Answer();
		Host.RunFrames(1);
	}

	/// <summary>A new guest whose whole save the game uploads, as the tutorial's end does.</summary>
	protected static void SavedGuest()
	{
		NewGuest();
		GameSparksManager.Instance.LinkAccount();
		Host.RunFrames(1);
	}
}

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }
