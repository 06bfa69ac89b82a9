// Stand-in for the engine (UnityEngine): the host's side, which the engine's player loop and scene
// loading would be. Not part of the engine's API; the start and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public double until;
		}

		static readonly List<Routine> routines = new List<Routine> ();

		/// <summary>The objects in the scene; a prefab is kept out of it.</summary>
		public static readonly List<GameObject> scene = new List<GameObject> ();
		/// <summary>Builds the scene of the given name; SceneManager.LoadScene calls it.</summary>
		public static Action<string> build;
		public static string sceneName;
		public static bool quit;

		public static GameObject Prefab (GameObject gameObject)
		{
			scene.Remove (gameObject);
			return gameObject;
		}

		/// <summary>
		/// One frame: time advances, then Start where due, FixedUpdate, the physics step, Update
		/// and the coroutines.
		/// </summary>
		public static void Frame (float deltaTime = 0.02f)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			var live = scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
			foreach (var b in live.Where (b => !b.started)) {
				b.started = true;
				b.Send ("Start");
			}
			Each (live, "FixedUpdate");
			foreach (var body in scene.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Rigidbody2D> ()).Where (b => b != null))
				body.transform.position = body.transform.position + (Vector3)(body.velocity * deltaTime);
			Each (live, "Update");
			foreach (var r in routines.ToList ())
				if (!scene.Contains (r.owner.gameObject))
					routines.Remove (r);
				else if (r.frame < Time.frameCount && Time.now >= r.until - 1e-4) {
					routines.Remove (r);
					Resume (r);
				}
		}

		static void Each (List<MonoBehaviour> live, string methodName)
		{
			foreach (var b in live)
				if (scene.Contains (b.gameObject))
					b.Send (methodName);
		}

		internal static void Resume (Routine r)
		{
			if (!r.body.MoveNext ())
				return;
			r.frame = Time.frameCount;
			r.until = r.body.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
			routines.Add (r);
		}

		public static void Print (string what)
		{
			Console.WriteLine ($"{Time.time,6:0.00}  {what}");
		}
	}
}
