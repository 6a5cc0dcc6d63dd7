// Stand-in for UnityEngine's media: Texture2D, Sprite, AudioClip, AudioSource, Animator and WWW.
// The assets are blank: they keep a name and a size. Nothing is drawn, played or downloaded:
// AudioSource and Animator only keep the state the game gives them, and WWW fails at once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 100;
		public int height = 100;
	}

	public class Texture2D : Texture { }

	// A blank sprite is 100 by 100 pixels, so that code which scales an image to its sprite
	// gets finite numbers.
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect = new Rect(0f, 0f, 100f, 100f);

		// The pivot and the pixels per unit only matter for drawing, so they are not kept.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { name = texture != null ? texture.name : "", texture = texture, rect = rect };
		}
	}

	public class AudioClip : Object
	{
		// In seconds; 0 for a blank clip.
		public float length;
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	// Plays nothing: Play starts the clip's time, and it is playing until Stop, or until the clip's
	// length has passed unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
		public float dopplerLevel = 1f;
		public float maxDistance = 500f;

		[NonSerialized] private bool playing;
		[NonSerialized] private float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.unscaledTime - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop() { playing = false; }
	}

	// Runs no animation: it keeps the parameters it is given.
	public class Animator : Behaviour
	{
		[NonSerialized] private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }

		public void SetInteger(string name, int value) { parameters[name] = value; }
	}

	// There is no network here: every request is done at once with the error "no network".
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url) { }

		public string error { get { return "no network"; } }

		public Texture2D texture { get { return null; } }

		public override bool keepWaiting { get { return false; } }
	}
}
