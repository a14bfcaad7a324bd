// Stands in for the engine's player loop, run headless on simulated time: the lifecycle messages
// (found by name on private and base-class methods), coroutines, Invoke, end-of-frame destroys and
// scene loads, Time and Input. `Engine` is the stand-in's own control surface for the start
// program and the tests: run frames, press keys, send pointer events, pause, and the hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum PointerPhase { Down, BeginDrag, Drag, EndDrag, Up }

	public static class Engine
	{
		public const float deltaTime = 1f / 30f;

		/// <summary>Length of the blank clip every animation trigger plays.</summary>
		public const float clipLength = 0.25f;

		/// <summary>Called with the animator and its trigger ("" for the default clip) when a clip ends.</summary>
		public static Action<Animator, string> onAnimationEnd;

		/// <summary>Called for each component the blank fill builds for a scene object or a prefab.</summary>
		public static Action<Component> onBlankFilled;

		/// <summary>Set once Application.Quit has run and was not cancelled.</summary>
		public static bool hasQuit;

		internal static List<GameObject> s_roots = new List<GameObject>();
		internal static List<Object> s_destroy = new List<Object>();
		internal static List<Invocation> s_invokes = new List<Invocation>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double s_time;
		internal static string s_pending_scene;

		internal class Invocation
		{
			public MonoBehaviour target; public string method; public double time;
			public Invocation(MonoBehaviour target, string method, double time) { this.target = target; this.method = method; this.time = time; }
		}

		public static void Run(float seconds)
		{
			for (int i = 0, count = (int)Math.Ceiling(seconds / deltaTime - 0.001); i < count; i++) RunFrame();
		}

		public static void RunFrame()
		{
			s_time += deltaTime;
			List<Behaviour> live = new List<Behaviour>();
			foreach (GameObject go in ActiveObjects())
				foreach (Component c in go.m_components)
					if (c is Behaviour) live.Add((Behaviour)c);
			foreach (Behaviour b in live)
			{
				if (b.m_started || !b.isActiveAndEnabled) continue;
				b.m_started = true;
				IEnumerator routine = Send(b, "Start") as IEnumerator;
				if (routine != null) StartCoroutine((MonoBehaviour)b, routine);
			}
			foreach (Behaviour b in live)
				if (b.m_started && b.isActiveAndEnabled) Send(b, "Update");

			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (inv.time > s_time + 1e-6) continue;
				s_invokes.Remove(inv);
				if (inv.target != null) Send(inv.target, inv.method);
			}
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_owner == null || !c.m_owner.gameObject.activeInHierarchy) c.m_done = true;
				else if (!c.m_done && Ready(c)) Step(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);

			Input.s_keys_down.Clear();
			foreach (Object o in s_destroy.ToArray()) DestroyNow(o);
			s_destroy.Clear();
			if (s_pending_scene != null) LoadScene();
		}

		/// <summary>The key reads as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.s_keys_down.Add(key); }

		/// <summary>
		/// Sends a pointer event to the nearest object from target up that has an active handler for it;
		/// a touch is down from Down until Up.
		/// </summary>
		public static void SendPointer(GameObject target, PointerPhase phase, Vector2 position)
		{
			Input.s_touch_count = phase == PointerPhase.Up ? 0 : 1;
			// Only the position is set on the event data; there is no EventSystem and no other
			// pointer state.
			PointerEventData data = new PointerEventData(null) { position = position };
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				bool handled = false;
				foreach (Component c in t.gameObject.m_components.ToArray())
				{
					if (!(c is Behaviour) || !((Behaviour)c).isActiveAndEnabled) continue;
					try
					{
						if (phase == PointerPhase.Down && c is IPointerDownHandler) ((IPointerDownHandler)c).OnPointerDown(data);
						else if (phase == PointerPhase.BeginDrag && c is IBeginDragHandler) ((IBeginDragHandler)c).OnBeginDrag(data);
						else if (phase == PointerPhase.Drag && c is IDragHandler) ((IDragHandler)c).OnDrag(data);
						else if (phase == PointerPhase.EndDrag && c is IEndDragHandler) ((IEndDragHandler)c).OnEndDrag(data);
						else if (phase == PointerPhase.Up && c is IPointerUpHandler) ((IPointerUpHandler)c).OnPointerUp(data);
						else continue;
					}
					catch (Exception e) { Debug.LogError(e); }
					handled = true;
				}
				if (handled) return;
			}
		}

		/// <summary>OnApplicationPause(paused) to every component of an active object.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		internal static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in ActiveObjects())
				foreach (Component c in go.m_components.ToArray())
					if (c is Behaviour) Send((Behaviour)c, method, args);
		}

		// ---- lifecycle

		internal static object Send(Behaviour target, string method, params object[] args)
		{
			Type type = target.GetType();
			var key = (type, method);
			MethodInfo info;
			if (!s_methods.TryGetValue(key, out info))
			{
				for (Type t = type; info == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == method && m.GetParameters().Length == args.Length) { info = m; break; }
				s_methods[key] = info;
			}
			if (info == null) return null;
			try { return info.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
		}

		internal static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy && !b.m_enable_sent)
			{
				b.m_enable_sent = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.m_enable_sent) return;
			b.m_enable_sent = false;
			Send(b, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was != now) SetTreeActive(go, now);
		}

		static void SetTreeActive(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (go.activeInHierarchy != active) return;
				if (active) Activate(c);
				else Deactivate(c);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.m_active_self) SetTreeActive(child.gameObject, active);
		}

		static void Deactivate(Component c)
		{
			if (c is Behaviour) Disable((Behaviour)c);
			if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
		}

		static void DestroyNow(Object o)
		{
			// OnDestroy is never sent here, neither for a component nor for an object tree, unlike
			// Unity.
			if (o.m_destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				if (c.gameObject.activeInHierarchy) Deactivate(c);
				c.gameObject.m_components.Remove(c);
				c.m_destroyed = true;
				return;
			}
			bool was = go.activeInHierarchy;
			go.m_active_self = false;
			if (was) SetTreeActive(go, false);
			go.transform.Detach();
			Walk(go, true, each =>
			{
				each.m_destroyed = true;
				foreach (Component c in each.m_components)
				{
					c.m_destroyed = true;
					if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
				}
			});
			s_invokes.RemoveAll(inv => inv.target == null);
		}

		static void LoadScene()
		{
			string name = s_pending_scene;
			s_pending_scene = null;
			foreach (GameObject root in s_roots.ToArray())
				if (!root.m_keep_on_load) DestroyNow(root);
			SceneManager.s_active = new Scene(name);
			SceneManager.RaiseLoaded();
		}

		internal static void Walk(GameObject go, bool include_inactive, Action<GameObject> action)
		{
			if (!include_inactive && !go.m_active_self) return;
			action(go);
			foreach (Transform child in go.transform.m_children.ToArray()) Walk(child.gameObject, include_inactive, action);
		}

		/// <summary>Active objects of the scene in hierarchy order (roots in creation order, children by sibling order).</summary>
		internal static List<GameObject> ActiveObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in s_roots.ToArray()) Walk(root, false, list.Add);
			return list;
		}

		/// <summary>A child object built outside the scene, then hung under parent (its lifecycle follows the parent).</summary>
		internal static GameObject NewChild(string name, Transform parent)
		{
			GameObject go = new GameObject(name, true);
			go.transform.SetParent(parent, false);
			go.m_is_asset = false;
			return go;
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner);
			c.m_stack.Push(routine);
			Step(c);
			if (!c.m_done) s_coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_coroutines)
				if (c.m_owner == owner) c.m_done = true;
		}

		static bool Ready(Coroutine c)
		{
			object wait = c.m_wait;
			if (wait is WaitForSeconds) return s_time >= c.m_resume - 1e-6;
			if (wait is WaitUntil) return ((WaitUntil)wait).m_predicate();
			if (wait is Coroutine) return ((Coroutine)wait).m_done;
			return true;
		}

		static void Step(Coroutine c)
		{
			while (c.m_stack.Count > 0)
			{
				IEnumerator top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); break; }
				if (!more) { c.m_stack.Pop(); continue; }
				if (top.Current is IEnumerator) { c.m_stack.Push((IEnumerator)top.Current); continue; }
				c.m_wait = top.Current;
				if (c.m_wait is WaitForSeconds) c.m_resume = s_time + ((WaitForSeconds)c.m_wait).m_seconds;
				return;
			}
			c.m_done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal double m_resume;
		internal bool m_done;
		internal Coroutine(MonoBehaviour owner) { m_owner = owner; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitUntil
	{
		internal Func<bool> m_predicate;
		public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		/// <summary>
		/// Simulated time, advanced by one fixed deltaTime per frame before that frame runs, not
		/// Unity's wall clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.s_time; } }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> s_keys_down = new HashSet<KeyCode>();
		internal static int s_touch_count;

		/// <summary>
		/// Stored but without effect here; touchCount is only ever 0 or 1.
		/// </summary>
		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return s_touch_count; } }
		/// <summary>
		/// Keys count only during the frame they were pressed in, unlike Unity, where anyKey stays
		/// true while a key is held.
		/// </summary>
		public static bool anyKey { get { return s_touch_count > 0 || s_keys_down.Count > 0; } }
		public static bool GetKeyDown(KeyCode key) { return s_keys_down.Contains(key); }
	}
}
