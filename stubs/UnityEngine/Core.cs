// Stand-in for the engine (UnityEngine): objects, components and the scene. Plain own code with
// only the members that src/, the start and the tests call; it is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Clones a GameObject's components with their field values into the scene, calling Awake on each.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var clone = new GameObject (source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (var c in source.components.Where (c => !(c is Transform)))
				clone.Attach ((Component)c.MemberwiseClone ());
			return clone;
		}

		public static void Destroy (Object obj)
		{
			Host.scene.Remove ((GameObject)obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept;
		bool active = true;

		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Host.scene.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			active = value;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)Attach ((Component)Activator.CreateInstance (typeof (T), true));
		}

		internal Component Attach (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			component.Send ("Awake");
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T GetComponentInParent<T> ()
		{
			var found = GetComponent<T> ();
			return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T> ();
		}

		/// <summary>
		/// Calls the named method, public or not, on every component that has it.
		/// </summary>
		public void SendMessage (string methodName, object value)
		{
			foreach (var c in components.ToList ())
				c.Send (methodName, value);
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FindGameObjectsWithTag (tag).FirstOrDefault ();
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Host.scene.Where (g => g.tag == tag && g.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public bool CompareTag (string tag)
		{
			return gameObject.tag == tag;
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInParent<T> ()
		{
			return gameObject.GetComponentInParent<T> ();
		}

		internal void Send (string methodName, params object[] args)
		{
			var method = GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : args, null);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>
		/// Runs the routine to its first yield at once; the host resumes it after Update.
		/// </summary>
		public void StartCoroutine (IEnumerator routine)
		{
			Host.Resume (new Host.Routine { owner = this, body = routine });
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		Vector3 localPosition;

		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position; from then on the child moves with it.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				var world = position;
				parentTransform = value;
				position = world;
			}
		}

		public void Rotate (Vector3 eulers)
		{
			rotation.eulerAngles = rotation.eulerAngles + eulers;
		}
	}
}
