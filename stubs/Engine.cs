// Stands in for the engine's player loop (host API, not Unity API): Engine.Frame runs one frame with the
// engine's callback order, Engine.Build makes objects the way a scene load does (Awake/OnEnable after the
// whole build), Engine.Reset empties the world. It also owns the object lifecycle and the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Real seconds per frame.</summary>
		public static float frameTime = 1f / 60f;

		/// <summary>Called by Reset so other stand-ins can clear their static state.</summary>
		public static event Action OnReset;
		/// <summary>The frame is drawn: after OnGUI, before the end-of-frame coroutines.</summary>
		public static event Action OnRender;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
		static List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
		static readonly HashSet<Object> s_Dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static int s_BuildDepth;
		internal static bool s_InFrame;
		static bool s_InEndOfFrame;

		// ---- host API ----

		/// <summary>
		/// One frame: input edges, pending scene load, Start, Update, coroutines, LateUpdate, OnGUI,
		/// end-of-frame coroutines, destroys, pending scene load; then time advances.
		/// </summary>
		public static void Frame()
		{
			s_InFrame = true;
			try
			{
				Input.FrameUpdate();
				SceneManager.LoadPending();
				RunStarts();
				// Only Update, LateUpdate and OnGUI are sent as per-frame messages in this stub.
				// Nothing here calls FixedUpdate, which Unity runs on its fixed physics step.
				RunMessage("Update");
				RunCoroutines(false);
				RunMessage("LateUpdate");
				// OnGUI gets exactly one call per frame here, whereas Unity may call it several
				// times a frame, once for each GUI event such as layout and repaint.
				RunMessage("OnGUI");
				if (OnRender != null) OnRender();
				s_InEndOfFrame = true;
				RunCoroutines(true);
				s_InEndOfFrame = false;
				RunDestroys();
				SceneManager.LoadPending();
			}
			finally
			{
				s_InFrame = false;
				s_InEndOfFrame = false;
			}
			Time.Advance();
		}

		/// <summary>Runs `build`; objects and components made inside get Awake/OnEnable after it returns.</summary>
		public static void Build(Action build)
		{
			s_BuildDepth++;
			try
			{
				build();
			}
			finally
			{
				s_BuildDepth--;
				if (s_BuildDepth == 0) AwakePending();
			}
		}

		/// <summary>Drops every object and the engine's state; registered scenes and prefabs stay.</summary>
		public static void Reset()
		{
			// as when the application quits, enabled behaviours get OnDisable first
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				Disable(mb);
			// Objects are only flagged as destroyed and get no OnDestroy, unlike Unity, which
			// sends OnDestroy to its objects when the application quits.
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_TimedDestroys.Clear();
			s_Pending = new List<MonoBehaviour>();
			s_BuildDepth = 0;
			s_InFrame = false;
			s_InEndOfFrame = false;
			Time.Reset();
			Input.Reset();
			SceneManager.Reset();
			if (OnReset != null) OnReset();
		}

		// ---- lifecycle ----

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c.m_GameObject;
			if (go.m_IsAsset) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (s_BuildDepth > 0) s_Pending.Add(mb);
			else EnsureAwake(mb);
		}

		static void AwakePending()
		{
			List<MonoBehaviour> list = s_Pending;
			s_Pending = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in list) EnsureAwake(mb);
		}

		/// <summary>Awake (once, when the object is active in the hierarchy), then OnEnable if enabled.</summary>
		static void EnsureAwake(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			if (!mb.m_Awoken)
			{
				if (!mb.m_GameObject.activeInHierarchy) return;
				if (s_BuildDepth > 0) { s_Pending.Add(mb); return; }
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
			UpdateEnabledState(mb);
		}

		/// <summary>OnDisable for a behaviour that got OnEnable (on destroy or reset).</summary>
		static void Disable(MonoBehaviour mb)
		{
			if (mb.m_EnabledState) { mb.m_EnabledState = false; Call(mb, "OnDisable"); }
		}

		/// <summary>Delivers OnEnable/OnDisable when "awake, enabled and active in hierarchy" changes.</summary>
		internal static void UpdateEnabledState(MonoBehaviour mb)
		{
			bool want = mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
			if (want == mb.m_EnabledState) return;
			mb.m_EnabledState = want;
			Call(mb, want ? "OnEnable" : "OnDisable");
		}

		/// <summary>Applies `change` to go's hierarchy and tells every object whose activeInHierarchy changed.</summary>
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			List<GameObject> subtree = new List<GameObject>();
			Collect(go, subtree);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++) before[i] = subtree[i].activeInHierarchy;
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				bool now = g.activeInHierarchy;
				if (now == before[i] || g.m_Destroyed) continue;
				foreach (Component c in g.m_Components.ToArray())
				{
					if (c.m_Destroyed) continue;
					try { c.EngineActiveChanged(now); }
					catch (Exception ex) { LogException(ex); }
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (now) EnsureAwake(mb);
					else { UpdateEnabledState(mb); StopAllCoroutines(mb); }
				}
			}
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.m_Children) Collect(child.m_GameObject, into);
		}

		static bool Runnable(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_EnabledState; }

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<MonoBehaviour> todo = s_Behaviours.FindAll(mb => !mb.m_Started && Runnable(mb));
				if (todo.Count == 0) return;
				foreach (MonoBehaviour mb in todo)
				{
					if (mb.m_Started || !Runnable(mb)) continue;
					mb.m_Started = true;
					MethodInfo m = FindMethod(mb.GetType(), "Start", 0);
					if (m == null) continue;
					if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					{
						IEnumerator routine = Invoke(mb, m, null) as IEnumerator;
						if (routine != null) StartCoroutine(mb, routine);
					}
					else Invoke(mb, m, null);
				}
			}
		}

		static void RunMessage(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && Runnable(mb)) Call(mb, message);
			}
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object obj, float t)
		{
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null) && go.m_IsAsset) { Debug.LogError("Destroying assets is not permitted"); return; }
			if (t > 0f) s_TimedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + t));
			else if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
		}

		static void RunDestroys()
		{
			for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroys[i].Value <= Time.s_Time + Time.deltaTime + 1e-5f)
				{
					s_DestroyQueue.Add(s_TimedDestroys[i].Key);
					s_TimedDestroys.RemoveAt(i);
				}
			}
			for (int pass = 0; pass < 100 && s_DestroyQueue.Count > 0; pass++)
			{
				Object[] batch = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
		}

		/// <summary>OnDisable, then OnDestroy for the whole hierarchy (or the one component), then gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || !s_Dying.Add(obj)) return;
			try
			{
				GameObject go = obj as GameObject;
				Component comp = obj as Component;
				if (!ReferenceEquals(comp, null))
				{
					if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'"); return; }
					if (comp is MonoBehaviour mb)
					{
						Disable(mb);
						StopAllCoroutines(mb);
						if (mb.m_Awoken) Call(mb, "OnDestroy");
					}
					comp.m_Destroyed = true;
					comp.m_GameObject.m_Components.RemoveAll(x => ReferenceEquals(x, comp));
					return;
				}
				if (ReferenceEquals(go, null)) { obj.m_Destroyed = true; return; }
				if (go.m_IsAsset) return;
				List<GameObject> subtree = new List<GameObject>();
				Collect(go, subtree);
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour mb) Disable(mb);
					}
				}
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						if (c is MonoBehaviour mb)
						{
							StopAllCoroutines(mb);
							if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
						}
					}
				}
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
				}
				s_Objects.RemoveAll(x => x.m_Destroyed);
				go.transform.DetachFromParent();
			}
			finally
			{
				s_Dying.Remove(obj);
			}
		}

		/// <summary>Scene load: every root not kept by DontDestroyOnLoad goes, at once.</summary>
		internal static void DestroySceneObjects()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && ReferenceEquals(go.transform.m_Parent, null) && !go.m_DontDestroyOnLoad) DestroyNow(go);
			}
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { m_Routine = routine, m_Owner = owner };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.m_Routine.MoveNext();
			}
			catch (Exception ex)
			{
				LogException(ex);
				more = false;
			}
			if (!more)
			{
				Finish(c);
				// a coroutine waiting for this one goes on at once
				foreach (Coroutine waiter in s_Coroutines.ToArray())
				{
					if (waiter.m_WaitKind == 3 && waiter.m_WaitOn == c && !waiter.m_Done) Step(waiter);
				}
				return;
			}
			object yielded = c.m_Routine.Current;
			int nextFrame = s_InFrame ? Time.s_FrameCount + 1 : Time.s_FrameCount;
			c.m_WaitKind = 0;
			c.m_Frame = nextFrame;
			c.m_WaitOn = null;
			if (yielded is WaitForSeconds w)
			{
				c.m_WaitKind = 1;
				c.m_Until = Time.s_Time + w.m_Seconds;
			}
			else if (yielded is WaitForEndOfFrame)
			{
				c.m_WaitKind = 2;
				c.m_Frame = s_InFrame && s_InEndOfFrame ? Time.s_FrameCount + 1 : Time.s_FrameCount;
			}
			else if (yielded is Coroutine other)
			{
				if (!other.m_Done) { c.m_WaitKind = 3; c.m_WaitOn = other; }
			}
			else if (yielded is IEnumerator nested)
			{
				Coroutine child = StartCoroutine(c.m_Owner, nested);
				if (!child.m_Done) { c.m_WaitKind = 3; c.m_WaitOn = child; }
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				switch (c.m_WaitKind)
				{
					case 1: ready = !endOfFrame && Time.s_FrameCount >= c.m_Frame && Time.s_Time + 1e-5f >= c.m_Until; break;
					case 2: ready = endOfFrame && Time.s_FrameCount >= c.m_Frame; break;
					case 3: ready = !endOfFrame && c.m_WaitOn.m_Done; break;
					default: ready = !endOfFrame && Time.s_FrameCount >= c.m_Frame; break;
				}
				if (ready) Step(c);
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (ReferenceEquals(c.m_Owner, owner)) Finish(c);
			}
		}

		// ---- calling scripts ----

		/// <summary>Instance method by name with the given parameter count, private or public, most derived first.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			(Type, string, int) key = (type, name, parameterCount);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount) { found = m; break; }
				}
			}
			s_Methods[key] = found;
			return found;
		}

		static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, 0);
			if (m != null) Invoke(mb, m, null);
		}

		/// <summary>Invokes a script method; an exception is logged and the frame goes on.</summary>
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception ex)
			{
				LogException(ex);
				return null;
			}
		}

		static void LogException(Exception ex)
		{
			Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
		}
	}
}
