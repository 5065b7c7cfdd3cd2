// Stand-in for Unity's physics: colliders with world bounds (axis-aligned boxes), triggers and collisions
// sent each fixed step to both sides of an overlap, Physics.Raycast against collider bounds, and rigidbodies
// whose velocity, gravity and impulses are integrated each fixed step. No contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Every constructed collider and rigidbody joins a static list that Simulate walks each step:
	/// it moves live, non-kinematic bodies by gravity and velocity, then tests each pair of live
	/// colliders' world boxes and compares the overlapping pairs with the last step's set to send
	/// Enter, Stay or Exit to both sides. Raycast runs a slab test against the same boxes and keeps
	/// the nearest hit.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public class Collider : Behaviour
	{
		public bool isTrigger;
		public Vector3 center;
		public Collider() { Physics.colliders.Add(this); }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		protected virtual Vector3 LocalSize { get { return Vector3.zero; } }
		public Bounds bounds
		{
			get
			{
				Vector3 e = LocalSize * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		protected override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		protected override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		protected override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2;
				s[direction] = Math.Max(height, radius * 2);
				return s;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true, isKinematic, freezeRotation;
		/// <summary>
		/// drag, angularDrag and freezeRotation are stored but never read here, unlike Unity, which
		/// applies drag to the body's motion.
		/// </summary>
		public float mass = 1, drag, angularDrag = 0.05f;
		public Rigidbody() { Physics.bodies.Add(this); }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Clear() { colliders.Clear(); bodies.Clear(); contacts.Clear(); }
		internal static void Forget(Collider c) { colliders.Remove(c); contacts.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }

		static bool Live(Component c) { return c && c.gameObject.activeInHierarchy && (!(c is Collider col) || col.enabled); }

		internal static void Simulate(float dt)
		{
			bodies.RemoveAll(b => !b);
			foreach (Rigidbody b in bodies.Where(Live).ToList())
			{
				if (b.isKinematic) continue;
				if (b.useGravity) b.velocity += gravity * dt;
				b.transform.position += b.velocity * dt;
			}
			List<Collider> live = colliders.Where(Live).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
					if (!a.isTrigger && !b.isTrigger && ra == null && rb == null) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			foreach (var pair in now)
				Notify(pair, contacts.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
				if (Live(pair.Item1) && Live(pair.Item2)) Notify(pair, "Exit");
			contacts = now;
		}

		static void Notify((Collider a, Collider b) pair, string phase)
		{
			bool trigger = pair.a.isTrigger || pair.b.isTrigger;
			// Non-trigger pairs send only OnCollisionEnter here, while Unity also sends
			// OnCollisionStay and OnCollisionExit.
			if (!trigger && phase != "Enter") return;
			Send(pair.a, pair.b, trigger, phase);
			Send(pair.b, pair.a, trigger, phase);
		}

		static void Send(Collider self, Collider other, bool trigger, string phase)
		{
			object arg = trigger ? (object)other : new Collision { collider = other };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (GameObject g in targets)
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList())
					if (m.enabled && !m.destroyed) m.SendMessageToSelf(message, arg);
		}

		// Triggers are left out unless asked for (the project's queriesHitTriggers is off).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			hit = default(RaycastHit);
			hit.distance = float.PositiveInfinity;
			direction = direction.normalized;
			// Every live collider is tested whatever its layer: layerMask is ignored here, unlike
			// Unity, which skips colliders whose layer is not in the mask.
			foreach (Collider c in colliders.Where(Live))
			{
				if (c.isTrigger && query != QueryTriggerInteraction.Collide) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				float near = 0, far = maxDistance;
				int axis = -1;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(direction[k]) < 1e-8f) { miss = origin[k] < b.min[k] || origin[k] > b.max[k]; continue; }
					float t1 = (b.min[k] - origin[k]) / direction[k], t2 = (b.max[k] - origin[k]) / direction[k];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > near) { near = t1; axis = k; }
					far = Math.Min(far, t2);
					miss = near > far;
				}
				if (miss || near >= hit.distance) continue;
				hit.distance = near;
				hit.point = origin + direction * near;
				hit.collider = c;
				Vector3 n = Vector3.zero;
				if (axis >= 0) n[axis] = -Math.Sign(direction[axis]);
				hit.normal = n;
			}
			return hit.collider != null;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
		{
			return Raycast(origin, direction, out hit, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
		}
	}
}
