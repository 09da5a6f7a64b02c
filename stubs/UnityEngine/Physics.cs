// Stand-in for the Unity engine's 2D physics, kept small: Rigidbody2D integration with gravity,
// forces and torque; box colliders (axis-aligned) with bounds and OverlapPoint; each step the
// overlap tests under the layer-ignore matrix send the trigger and collision Enter/Exit messages,
// and dynamic bodies are pushed out of solid colliders; Raycast against a layer mask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		internal Vector2 m_vForce;
		internal float m_fTorque;
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else m_vForce += force;
		}
		public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }
		public void AddTorque(float torque, ForceMode2D mode)
		{
			if (mode == ForceMode2D.Impulse) angularVelocity += torque / mass * Mathf.Rad2Deg;
			else m_fTorque += torque;
		}
	}

	public class Collider2D : Behaviour
	{
		static int s_nCount;
		internal readonly int m_nId = ++s_nCount;
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }
		protected virtual Vector2 LocalSize { get { return Vector2.zero; } }
		/// <summary>
		/// Rotation is left out here: the offset point turns with the transform, but the box keeps
		/// its scaled size and stays axis-aligned, whereas in Unity a box collider turns with its
		/// object and its bounds grow to enclose it.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector2 size = LocalSize;
				Vector3 c = transform.TransformPoint(offset);
				return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
		public bool OverlapPoint(Vector2 point) { return bounds.Contains(point); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		protected override Vector2 LocalSize { get { return size; } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D
	{
		/// <summary>The other side.</summary>
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<int> s_setIgnore = new HashSet<int>();
		internal class Pair { public Collider2D a, b; }
		internal static Dictionary<long, Pair> s_dicContact = new Dictionary<long, Pair>();
		const float fSkin = 0.02f;

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool bIgnore)
		{
			int key = Math.Min(layer1, layer2) * 64 + Math.Max(layer1, layer2);
			if (bIgnore) s_setIgnore.Add(key); else s_setIgnore.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return s_setIgnore.Contains(Math.Min(layer1, layer2) * 64 + Math.Max(layer1, layer2));
		}

		static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Engine.Objects)
				if (go.activeInHierarchy)
					foreach (Collider2D c in go.GetComponents<Collider2D>()) if (c.enabled) list.Add(c);
			return list;
		}

		/// <summary>One physics step: moves the bodies, then tests the overlaps and sends the messages.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy) continue;
				Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
				if (rb == null) continue;
				if (!rb.isKinematic)
				{
					rb.velocity += (gravity * rb.gravityScale + rb.m_vForce / rb.mass) * dt;
					rb.angularVelocity += rb.m_fTorque / rb.mass * Mathf.Rad2Deg * dt;
				}
				rb.m_vForce = Vector2.zero; rb.m_fTorque = 0f;
				go.transform.position += (Vector3)(rb.velocity * dt);
				if (!rb.fixedAngle && rb.angularVelocity != 0f) go.transform.Rotate(0, 0, rb.angularVelocity * dt);
			}

			List<Collider2D> list = Colliders();
			Dictionary<long, Pair> now = new Dictionary<long, Pair>();
			List<Action> listMsg = new List<Action>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++)
				{
					Collider2D a = list[i], b = list[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null) continue;
					if (ra != null && ra == rb) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					bool bTrigger = a.isTrigger || b.isTrigger;
					bool bDynA = ra != null && !ra.isKinematic, bDynB = rb != null && !rb.isKinematic;
					if (!bTrigger && !bDynA && !bDynB) continue;
					long key = ((long)a.m_nId << 32) | (uint)b.m_nId;
					bool bWas = s_dicContact.ContainsKey(key);
					Bounds ba = a.bounds, bb = b.bounds;
					float fMargin = bWas ? fSkin : 0f;
					float dx = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
					float dy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
					if (dx < -fMargin || dy < -fMargin) continue;
					if (!bWas && (dx <= 0 || dy <= 0)) continue;
					now[key] = new Pair { a = a, b = b };
					if (!bTrigger && dx > 0 && dy > 0) PushOut(a, b, ra, rb, bDynA, bDynB, dx, dy);
					if (bWas) continue;
					if (bTrigger)
						listMsg.Add(() => { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); });
					else
					{
						Vector2 vPoint = new Vector2((Math.Max(ba.min.x, bb.min.x) + Math.Min(ba.max.x, bb.max.x)) / 2, (Math.Max(ba.min.y, bb.min.y) + Math.Min(ba.max.y, bb.max.y)) / 2);
						Vector2 vNormal = dx < dy ? new Vector2(ba.center.x < bb.center.x ? -1 : 1, 0) : new Vector2(0, ba.center.y < bb.center.y ? -1 : 1);
						listMsg.Add(() => { Send(a, "OnCollisionEnter2D", Hit(b, vPoint, vNormal)); Send(b, "OnCollisionEnter2D", Hit(a, vPoint, -vNormal)); });
					}
				}
			foreach (KeyValuePair<long, Pair> kv in s_dicContact)
			{
				if (now.ContainsKey(kv.Key)) continue;
				Pair p = kv.Value;
				if (!p.a || !p.b) continue;
				if (p.a.isTrigger || p.b.isTrigger)
					listMsg.Add(() => { Send(p.a, "OnTriggerExit2D", p.b); Send(p.b, "OnTriggerExit2D", p.a); });
				else
					listMsg.Add(() => { Send(p.a, "OnCollisionExit2D", Hit(p.b, Vector2.zero, Vector2.zero)); Send(p.b, "OnCollisionExit2D", Hit(p.a, Vector2.zero, Vector2.zero)); });
			}
			s_dicContact = now;
			foreach (Action msg in listMsg) msg();
		}

		/// <summary>
		/// Unlike Unity's solver, which weighs mass, friction and bounce, this stub moves
		/// overlapping solid bodies fully apart in one step along the shallower axis, half each
		/// when both are dynamic, and zeroes the velocity component that points into the other
		/// collider.
		/// </summary>
		static void PushOut(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb, bool bDynA, bool bDynB, float dx, float dy)
		{
			Bounds ba = a.bounds, bb = b.bounds;
			float fShare = bDynA && bDynB ? 0.5f : 1f;
			Vector2 vAway = dx < dy ? new Vector2((ba.center.x < bb.center.x ? -dx : dx), 0) : new Vector2(0, (ba.center.y < bb.center.y ? -dy : dy));
			if (bDynA) Move(ra, vAway * fShare);
			if (bDynB) Move(rb, -vAway * fShare);
		}
		static void Move(Rigidbody2D rb, Vector2 v)
		{
			rb.transform.position += (Vector3)v;
			if (v.x != 0 && rb.velocity.x * v.x < 0) rb.velocity = new Vector2(0, rb.velocity.y);
			if (v.y != 0 && rb.velocity.y * v.y < 0) rb.velocity = new Vector2(rb.velocity.x, 0);
		}

		static Collision2D Hit(Collider2D other, Vector2 point, Vector2 normal)
		{
			return new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
		}
		/// <summary>The message goes to the collider's object, and to its rigidbody's object where that is another.</summary>
		static void Send(Collider2D c, string name, object arg)
		{
			if (!c) return;
			Engine.Send(c.gameObject, name, new[] { arg });
			Rigidbody2D rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) Engine.Send(rb.gameObject, name, new[] { arg });
		}

		/// <summary>
		/// Only this four-argument form exists here; Unity also has overloads that default the
		/// distance and the layer mask.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float fBest = distance;
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float tMin = 0f, tMax = fBest;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
				fBest = tMin;
				best = new RaycastHit2D { collider = c, point = origin + d * tMin };
			}
			return best;
		}
		static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			tMin = Math.Max(tMin, Math.Min(t1, t2));
			tMax = Math.Min(tMax, Math.Max(t1, t2));
			return tMin <= tMax;
		}
	}
}
