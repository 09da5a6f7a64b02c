// Stand-in for the Unity engine's object model: Object (with the engine's null rule), GameObject,
// Component, Behaviour, MonoBehaviour and Transform. The messages and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	public class Object
	{
		internal bool m_bDestroyed;
		[SerializeField] string m_strName = "";
		public virtual string name { get { return m_strName; } set { m_strName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// ToString here gives only the name, while Unity's adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			Transform t = ObjectOf(original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone(ObjectOf(original), position, rotation);
			return original is Component ? (Object)copy.GetComponent(original.GetType()) : copy;
		}
		static GameObject ObjectOf(Object o)
		{
			if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return o is Component ? ((Component)o).gameObject : (GameObject)o;
		}
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		[SerializeField] internal bool m_bActive = true;
		internal readonly List<Component> m_listComp = new List<Component>();

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Register(this);
		}
		internal GameObject(string name, bool bNoTransform) { this.name = name; Engine.Register(this); }

		public Transform transform { get { return (Transform)m_listComp[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_bActive || m_bDestroyed) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool bValue)
		{
			if (m_bActive == bValue) return;
			bool bWas = activeInHierarchy;
			m_bActive = bValue;
			bool bNow = activeInHierarchy;
			if (bWas != bNow) Engine.ActiveChanged(this, bNow);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_listComp.Add(c);
			Engine.Added(c);
			return c;
		}
		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_listComp) if (!c.m_bDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in m_listComp) if (!c.m_bDestroyed && c is T) list.Add(c as T);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() where T : class
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>Active children only, as the engine does.</summary>
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool bIncludeInactive) where T : class
		{
			List<T> list = new List<T>();
			Collect(transform, bIncludeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool bInactive, List<T> list) where T : class
		{
			if (!bInactive && !t.gameObject.activeInHierarchy) return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform c in t.m_listChild.ToArray()) Collect(c, bInactive, list);
		}
		/// <summary>
		/// Inactive parents are searched here as well, while Unity's GetComponentInParent by
		/// default returns components only from active objects.
		/// </summary>
		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		public void SendMessage(string methodName) { Engine.Send(this, methodName, null); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, new object[] { value }); }

		/// <summary>The first active object of that name (or path a/b) in the scene.</summary>
		public static GameObject Find(string name) { return Engine.Find(name); }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_bAwoken, m_bStarted;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() where T : class { return m_gameObject.GetComponentInParent<T>(); }
		public Rigidbody2D rigidbody2D { get { return m_gameObject.rigidbody2D; } }
		public Collider2D collider2D { get { return m_gameObject.collider2D; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (m_gameObject != null && m_gameObject.activeInHierarchy && m_bAwoken)
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public class Coroutine
	{
		internal IEnumerator m_routine;
		internal MonoBehaviour m_owner;
		internal bool m_bDone;
		internal Coroutine m_waitFor;
		internal double m_fResumeAt;
	}
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 m_vLocalPos = Vector3.zero;
		[SerializeField] Quaternion m_qLocalRot = Quaternion.identity;
		[SerializeField] Vector3 m_vLocalScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_listChild = new List<Transform>();

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		public void SetParent(Transform newParent, bool bWorldPositionStays)
		{
			// Only world position and rotation are kept here when bWorldPositionStays is true, so
			// the local scale is left as it was; Unity also adjusts localScale to keep the world
			// scale.
			Vector3 p = position; Quaternion r = rotation;
			bool bWas = m_gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_listChild.Remove(this);
			m_parent = newParent;
			if (newParent != null) newParent.m_listChild.Add(this);
			if (bWorldPositionStays) { position = p; rotation = r; }
			bool bNow = m_gameObject.activeInHierarchy;
			if (bWas != bNow) Engine.ActiveChanged(m_gameObject, bNow);
		}
		public IEnumerator GetEnumerator() { return m_listChild.ToArray().GetEnumerator(); }
		/// <summary>A child by name, or a path a/b below this transform.</summary>
		public Transform Find(string name)
		{
			Transform cur = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.m_listChild) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public Vector3 localPosition { get { return m_vLocalPos; } set { m_vLocalPos = value; } }
		public Quaternion localRotation { get { return m_qLocalRot; } set { m_qLocalRot = value; } }
		public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }

		public Vector3 position
		{
			get { return m_parent == null ? m_vLocalPos : m_parent.TransformPoint(m_vLocalPos); }
			set { m_vLocalPos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_qLocalRot : m_parent.rotation * m_qLocalRot; }
			set { m_qLocalRot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_parent == null ? m_vLocalScale : Vector3.Scale(m_parent.lossyScale, m_vLocalScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
		}
		public void Translate(Vector3 v) { position += rotation * v; }
		public void Rotate(float x, float y, float z) { m_qLocalRot = m_qLocalRot * Quaternion.Euler(x, y, z); }
	}
}
