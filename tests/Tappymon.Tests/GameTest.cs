using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Facebook.Unity;
using GameSparks.StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Every test starts from a clean state: a fresh engine, server, Facebook account and game statics.
[Collection("Game")]
public abstract class GameTest
{
	/// <summary>
	/// Statics are reset last, since that step reloads the singletons from the save data the
	/// freshly reset engine holds.
	/// </summary>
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
		// The true keeps the device's PlayerPrefs; the server is not reset, so the signed-in
		// player's record stays as the previous run left it.
		Host.Reset("", true);
		ResetGameStatics();
	}

	/// <summary>
	/// A snapshot of every writable static field of the game's assembly, taken once and shared by
	/// all tests; this works only because the collection runs one test at a time.
	/// </summary>
	private static Dictionary<FieldInfo, object> initialStatics;

	// Statics go back to their values of a fresh start (taken at the first test, the device then empty);
	// the two read-only singletons reload their state from the save data.
	private static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			// Open generic types are left out: their static fields cannot be read through
			// reflection.
			Type[] types = typeof(TitleScene).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
			// Every static initialiser runs before any field is read, so the snapshot holds the
			// values a fresh start gives.
			foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			// Constants and readonly statics are left out because they cannot be set back; the two
			// read-only singletons are refreshed below instead.
			initialStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
		}
		// Each restore copies again, so a test that fills a list or dictionary never changes the
		// snapshot itself.
		foreach (var pair in initialStatics) pair.Key.SetValue(null, Copy(pair.Value));
		PlayerPrefsManager.ClearAllData(); // the starter monsters are made anew, stamped with this test's time
		TutorialManager.TutorialProgress = PlayerPrefsManager.GetTutorialProgress();
		UserData.Instance.UserDataRefresh();
		MonsterManager.Instance.MonsterManagerRefresh();
	}

	/// <summary>
	/// Arrays are cloned shallowly; lists and dictionaries get a new instance of the same type,
	/// which therefore needs a parameterless constructor, with their values copied the same way.
	/// Anything else, null included, is shared as it is.
	/// </summary>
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

	/// <summary>A scene object as its scene would hold it: each empty reference (public or [SerializeField]) to an object or
	/// a component is filled with a new child object, an array or list of them with three, or with the script it is part of
	/// where that is of its type; the game's scripts so made are filled in turn. `setup` runs before the object wakes;
	/// `go` is an object of the scene to add T to.</summary>
	protected static T Build<T>(Action<T> setup = null, GameObject go = null) where T : MonoBehaviour
	{
		go = go ?? new GameObject(typeof(T).Name);
		// Kept inactive while the script is added and `setup` runs, so the script wakes only once
		// its fields are filled; a given `go` is always left active afterwards.
		go.SetActive(false);
		var script = (T)Add(go, typeof(T));
		if (setup != null) setup(script);
		go.SetActive(true);
		return script;
	}

	/// <summary>
	/// `holders` is the chain of scripts from the built object down to this one. A single reference
	/// whose type one of them has gets the outermost such script, which stops endless nesting when
	/// a part refers back to its owner.
	/// </summary>
	private static Component Add(GameObject go, Type type, params Component[] holders)
	{
		// An existing component of the type is reused, not doubled.
		Component script = go.GetComponent(type) ?? go.AddComponent(type);
		holders = holders.Append(script).ToArray();
		// Walks up the base types only while they belong to the game's assembly, so Unity's own
		// fields stay untouched.
		for (; type.Assembly == typeof(TitleScene).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type t = f.FieldType, item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
				// Skipped: private fields without [SerializeField], fields already set, and fields
				// that hold neither a GameObject nor a component.
				if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(script) != null || (item != typeof(GameObject) && !typeof(Component).IsAssignableFrom(item))) continue;
				if (item == t) f.SetValue(script, holders.FirstOrDefault(t.IsInstanceOfType) ?? Part(t, f.Name, script.transform, holders));
				else
				{
					// Arrays and lists always get three new children named after the field, e.g.
					// "slotList0" to "slotList2"; holders are never reused for them.
					Array parts = Array.CreateInstance(item, 3);
					for (int i = 0; i < 3; i++) parts.SetValue(Part(item, f.Name + i, script.transform, holders), i);
					// A List<T> is built from the array through its IEnumerable<T> constructor.
					f.SetValue(script, t.IsArray ? parts : Activator.CreateInstance(t, parts));
				}
			}
		}
		return script;
	}

	private static object Part(Type type, string name, Transform parent, Component[] holders)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent, false);
		// A GameObject field takes the bare child; a component is added to the child and filled in
		// turn.
		return type == typeof(GameObject) ? child : (object)Add(child, type, holders);
	}

	/// <summary>The object at `path` below `parent` (made where missing), with components of the given types.</summary>
	protected static GameObject Child(Transform parent, string path, params Type[] types)
	{
		// Each path segment reuses a child of that name where one exists, so repeated calls with
		// "Selection/…" share one "Selection".
		foreach (string name in path.Split('/'))
		{
			Transform next = parent.Find(name) ?? new GameObject(name).transform;
			next.SetParent(parent, false);
			parent = next;
		}
		// Add also fills the new components' empty references.
		foreach (Type t in types) Add(parent.gameObject, t);
		return parent.gameObject;
	}

	/// <summary>The scene's Canvas of the reference size, made if missing.</summary>
	protected static Transform Canvas()
	{
		GameObject canvas = GameObject.Find("Canvas");
		// GameObject.Find sees active objects only, so an inactive Canvas would lead to a second
		// one being made.
		if (canvas == null)
		{
			canvas = new GameObject("Canvas", typeof(Canvas));
			// The RectTransform comes with the Canvas component.
			canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(768, 1366);
		}
		return canvas.transform;
	}

	/// <summary>The home screen as MainMonScene's scene holds it: the Canvas, the wheel of three slots, the dialogs' templates.</summary>
	protected static MainMonScene OpenHome()
	{
		Canvas();
		return Build<MainMonScene>(h =>
		{
			h.gameObject.name = "Scripts";
			h.gameObject.AddComponent<ReloadData>();
			ActiveMonPanel panel = h.activeMonPanel;
			for (int i = 0; i < 3; i++)
			{
				panel.rotateList[i].SetParent(panel.axis, false);
				// Slot i sits 300 units from the axis, turned -120·i degrees: slot 0 at (0, 0,
				// -300), slot 1 at about (259.8, 0, 150).
				panel.rotateList[i].localPosition = Quaternion.Euler(0, -120 * i, 0) * new Vector3(0, 0, -300);
			}
			// The edit panel Build made for the profile is replaced by the home's EditInfo, so the
			// profile's edit button opens the one the tests check.
			UnityEngine.Object.DestroyImmediate(h.playerProfile.goEdit.gameObject);
			h.playerProfile.goEdit = h.editInfo;
			h.editInfo.gameObject.SetActive(false);
			Child(h.editInfo.transform, "nameErrorTxt", typeof(Text));
			GameObject toggle = h.evolveDialog.elementToggle;
			toggle.AddComponent<ToggleExt>();
			// The toggles cloned from the template keep this group, so only one element can be
			// selected at a time.
			toggle.GetComponent<Toggle>().group = h.evolveDialog.elementContainer.gameObject.AddComponent<ToggleGroup>();
			Child(toggle.transform, "Selection/Icon", typeof(Image));
			Child(toggle.transform, "Selection/silhouette", typeof(Image));
			// Host.Click reaches the dialog's confirm handler only through this listener.
			h.evolveDialog.btnConfirm.onClick.AddListener(h.evolveDialog.ButtonConfirm_Click);
			Transform material = h.evolveDialog.goMaterialReq.transform;
			Child(material, "RarityFrame", typeof(Image));
			Child(material, "RarityFrame/BlackFrame/MaterialFrame/Image", typeof(Image));
			Child(material, "Amount/Text", typeof(Text));
			var avatar = (GameObject)Get(h.selectAvatarDialog, "avatarTemplate");
			avatar.AddComponent<ButtonExt>();
			Add(avatar, typeof(AvatarObject));
		});
	}

	/// <summary>A tap on the front monster of the home screen.</summary>
	protected static void Tap(MainMonScene home)
	{
		// Down and up at the same point, so the panel sees a tap and not a drag.
		Host.PointerDown(home.activeMonPanel.gameObject, Vector2.zero);
		Host.PointerUp(home.activeMonPanel.gameObject, Vector2.zero);
		Host.RunFrames(1);
	}

	/// <summary>The battle scene: the monster slots and the opponent's slot shake, the images, toggles
	/// and result dialogs are what their prefabs hold.</summary>
	protected static BattleScene OpenBattle()
	{
		return Build<BattleScene>(b =>
		{
			foreach (BattleSlot slot in b.slotList) slot.monsterContainer.gameObject.AddComponent<ShakeObject>();
			b.opponentSlot.gameObject.AddComponent<ShakeObject>();
			b.imagePrefab.AddComponent<Image>();
			b.antiElementAnim.gameObject.AddComponent<Animator>();
			b.dungeonInfoPanel.node.AddComponent<Toggle>();
			b.comboText.countText.AddComponent<Text>();
			b.goPauseDialog.SetActive(false);
			b.goResultVictory = Result<ResultVictoryDialog>(b.transform).gameObject;
			b.goResultLose = Result<ResultLoseDialog>(b.transform).gameObject;
		});
	}

	/// <summary>A battle's result dialog; its item template holds an ItemGameObject.</summary>
	protected static T Result<T>(Transform parent = null) where T : MonoBehaviour
	{
		return Build<T>(d =>
		{
			d.transform.SetParent(parent, false);
			Add((GameObject)Get(d, "itemTemplate"), typeof(ItemGameObject));
		});
	}

	/// <summary>The monster inventory on the Canvas: its info page moved in by its UISystem, its three party slots
	/// apart, named as the drop targets the containers look for.</summary>
	protected static MonsterInventoryManager OpenMonsterInventory()
	{
		return Build<MonsterInventoryManager>(m =>
		{
			Panel(m, "InfoState", "monsterInfo");
			var slots = (List<MonsterPartyView>)Get(m, "partyList");
			string[] names = { "FirstMember", "SecondMember", "ThirdMember" };
			for (int i = 0; i < 3; i++)
			{
				slots[i].name = names[i];
				slots[i].gameObject.AddComponent<Image>();
				slots[i].transform.position = new Vector3(300 * (i + 1), 500, 0);
			}
		});
	}

	/// <summary>Puts a scene object on the Canvas, with a UISystemController that moves the panel in `field` as `name`.</summary>
	protected static void Panel(MonoBehaviour scene, string name, string field)
	{
		scene.transform.SetParent(Canvas(), false);
		var panel = ((Component)Get(scene, field)).gameObject.AddComponent<UISystemView>();
		scene.gameObject.AddComponent<UISystemController>().allUI.Add(new TempUISystem(name, panel, LeanTweenType.linear) { isPop = true });
	}

	/// <summary>The signed-in player's record on the server.</summary>
	protected static Player Server
	{
		get { return GameSparksServer.FindPlayer(GameSparksServer.CurrentPlayerId); }
	}

	/// <summary>The amount of the item held, or null.</summary>
	protected static int? Amount(string itemId)
	{
		return ItemManager.GetItem(ItemDatabase.GetItemType(itemId))?.amount;
	}

	/// <summary>The server's clock runs ahead by the given seconds and the game reloads the server time.</summary>
	protected static void Later(double seconds)
	{
		// The offset is taken from the real clock on each read, not added up: Later(100) followed
		// by Later(200) leaves the server 200 s ahead, not 300.
		GameSparksServer.Clock = () => DateTime.UtcNow.AddSeconds(seconds);
		ServerTimeCache.LoadServerTime();
		Host.RunFrames(1);
	}

	/// <summary>The scene that LoadSceneManager sends through LoadingScene comes 2 s later.</summary>
	protected static void AfterLoading(string scene)
	{
		Assert.Equal("LoadingScene", Scene);
		Build<LoadingScene>();
		// A little over the 2 s the loading scene waits.
		Host.RunSeconds(2.1f);
		Assert.Equal(scene, Scene);
	}

	protected static object Get(object target, string field)
	{
		// Throws when the field is missing; private fields declared on a base class are not found.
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
		// OK when the dialog shows it, otherwise Yes.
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

	/// <summary>A new device logs in as a guest, or with the given Facebook account, and answers the welcome dialog (jobs S4, S6).</summary>
	protected static void NewPlayer(FacebookAccount facebook = null)
	{
		FacebookStandIn.Account = facebook;
		OpenTitle();
		Host.Click((facebook == null ? LoginUI.GuestLogin : LoginUI.FBLogin).gameObject);
		Answer();
		Host.RunFrames(1);
	}

	/// <summary>A new player whose whole save the game uploads, as the tutorial's end does.</summary>
	protected static void SavedPlayer(FacebookAccount facebook = null)
	{
		NewPlayer(facebook);
		GameSparksManager.Instance.LinkAccount();
		Host.RunFrames(1);
	}
}

/// <summary>
/// The tests share the engine, the server, the Facebook account and the game's statics, so they
/// must never run at the same time.
/// </summary>
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }
