// Stand-in for the Unity engine's player loop: the scene's objects, the messages by name (Awake,
// OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy...), Invoke, coroutines,
// Destroy at the end of the frame, Instantiate's copy, and LoadLevel. The host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Set by the host: builds scene n (its objects and fields); the messages run after it.</summary>
		public static Action<int> SceneBuilder;
		public const float fFrameTime = 1f / 60f;
		public static int nLevel = -1;
		public static bool bQuit;

		static List<GameObject> s_listObj = new List<GameObject>();
		static int s_nBuilding, s_nPendingLevel = -1;
		// The clocks add up in double, as the engine's do: a float stops counting 1/60 × 0.001 (a tutorial's
		// pause) once past 512 s of play.
		internal static double s_fTime, s_fRealTime, s_fLevelLoad;
		internal static float s_fFixedAcc, s_fTimeScale = 1f, s_fDelta;

		class Inv { public MonoBehaviour mb; public string name; public double at; }
		static List<Inv> s_listInv = new List<Inv>();
		static List<Coroutine> s_listRoutine = new List<Coroutine>();
		class Doomed { public Object obj; public double at; }
		static List<Doomed> s_listDoomed = new List<Doomed>();
		static List<Action> s_listNext = new List<Action>();

		/// <summary>Runs a at the start of the next frame (a plug-in's callback that comes later, as an
		/// ad's close); a scene load drops it, as it drops the Invokes.</summary>
		internal static void NextFrame(Action a) { s_listNext.Add(a); }

		/// <summary>Every live object of the scene, in build order.</summary>
		public static List<GameObject> Objects { get { s_listObj.RemoveAll(o => o.m_bDestroyed); return new List<GameObject>(s_listObj); } }

		internal static void Register(GameObject go) { s_listObj.Add(go); }

		/// <summary>Loads scene n now: the old scene's objects are destroyed, the host builds the new one,
		/// then Awake and OnEnable run for its active components in build order.</summary>
		public static void LoadLevelNow(int n)
		{
			foreach (GameObject go in Objects) if (go.transform.parent == null) DestroyNow(go);
			s_listObj.Clear();
			s_listInv.Clear();
			s_listRoutine.Clear();
			s_listDoomed.Clear();
			s_listNext.Clear();
			s_fFixedAcc = 0f;
			Physics2D.s_dicContact.Clear();
			s_nPendingLevel = -1;
			nLevel = n;
			s_fLevelLoad = s_fTime;
			s_nBuilding++;
			try { if (SceneBuilder != null) SceneBuilder(n); }
			finally { s_nBuilding--; }
			foreach (GameObject go in Objects) if (go.activeInHierarchy) foreach (Component c in go.m_listComp.ToArray()) Wake(c);
			Console.WriteLine("scene " + n + " loaded");
		}
		internal static void RequestLoad(int n) { s_nPendingLevel = n; }

		/// <summary>Runs whole frames for this many seconds of real time.</summary>
		public static void Run(float fSeconds)
		{
			int nFrames = (int)Math.Round(fSeconds / fFrameTime);
			for (int i = 0; i < nFrames && !bQuit; i++) Frame();
		}

		/// <summary>One frame: Start, FixedUpdate and physics steps, Update, Invoke and coroutines, LateUpdate,
		/// then the Destroys and a requested scene load.</summary>
		public static void Frame()
		{
			s_fDelta = fFrameTime * s_fTimeScale;
			s_fTime += s_fDelta;
			s_fRealTime += fFrameTime;
			List<Action> listNext = s_listNext;
			s_listNext = new List<Action>();
			foreach (Action a in listNext) a();
			foreach (MonoBehaviour mb in Live())
				if (!mb.m_bStarted) { mb.m_bStarted = true; Call(mb, "Start", null); }
			s_fFixedAcc += s_fDelta;
			while (s_fFixedAcc >= Time.fixedDeltaTime)
			{
				s_fFixedAcc -= Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live()) if (mb.m_bStarted) Call(mb, "FixedUpdate", null);
				Physics2D.Step(Time.fixedDeltaTime);
			}
			foreach (MonoBehaviour mb in Live()) if (mb.m_bStarted) Call(mb, "Update", null);
			RunInvokes();
			RunRoutines();
			foreach (MonoBehaviour mb in Live()) if (mb.m_bStarted) Call(mb, "LateUpdate", null);
			foreach (Doomed d in s_listDoomed.ToArray())
				if (d.at <= s_fTime) { s_listDoomed.Remove(d); DestroyNow(d.obj); }
			Input.EndFrame();
			if (s_nPendingLevel >= 0) LoadLevelNow(s_nPendingLevel);
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_listComp)
						if (c is MonoBehaviour && !c.m_bDestroyed && ((MonoBehaviour)c).enabled && c.m_bAwoken) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Wake(Component c)
		{
			if (c.m_bDestroyed) return;
			if (!c.m_bAwoken) { c.m_bAwoken = true; Call(c, "Awake", null); }
			if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
		}

		internal static void Added(Component c)
		{
			if (s_nBuilding == 0 && c.m_gameObject.activeInHierarchy) Wake(c);
		}

		internal static void ActiveChanged(GameObject go, bool bNow)
		{
			if (s_nBuilding > 0) return;
			foreach (Component c in go.m_listComp.ToArray())
			{
				if (bNow) Wake(c);
				else if (c is Behaviour && ((Behaviour)c).enabled && c.m_bAwoken) { Call(c, "OnDisable", null); StopCoroutines(c as MonoBehaviour); }
			}
			foreach (Transform t in go.transform.m_listChild.ToArray())
				if (t.gameObject.m_bActive) ActiveChanged(t.gameObject, bNow);
		}

		// ---- messages by name ----
		static Dictionary<string, MethodInfo> s_dicMethod = new Dictionary<string, MethodInfo>();
		/// <summary>The method of that name with nArgs parameters (Invoke and argless messages take the
		/// one without), else the other overload of at most one.</summary>
		static MethodInfo FindMethod(Type type, string name, int nArgs)
		{
			string key = type.FullName + "." + name + "/" + nArgs;
			MethodInfo mi;
			if (s_dicMethod.TryGetValue(key, out mi)) return mi;
			for (Type t = type; t != null && mi == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { mi = m; if (m.GetParameters().Length == nArgs) break; }
			s_dicMethod[key] = mi;
			return mi;
		}

		/// <summary>Calls a method by name on one component, private ones included; an exception is
		/// printed, as the engine logs it, and the game goes on.</summary>
		public static object Call(Component c, string name, object[] args)
		{
			MethodInfo mi = FindMethod(c.GetType(), name, args == null ? 0 : 1);
			if (mi == null) return null;
			object[] a = mi.GetParameters().Length == 0 ? null : (args ?? new object[] { null });
			try { return mi.Invoke(c, a); }
			catch (TargetInvocationException e)
			{
				Exception x = e.InnerException ?? e;
				Console.WriteLine("Exception in " + c.GetType().Name + "." + name + ": " + x.GetType().Name + ": " + x.Message + "\n" + x.StackTrace);
				return null;
			}
		}

		/// <summary>A message to every MonoBehaviour of an active object.</summary>
		public static void Send(GameObject go, string name, object[] args)
		{
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.m_listComp.ToArray()) if (c is MonoBehaviour && !c.m_bDestroyed) Call(c, name, args);
		}

		// ---- Invoke ----
		internal static void Invoke(MonoBehaviour mb, string name, float delay)
		{
			s_listInv.Add(new Inv { mb = mb, name = name, at = s_fTime + delay });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			s_listInv.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
		}
		static void RunInvokes()
		{
			List<Inv> due = s_listInv.FindAll(i => i.at <= s_fTime + 1e-5f);
			due.Sort((a, b) => a.at.CompareTo(b.at));
			foreach (Inv i in due)
			{
				if (!s_listInv.Contains(i)) continue;
				s_listInv.Remove(i);
				if (!i.mb) continue;
				Call(i.mb, i.name, null);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { m_routine = routine, m_owner = mb };
			Step(co);
			if (!co.m_bDone) s_listRoutine.Add(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_listRoutine) if (co.m_owner == (object)mb) co.m_bDone = true;
		}
		static void Step(Coroutine co)
		{
			bool bMore = false;
			try { bMore = co.m_owner && co.m_routine.MoveNext(); }
			catch (Exception x) { Console.WriteLine("Exception in coroutine of " + co.m_owner.GetType().Name + ": " + x.GetType().Name + ": " + x.Message); }
			if (!bMore) { co.m_bDone = true; return; }
			object y = co.m_routine.Current;
			co.m_waitFor = null;
			// Anything but WaitForSeconds resumes next frame, even while time stands still.
			co.m_fResumeAt = y is WaitForSeconds ? s_fTime + ((WaitForSeconds)y).m_fSeconds : double.MinValue;
			if (y is Coroutine) co.m_waitFor = (Coroutine)y;
			else if (y is IEnumerator) co.m_waitFor = StartCoroutine(co.m_owner, (IEnumerator)y);
		}
		static void RunRoutines()
		{
			foreach (Coroutine co in s_listRoutine.ToArray())
				if (!co.m_bDone && co.m_fResumeAt <= s_fTime && (co.m_waitFor == null || co.m_waitFor.m_bDone)) Step(co);
			s_listRoutine.RemoveAll(co => co.m_bDone);
		}

		// ---- Destroy ----
		internal static void Destroy(Object obj, float t)
		{
			s_listDoomed.Add(new Doomed { obj = obj, at = s_fTime + t });
		}
		static void DestroyNow(Object obj)
		{
			if (obj.m_bDestroyed) return;
			if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Unwire(c, c.gameObject.activeInHierarchy);
				c.gameObject.m_listComp.Remove(c);
				return;
			}
			GameObject go = (GameObject)obj;
			if (!go) return;
			bool bActive = go.activeInHierarchy;
			foreach (Transform t in go.transform.m_listChild.ToArray()) DestroyNow(t.gameObject);
			foreach (Component c in go.m_listComp.ToArray()) Unwire(c, bActive);
			Transform p = go.transform.m_parent;
			if (p != null) p.m_listChild.Remove(go.transform);
			go.m_bDestroyed = true;
			s_listObj.Remove(go);
		}
		static void Unwire(Component c, bool bActive)
		{
			if (bActive && c is Behaviour && ((Behaviour)c).enabled && c.m_bAwoken) Call(c, "OnDisable", null);
			if (c.m_bAwoken) Call(c, "OnDestroy", null);
			c.m_bDestroyed = true;
			s_listInv.RemoveAll(i => i.mb == (object)c);
		}

		/// <summary>Calls OnApplicationQuit on the scene's components (Application.Quit).</summary>
		internal static void Quit()
		{
			foreach (GameObject go in Objects)
				foreach (Component c in go.m_listComp.ToArray()) if (c is MonoBehaviour && c.m_bAwoken) Call(c, "OnApplicationQuit", null);
			bQuit = true;
		}

		internal static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Objects)
			{
				if (go.name != parts[0] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// ---- Instantiate ----
		/// <summary>Copies a whole hierarchy: its components with their serialized fields (public, or
		/// marked SerializeField), references inside the hierarchy pointed at the copies; the copy is
		/// named Name(Clone); Awake and OnEnable run at once for its active parts.</summary>
		internal static GameObject Clone(GameObject src, Vector3 pos, Quaternion rot)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> listNew = new List<GameObject>();
			s_nBuilding++;
			GameObject root;
			try
			{
				root = CloneObject(src, null, map, listNew);
				foreach (KeyValuePair<Object, Object> kv in map)
					if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = pos;
				root.transform.localRotation = rot;
			}
			finally { s_nBuilding--; }
			foreach (GameObject go in listNew)
				if (go.activeInHierarchy) foreach (Component c in go.m_listComp.ToArray()) Wake(c);
			return root;
		}
		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> listNew)
		{
			GameObject go = new GameObject(src.name, true);
			go.tag = src.tag; go.layer = src.layer; go.m_bActive = src.m_bActive;
			map[src] = go;
			listNew.Add(go);
			foreach (Component c in src.m_listComp)
			{
				if (c.m_bDestroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_listComp.Add(copy);
				map[c] = copy;
			}
			go.transform.m_parent = parent;
			if (parent != null) parent.m_listChild.Add(go.transform);
			foreach (Transform t in src.transform.m_listChild) CloneObject(t.gameObject, go.transform, map, listNew);
			return go;
		}
		static readonly object s_keep = new object();
		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialized(from.GetType()))
			{
				object v = CopyValue(f.GetValue(from), map);
				if (v != s_keep) f.SetValue(to, v);
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map); b.SetValue(e == s_keep ? null : e, i); }
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList b = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object c = CopyValue(e, map); b.Add(c == s_keep ? null : c); }
				return b;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false))
			{
				object b = Activator.CreateInstance(t, true);
				CopyFields(v, b, map);
				return b;
			}
			return s_keep;
		}
	}
}
