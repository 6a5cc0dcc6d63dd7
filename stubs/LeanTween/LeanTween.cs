// Stand-in for the LeanTween tweening library (dentedpixel): LeanTween, LTDescr and LeanTweenType,
// only the members src/ calls, written from those callers. Tweens advance over the engine
// stand-in's frames: one hidden runner object (kept on scene loads, re-created after
// Host.Reset) updates every live tween each frame by Time.deltaTime (or unscaledDeltaTime),
// after its delay, through its easing curve; at the end it sets the final value and calls the
// completion callback once. A tween whose GameObject was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInOutCubic, easeInOutCirc, easeOutBack }

public class LTDescr
{
	internal GameObject target;
	internal float time, delay, passed;
	internal bool started, ignoreTimeScale;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;
	internal Action<object> onCompleteParam;
	internal object onCompleteArg;
	internal Action begin;              // reads the start value when the tween starts (after its delay)
	internal Action<float> apply;       // sets the value for an eased fraction (0 = start, 1 = end)

	internal LTDescr(GameObject target, float time) { this.target = target; this.time = time; }

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
	{
		this.onCompleteParam = onComplete;
		onCompleteArg = onCompleteParam;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { ignoreTimeScale = useUnScaledTime; return this; }

	// Advances by dt; returns true when the tween has finished.
	internal bool Advance(float dt)
	{
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return false;
			started = true;
			dt = -delay;
			if (begin != null) begin();
		}
		passed += dt;
		bool done = time <= 0f || passed >= time - 1e-5f;
		apply(done ? 1f : Ease(ease, passed / time));
		return done;
	}

	internal void Complete()
	{
		if (onComplete != null) onComplete();
		if (onCompleteParam != null) onCompleteParam(onCompleteArg);
	}

	private static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2f - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(2f - 2f * t, 2) / 2f;
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(2f - 2f * t, 3) / 2f;
			case LeanTweenType.easeInOutCirc:
				return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - Pow(2f - 2f * t, 2)) + 1f) / 2f;
			case LeanTweenType.easeOutBack:
				const float c1 = 1.70158f, c3 = c1 + 1f;
				return 1f + c3 * Pow(t - 1f, 3) + c1 * Pow(t - 1f, 2);
			default: return t;
		}
	}

	private static float Pow(float x, int n) { return (float)Math.Pow(x, n); }

	private static float Sqrt(float x) { return (float)Math.Sqrt(Math.Max(0f, x)); }
}

public static class LeanTween
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static Runner runner;

	private class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr tween in tweens.ToArray())
			{
				if (!tweens.Contains(tween)) continue;
				if (tween.target == null) { tweens.Remove(tween); continue; }
				if (!tween.Advance(tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)) continue;
				tweens.Remove(tween);
				tween.Complete();
			}
		}
	}

	private static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
	{
		if (runner == null)
		{
			tweens.Clear();   // the tweens of a world that Host.Reset destroyed
			var go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		var tween = new LTDescr(target, time) { begin = begin, apply = apply };
		tweens.Add(tween);
		return tween;
	}

	private static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject == null ? null : gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(gameObject, time, () => from = t.position, e => t.position = Lerp(from, to, e));
	}

	// Moves along the points in turn, at an even speed over the whole path.
	public static LTDescr move(GameObject gameObject, Vector3[] path, float time)
	{
		Transform t = gameObject == null ? null : gameObject.transform;
		var lengths = new float[path.Length];
		for (int i = 1; i < path.Length; i++) lengths[i] = lengths[i - 1] + (float)Math.Sqrt((path[i] - path[i - 1]).sqrMagnitude);
		float total = lengths[path.Length - 1];
		return Add(gameObject, time, null, e =>
		{
			if (path.Length < 2 || total <= 0f) { t.position = path[path.Length - 1]; return; }
			float d = e * total;
			int i = 1;
			while (i < path.Length - 1 && d > lengths[i]) i++;
			float span = lengths[i] - lengths[i - 1];
			t.position = Lerp(path[i - 1], path[i], span <= 0f ? 1f : (d - lengths[i - 1]) / span);
		});
	}

	// A RectTransform moves by its anchored position, as its callers pass.
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		Vector3 from = Vector3.zero;
		return Add(rectTrans == null ? null : rectTrans.gameObject, time,
			() => from = rectTrans.anchoredPosition3D, e => rectTrans.anchoredPosition3D = Lerp(from, to, e));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject == null ? null : gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(gameObject, time, () => from = t.localScale, e => t.localScale = Lerp(from, to, e));
	}

	// Fades the alpha of the object's Graphic (Image, Text); without one the tween only times.
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		GameObject go = rectTrans == null ? null : rectTrans.gameObject;
		Graphic graphic = null;
		float from = 0f;
		return Add(go, time, () =>
		{
			graphic = go.GetComponent<Graphic>();
			if (graphic != null) from = graphic.color.a;
		}, e =>
		{
			if (graphic == null) return;
			Color c = graphic.color;
			c.a = from + (to - from) * e;
			graphic.color = c;
		});
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, null, e => callOnUpdate(from + (to - from) * e));
	}

	// Turns the local rotation about the axis by the eased part of `add` degrees.
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Transform t = gameObject == null ? null : gameObject.transform;
		Quaternion from = Quaternion.identity;
		return Add(gameObject, time, () => from = t.localRotation, e => t.localRotation = from * Quaternion.AngleAxis(add * e, axis));
	}
}
