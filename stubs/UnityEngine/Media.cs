// Stand-in for the engine (UnityEngine): sound, resources, rendering holders, input, time and the
// application, with only the members that src/, the start and the tests call. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Prints the clip's name where the engine would play it.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play ()
		{
			PlayOneShot (clip);
		}

		public void PlayOneShot (AudioClip sound)
		{
			Host.Print ("sound " + sound.name);
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Loads Resources/path.wav from the program's folder, its length from the header; null
		/// when missing.
		/// </summary>
		public static Object Load (string path)
		{
			var file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".wav");
			if (!File.Exists (file))
				return null;
			var data = File.ReadAllBytes (file);
			int bytesPerSecond = 0;
			for (int i = 12; i + 8 <= data.Length; i += 8 + BitConverter.ToInt32 (data, i + 4)) {
				var id = Encoding.ASCII.GetString (data, i, 4);
				if (id == "fmt ")
					bytesPerSecond = BitConverter.ToInt32 (data, i + 16);
				if (id == "data")
					return new AudioClip { name = Path.GetFileName (path), length = (float)BitConverter.ToInt32 (data, i + 4) / bytesPerSecond };
			}
			return null;
		}
	}

	public class Animator : Component
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public void SetBool (string name, bool value) => values[name] = value;
		public void SetFloat (string name, float value) => values[name] = value;
		public bool GetBool (string name) => (bool)values[name];
		public float GetFloat (string name) => (float)values[name];
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Material material;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Host.Print ("log " + message);
		}

		public static void DrawRay (Vector3 start, Vector3 direction, Color color)
		{
		}
	}

	public enum KeyCode
	{
		Space, G, P, Q
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> pressedIn = new Dictionary<KeyCode, int> ();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static bool GetKeyDown (KeyCode key) => pressedIn.TryGetValue (key, out var frame) && frame == Time.frameCount;
		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out var value) ? value : 0;

		/// <summary>Host side: the key goes down in the next frame.</summary>
		public static void Press (KeyCode key) => pressedIn[key] = Time.frameCount + 1;
		/// <summary>Host side: the axis holds the value until set again.</summary>
		public static void SetAxis (string axisName, float value) => axes[axisName] = value;
	}

	public static class Time
	{
		internal static double now;

		public static float time => (float)now;
		public static float deltaTime;
		public static int frameCount;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Application
	{
		public static void Quit ()
		{
			Host.quit = true;
			Host.Print ("quit");
		}
	}
}
