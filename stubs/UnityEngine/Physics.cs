// Stand-in for the engine (UnityEngine): plain 2D physics. Bodies move by their velocity; there is
// no gravity and no contact solving (the host delivers contacts with SendMessage). Not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;

		public void AddForce (Vector2 force)
		{
			velocity = velocity + force * (Time.deltaTime / mass);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2 (1, 1);
	}

	public class Collision2D
	{
		public Collider2D collider;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int (LayerMask mask) => mask.value;
		public static implicit operator LayerMask (int value) => new LayerMask { value = value };
	}

	public static class Physics2D
	{
		/// <summary>
		/// The nearest box, on a layer in the mask, that the ray meets within distance; none gives
		/// a null collider.
		/// </summary>
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = ((Vector3)direction).normalized;
			var hit = new RaycastHit2D ();
			foreach (var g in Host.scene.Where (g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0))
				foreach (var box in g.components.OfType<BoxCollider2D> ()) {
					Vector2 centre = g.transform.position;
					float near = 0, far = distance;
					if (Slab (origin.x, d.x, centre.x, box.size.x / 2, ref near, ref far)
					    && Slab (origin.y, d.y, centre.y, box.size.y / 2, ref near, ref far)) {
						hit.collider = box;
						distance = near;
					}
				}
			return hit;
		}

		static bool Slab (float origin, float direction, float centre, float half, ref float near, ref float far)
		{
			if (direction == 0)
				return Math.Abs (origin - centre) <= half;
			float t1 = (centre - half - origin) / direction, t2 = (centre + half - origin) / direction;
			near = Math.Max (near, Math.Min (t1, t2));
			far = Math.Min (far, Math.Max (t1, t2));
			return near <= far;
		}
	}
}
