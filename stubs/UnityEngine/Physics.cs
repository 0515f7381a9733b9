// Stand-in for the Unity engine (not the engine): plain physics. Bodies fall, bounce on the ground
// (y = 0), slow down and come to rest; overlapping colliders raise OnTriggerEnter and
// OnCollisionEnter. There is no collision response beyond that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7;
		[NonSerialized] internal Vector3 force;

		public void AddForce(Vector3 f) { force += f; }
		/// <summary>
		/// WakeUp does nothing in this stub; in Unity it wakes a sleeping body, and bodies here
		/// never sleep, since each step moves every non-kinematic body.
		/// </summary>
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>The box the stand-in tests for overlaps: its centre from the object's origin, and its size.</summary>
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// These bounds use size as given, with no scaling by the transform and no turning of the
		/// box; Unity's bounds are the world box around the collider's real shape.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position + transform.rotation * center, size);

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	/// <summary>
	/// Collision here carries only the other collider, with none of Unity's contact points or
	/// relative velocity.
	/// </summary>
	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		/// <summary>Share of the speed kept by a bounce on the ground.</summary>
		public static float bounciness = 0.5f;
		/// <summary>How fast speed and spin fall away on the ground, per second.</summary>
		public static float groundFriction = 4f;
		public static float restSpeed = 0.3f;

		internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Component c in Engine.live)
			{
				if (c is Rigidbody rb && rb.gameObject.activeInHierarchy) bodies.Add(rb);
				else if (c is Collider col && col.enabled && col.gameObject.activeInHierarchy) colliders.Add(col);
			}
			foreach (Rigidbody body in bodies)
				if (!body.isKinematic) Move(body, dt);
			Contacts(colliders);
		}

		static void Move(Rigidbody body, float dt)
		{
			Vector3 v = body.velocity + body.force / body.mass * dt;
			body.force = Vector3.zero;
			if (body.useGravity) v += gravity * dt;
			v *= Math.Max(0, 1 - body.drag * dt);
			Vector3 w = body.angularVelocity * Math.Max(0, 1 - body.angularDrag * dt);
			if (w.magnitude > body.maxAngularVelocity) w = w.normalized * body.maxAngularVelocity;
			RigidbodyConstraints c = body.constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;

			Transform t = body.transform;
			Vector3 position = t.position + v * dt;
			if (w != Vector3.zero) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
			float below = Bottom(body) - t.position.y + position.y;
			if (below <= 0)
			{
				position.y -= below;
				if (v.y < 0) v.y = -v.y * bounciness;
				if (v.y < restSpeed * 5) v.y = 0;
				if (v.y == 0)
				{
					float keep = Math.Max(0, 1 - groundFriction * dt);
					v = new Vector3(v.x * keep, 0, v.z * keep);
					w *= keep;
					if (v.magnitude < restSpeed && w.magnitude < restSpeed)
					{
						v = Vector3.zero;
						w = Vector3.zero;
					}
				}
			}
			t.position = position;
			body.velocity = v;
			body.angularVelocity = w;
		}

		/// <summary>The lowest point of the body's solid colliders, or its origin when it has none.</summary>
		static float Bottom(Rigidbody body)
		{
			float bottom = float.MaxValue;
			foreach (Collider c in body.gameObject.ComponentsInChildren<Collider>(false))
				if (c.enabled && !c.isTrigger) bottom = Math.Min(bottom, c.bounds.min.y);
			return bottom == float.MaxValue ? body.transform.position.y : bottom;
		}

		static void Contacts(List<Collider> colliders)
		{
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();
			Rigidbody[] attached = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if ((attached[i] == null && attached[j] == null) || (attached[i] != null && attached[i] == attached[j])) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					(Collider, Collider) pair = (colliders[i], colliders[j]);
					now.Add(pair);
					if (!contacts.Contains(pair)) entered.Add(pair);
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
			// Only enter messages are raised here; Unity also raises stay and exit messages.
			foreach ((Collider a, Collider b) in entered)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, cb => cb.onTriggerEnter?.Invoke(b));
					Send(b, cb => cb.onTriggerEnter?.Invoke(a));
				}
				else if (Moving(a) || Moving(b))
				{
					Send(a, cb => cb.onCollisionEnter?.Invoke(new Collision { collider = b }));
					Send(b, cb => cb.onCollisionEnter?.Invoke(new Collision { collider = a }));
				}
			}
		}

		static bool Moving(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null && !body.isKinematic;
		}

		/// <summary>As in the engine, the messages reach the collider's object and its body's object, enabled or not.</summary>
		static void Send(Collider c, Action<Engine.Callbacks> message)
		{
			if (c.destroyed) return;
			List<GameObject> targets = new List<GameObject> { c.gameObject };
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
			foreach (GameObject go in targets)
				foreach (Component comp in go.components.ToArray())
					if (comp is MonoBehaviour mb && mb.awoken && !mb.destroyed)
						Engine.Call(() => message(mb.callbacks));
		}
	}
}
