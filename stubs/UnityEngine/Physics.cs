// Stand-in for the Unity engine's physics (Collider, BoxCollider, Rigidbody, Physics, RaycastHit),
// no more than the game's scripts need: ray casts against rotated boxes, rigidbody integration of
// gravity, drag and velocity, MovePosition/MoveRotation/AddTorque, and OnTriggerEnter once when a
// rigidbody's box starts to overlap another box where one of them is a trigger. A non-kinematic body's
// solid boxes are moved out of other objects' solid boxes after each step, along the axis of least
// penetration, and lose the part of their velocity into that face; no friction or bounce.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal Vector3 HalfExtents
		{
			get { return Vector3.Scale(transform.lossyScale, size) / 2f; }
		}
		internal Vector3[] Axes
		{
			get { Quaternion r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; }
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic, freezeRotation;
		public float drag, angularDrag = 0.05f, mass = 1f;
		public Vector3 centerOfMass;
		public RigidbodyConstraints constraints;
		internal Vector3? movePosition;
		internal Quaternion? moveRotation;
		internal Vector3 torque;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 p) { movePosition = p; }
		public void MoveRotation(Quaternion r) { moveRotation = r; }
		public void AddTorque(Vector3 t) { torque += t; }

		internal void Step(float dt)
		{
			// FreezeAll is the only constraint value checked. Partial values such as
			// FreezePosition or FreezeRotation have no effect here, unlike Unity, which locks the
			// named axes.
			if (constraints == RigidbodyConstraints.FreezeAll)
			{
				velocity = angularVelocity = Vector3.zero;
				movePosition = null; moveRotation = null; torque = Vector3.zero;
				return;
			}
			if (movePosition.HasValue)
			{
				if (isKinematic) velocity = (movePosition.Value - position) / dt;
				position = movePosition.Value;
				movePosition = null;
			}
			if (moveRotation.HasValue)
			{
				rotation = moveRotation.Value;
				moveRotation = null;
			}
			if (!isKinematic)
			{
				if (useGravity) velocity += Physics.gravity * dt;
				velocity *= Math.Max(0f, 1f - drag * dt);
				position += velocity * dt;
				if (!freezeRotation)
				{
					angularVelocity += torque / mass * dt;
					angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
					float w = angularVelocity.magnitude;
					if (w > 1e-6f)
						rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * rotation;
				}
			}
			torque = Vector3.zero;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Vector2 lightmapCoord;
		public Transform transform
		{
			get
			{
				if (collider == null) return null;
				Rigidbody rb = collider.attachedRigidbody;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public static class Physics
	{
		internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<long, KeyValuePair<BoxCollider, BoxCollider>> pairs = new Dictionary<long, KeyValuePair<BoxCollider, BoxCollider>>();

		internal static void Reset() { touching.Clear(); pairs.Clear(); }

		static IEnumerable<BoxCollider> Colliders()
		{
			foreach (GameObject g in Engine.Objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
					{
						var box = c as BoxCollider;
						if (box != null && box.enabled && !box.destroyed) yield return box;
					}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		/// <summary>The nearest box entered along the ray; a box that holds the origin is not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool found = false;
			foreach (BoxCollider box in Colliders())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float dist;
				Vector3 normal;
				if (!HitBox(box, origin, dir, out dist, out normal) || dist > maxDistance) continue;
				if (found && dist >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { point = origin + dir * dist, normal = normal, distance = dist, collider = box };
			}
			return found;
		}

		static bool HitBox(BoxCollider box, Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0; normal = Vector3.zero;
			Vector3 d = origin - box.WorldCenter, h = box.HalfExtents;
			Vector3[] axes = box.Axes;
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int enterAxis = -1;
			float enterSign = 1f;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(d, axes[i]), v = Vector3.Dot(dir, axes[i]), e = Math.Abs(h[i]);
				if (Math.Abs(v) < 1e-8f)
				{
					if (Math.Abs(o) > e) return false;
					continue;
				}
				float t1 = (-e - o) / v, t2 = (e - o) / v;
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tEnter) { tEnter = t1; enterAxis = i; enterSign = sign; }
				tExit = Math.Min(tExit, t2);
				if (tEnter > tExit) return false;
			}
			if (enterAxis < 0 || tEnter < 0) return false;
			dist = tEnter;
			normal = axes[enterAxis] * enterSign;
			return true;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 push;
			return Penetration(a, b, out push);
		}

		/// <summary>Whether the boxes overlap, and the least move of a along a separating axis that takes it out of b.</summary>
		static bool Penetration(BoxCollider a, BoxCollider b, out Vector3 push)
		{
			push = Vector3.zero;
			Vector3[] A = a.Axes, B = b.Axes;
			Vector3 ha = a.HalfExtents, hb = b.HalfExtents;
			Vector3 t = b.WorldCenter - a.WorldCenter;
			var axes = new List<Vector3>(A);
			axes.AddRange(B);
			foreach (Vector3 u in A)
				foreach (Vector3 v in B)
				{
					Vector3 c = Vector3.Cross(u, v);
					if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized);
				}
			float least = float.PositiveInfinity;
			foreach (Vector3 axis in axes)
			{
				float ra = 0, rb = 0;
				for (int i = 0; i < 3; i++)
				{
					ra += Math.Abs(ha[i] * Vector3.Dot(A[i], axis));
					rb += Math.Abs(hb[i] * Vector3.Dot(B[i], axis));
				}
				float d = Vector3.Dot(t, axis), depth = ra + rb - Math.Abs(d);
				if (depth < 0) return false;
				if (depth < least)
				{
					least = depth;
					push = axis * (d > 0 ? -depth : depth);
				}
			}
			return true;
		}

		/// <summary>
		/// Moves a non-kinematic body's solid boxes out of every other object's solid box, along the axis of
		/// least penetration, and takes away the part of its velocity into that face.
		/// </summary>
		static void Separate(Rigidbody body, List<BoxCollider> all)
		{
			foreach (BoxCollider a in all.Where(c => !c.isTrigger && c.attachedRigidbody == body))
				foreach (BoxCollider b in all)
				{
					Vector3 push;
					if (b.isTrigger || b.attachedRigidbody == body || !Penetration(a, b, out push) || push == Vector3.zero) continue;
					body.position += push;
					Vector3 n = push.normalized;
					float into = Vector3.Dot(body.velocity, n);
					if (into < 0) body.velocity -= n * into;
				}
		}

		internal static void Step(float dt)
		{
			foreach (GameObject g in Engine.Objects.ToList())
				if (g.activeInHierarchy)
				{
					Rigidbody rb = g.GetComponent<Rigidbody>();
					if (rb != null) rb.Step(dt);
				}
			List<BoxCollider> all = Colliders().ToList();
			foreach (Rigidbody body in all.Select(c => c.attachedRigidbody).Where(r => r != null && !r.isKinematic).Distinct().ToList())
				Separate(body, all);
			var now = new HashSet<long>();
			foreach (BoxCollider a in all)
			{
				Rigidbody ra = a.attachedRigidbody;
				if (ra == null) continue;
				foreach (BoxCollider b in all)
				{
					if (a == b || (!a.isTrigger && !b.isTrigger)) continue;
					Rigidbody rb = b.attachedRigidbody;
					if (rb == ra) continue;
					long key = Key(a, b);
					if (now.Contains(key) || !Overlap(a, b)) continue;
					now.Add(key);
					// Overlaps in this stub only lead to OnTriggerEnter. Unity also sends
					// OnTriggerStay and OnTriggerExit for triggers, and OnCollision messages when
					// solid colliders touch.
					if (!touching.Contains(key))
						pairs[key] = new KeyValuePair<BoxCollider, BoxCollider>(a, b);
				}
			}
			foreach (long key in now.Where(k => !touching.Contains(k)).ToList())
			{
				KeyValuePair<BoxCollider, BoxCollider> p = pairs[key];
				Engine.SendTrigger(p.Key.gameObject, p.Value);
				Engine.SendTrigger(p.Value.gameObject, p.Key);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static long Key(BoxCollider a, BoxCollider b)
		{
			long x = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a);
			long y = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}
	}
}
