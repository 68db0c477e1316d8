// Stand-in for Unity's physics (UnityEngine), plain: rigidbodies move by their velocity under gravity
// except on frozen axes; colliders are world boxes (rotation ignored) that report trigger and collision
// contacts once per fixed step; Raycast finds the nearest enabled, non-trigger collider on the mask.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { velocity += force / mass * 0.02f; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }

		internal void Move(float dt)
		{
			if (useGravity) velocity.y -= 9.81f * dt;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			transform.position += velocity * dt;
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public abstract Bounds bounds { get; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	public class Collision
	{
		public Collider collider;

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		internal static HashSet<long> contacts = new HashSet<long>();

		/// <summary>
		/// Overlaps here only send messages and bodies are never pushed apart. Unity resolves
		/// non-trigger contacts.
		/// </summary>
		internal static void Step(float dt)
		{
			var colliders = new List<Collider>();
			foreach (var go in Engine.Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
				{
					if (c is Rigidbody rb) rb.Move(dt);
					else if (c is Collider col && col.enabled) colliders.Add(col);
				}
			}
			var bodies = colliders.ConvertAll(c => c.attachedRigidbody);

			var touching = new HashSet<long>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				Rigidbody ra = bodies[i];
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					Rigidbody rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb) continue;
					if (a.destroyed || b.destroyed || !a.enabled || !b.enabled || !a.bounds.Intersects(b.bounds)) continue;
					long key = ((long)a.id << 32) | (uint)b.id;
					touching.Add(key);
					bool entered = contacts.Add(key);
					// Triggers get only OnTriggerEnter, and collisions get no OnCollisionExit.
					// Unity also sends OnTriggerStay, OnTriggerExit and OnCollisionExit.
					if (a.isTrigger || b.isTrigger)
					{
						if (!entered) continue;
						Send(a, "OnTriggerEnter", b);
						Send(b, "OnTriggerEnter", a);
					}
					else
					{
						string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
						Send(a, message, new Collision { collider = b });
						Send(b, message, new Collision { collider = a });
					}
				}
			}
			contacts.IntersectWith(touching);
		}

		static void Send(Collider c, string message, object other)
		{
			if (c.destroyed) return;
			GameObject go = c.gameObject;
			Engine.SendMessage(go, message, other, true);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != go) Engine.SendMessage(rb.gameObject, message, other, true);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			// A mask of -1 tests every layer. Unity's default mask leaves out the Ignore Raycast
			// layer.
			return Raycast(origin, direction, out hitInfo, maxDistance, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float nearest = maxDistance;
			foreach (var go in Engine.Live())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.components)
				{
					var col = c as Collider;
					// Triggers are skipped here. Unity's raycasts hit triggers by default.
					if (col == null || !col.enabled || col.isTrigger) continue;
					float t;
					if (Hit(col.bounds, origin, dir, out t) && t <= nearest)
					{
						nearest = t;
						hitInfo = new RaycastHit { collider = col, point = origin + dir * t, distance = t };
					}
				}
			}
			return hitInfo.collider != null;
		}

		static bool Hit(Bounds b, Vector3 origin, Vector3 dir, out float t)
		{
			// tMin starts at 0, so an origin inside a box gives a hit at distance 0, and spheres
			// are tested as their bounding cubes. Unity does not report colliders that the ray
			// starts inside.
			float tMin = 0f, tMax = float.MaxValue;
			t = 0f;
			Vector3 min = b.min, max = b.max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
				float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float tmp = t1;
					t1 = t2;
					t2 = tmp;
				}
				tMin = Mathf.Max(tMin, t1);
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			t = tMin;
			return true;
		}
	}
}
