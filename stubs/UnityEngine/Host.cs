// Stand-in for the Unity engine's player loop. Host runs the scripts' lifecycle (Awake, OnEnable,
// Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause), coroutines,
// Invoke, Destroy and scene loads, frame by frame. Its public members are the engine's part, for the
// example and the tests (run frames, press keys, send pointer events); nothing in src/ calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Drives scripts frame by frame at a fixed 1/60 s. Each Frame advances time, then runs these
	/// steps on live scripts: Start for scripts that are awoken but not yet started, FixedUpdate,
	/// Update, due Invokes, ready coroutines and LateUpdate. After that it runs due destroys,
	/// clears pressed keys and loads a requested scene. Scripts are found through the object list
	/// that Register fills. Their messages are called by reflection and matched by name and
	/// parameter count. Awake and OnEnable run when a component is added or its object becomes
	/// active.
	/// </summary>
	public static class Host
	{
		public const float FrameTime = 1f / 60f;

		private static List<GameObject> objects = new List<GameObject>();
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<Invocation> invocations = new List<Invocation>();
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static string pendingScene;
		private static AsyncOperation pendingOperation;
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal static bool BuildingAsset;

		/// <summary>Raised after a scene was loaded (and the previous one's objects destroyed).</summary>
		public static event Action<string> SceneLoaded;

		private class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, repeat;
		}

		/// <summary>Destroys every object, stops all coroutines and clears time and input, and PlayerPrefs
		/// unless they are kept (the device's storage, when the game is started again).</summary>
		public static void Reset(string sceneName = "", bool keepPlayerPrefs = false)
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			invocations = new List<Invocation>();
			destroyQueue = new List<KeyValuePair<Object, float>>();
			pendingScene = null;
			pendingOperation = null;
			SceneLoaded = null;
			Time.Reset();
			Input.Reset();
			if (!keepPlayerPrefs) PlayerPrefs.DeleteAll();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.quitRequested = false;
			Application.openedUrls.Clear();
			SceneManager.activeScene = new Scene(sceneName);
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Frame();
		}

		public static void RunSeconds(float seconds)
		{
			float end = Time.unscaledTime + seconds - FrameTime / 2;
			while (Time.unscaledTime < end) Frame();
		}

		/// <summary>The key reads as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

		public static void PauseApplication(bool paused) { Broadcast("OnApplicationPause", paused); }

		public static void Click(GameObject target)
		{
			var data = Pointer(target, Input.mousePosition);
			foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		}

		public static void PointerDown(GameObject target, Vector2 position)
		{
			var data = Pointer(target, position);
			foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
		}

		public static void PointerUp(GameObject target, Vector2 position)
		{
			var data = Pointer(target, position);
			foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
		}

		/// <summary>Drags from one screen position to another in the given number of steps.</summary>
		public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5)
		{
			var data = Pointer(target, from);
			data.pressPosition = from;
			foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
			for (int i = 1; i <= steps; i++)
			{
				Vector2 next = Vector2.Lerp(from, to, (float)i / steps);
				data.delta = next - data.position;
				data.position = next;
				Input.mousePosition = next;
				foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(data);
			}
			foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
		}

		private static PointerEventData Pointer(GameObject target, Vector2 position)
		{
			Input.mousePosition = position;
			return new PointerEventData(EventSystem.current) { position = position, pressPosition = position, pointerPress = target, pointerDrag = target };
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed).ToList();
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		private static void Frame()
		{
			Time.Advance(FrameTime);
			foreach (MonoBehaviour b in Live()) if (!b.started && b.awoken) { b.started = true; Call(b, "Start"); }
			// Unity may run FixedUpdate zero or several times per frame by its fixed timestep, but
			// here it runs exactly once each frame.
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "Update");
			RunInvocations();
			RunCoroutines();
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "LateUpdate");
			RunDestroyQueue();
			Input.keysDown.Clear();
			if (pendingScene != null) LoadPendingScene();
		}

		private static List<MonoBehaviour> Live()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => !b.destroyed && b.enabled).ToList();
		}

		private static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour b in Live()) Call(b, method, args);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + "." + name + "/" + parameterCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
			}
			methodCache[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), method, args.Length);
			if (m == null || b.destroyed) return;
			object result;
			try
			{
				result = m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				// Unity logs an exception thrown by a script message and goes on. Here the
				// exception leaves the frame with its original stack, so the remaining scripts and
				// steps are skipped.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			// Any message that returns IEnumerator is started as a coroutine here, even Awake or
			// Update, which Unity does not run as coroutines.
			if (result is IEnumerator routine) StartCoroutine(b, routine);
		}

		// Lifecycle -------------------------------------------------------------------------

		internal static void OnComponentAdded(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(b);
		}

		private static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void OnActivationChanged(List<GameObject> subtree, bool[] before)
		{
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				if (g.isAsset || g.destroyed || before[i] == g.activeInHierarchy) continue;
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (g.activeInHierarchy) Wake(b);
					else if (b.awoken && b.enabled) Call(b, "OnDisable");
				}
				if (!g.activeInHierarchy) coroutines.RemoveAll(c => c.owner.gameObject == g);
			}
		}

		internal static void OnEnabledChanged(Behaviour behaviour)
		{
			var b = behaviour as MonoBehaviour;
			if (b == null || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
			if (b.enabled) Wake(b);
			else if (b.awoken) Call(b, "OnDisable");
		}

		// Destroy ----------------------------------------------------------------------------

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void RunDestroyQueue()
		{
			var due = destroyQueue.Where(p => p.Value <= Time.time + 1e-5f).ToList();
			destroyQueue.RemoveAll(due.Contains);
			foreach (var p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go == null)
			{
				var c = obj as Component;
				// Destroying a Transform here falls to the GameObject branch and destroys the
				// whole object, whereas Unity refuses and logs an error.
				if (c != null && !(c is Transform)) DestroyComponent(c);
				else if (c == null) obj.destroyed = true;
				else go = c.gameObject;
				if (go == null) return;
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			List<GameObject> subtree = go.Subtree();
			// The scripts hear OnDisable and OnDestroy while the other components of their objects still exist.
			foreach (GameObject g in subtree) foreach (Component c in g.components.ToList()) Notify(c);
			foreach (GameObject g in subtree)
			{
				foreach (Component c in g.components.ToList()) DestroyComponent(c, false);
				g.destroyed = true;
			}
		}

		private static void Notify(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null && b.awoken && !c.destroyed)
			{
				if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
				Call(b, "OnDestroy");
			}
		}

		private static void DestroyComponent(Component c, bool notify = true)
		{
			if (notify) Notify(c);
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
			coroutines.RemoveAll(co => co.owner == c);
			invocations.RemoveAll(i => i.owner == c);
		}

		// Scenes -----------------------------------------------------------------------------

		internal static AsyncOperation RequestScene(string name)
		{
			pendingScene = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		private static void LoadPendingScene()
		{
			string name = pendingScene;
			AsyncOperation operation = pendingOperation;
			pendingScene = null;
			foreach (GameObject g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(g);
			objects.RemoveAll(g => g.destroyed);
			destroyQueue.RemoveAll(p => p.Key == null);
			SceneManager.activeScene = new Scene(name);
			operation.isDone = true;
			if (SceneLoaded != null) SceneLoaded(name);
		}

		// Coroutines and Invoke ----------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, root = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == owner && match(c)).ToList())
			{
				co.finished = true;
				coroutines.Remove(co);
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.finished || co.owner.destroyed || !coroutines.Contains(co)) continue;
				if (!Ready(co)) continue;
				Step(co);
			}
		}

		private static bool Ready(Coroutine co)
		{
			object w = co.waitingOn;
			if (w is WaitForSeconds) return Time.time + 1e-5f >= co.resumeTime;
			if (w is Coroutine c) return c.finished;
			if (w is AsyncOperation op) return op.isDone;
			if (w is CustomYieldInstruction y) return !y.keepWaiting;
			// Anything else yielded, null included, resumes in the next frame's coroutine pass.
			// Unity resumes WaitForEndOfFrame and WaitForFixedUpdate at other points of the frame.
			return true;
		}

		private static void Step(Coroutine co)
		{
			co.waitingOn = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				if (!top.MoveNext())
				{
					co.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				{
					co.stack.Push(nested);
					continue;
				}
				co.waitingOn = current;
				if (current is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
				if (current is CustomYieldInstruction y && !y.keepWaiting) co.waitingOn = null;
				return;
			}
			co.finished = true;
			coroutines.Remove(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && i.method == method);
		}

		private static void RunInvocations()
		{
			foreach (Invocation i in invocations.OrderBy(i => i.time).ToList())
			{
				if (!invocations.Contains(i) || i.time > Time.time + 1e-5f) continue;
				if (i.repeat > 0) i.time += i.repeat;
				else invocations.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.method);
			}
		}
	}
}
