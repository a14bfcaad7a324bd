// Stands in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform/RectTransform (hierarchy, sibling order, positions with the parent chain applied, no
// rotation) and ScriptableObject. Lifecycle and the frame loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[SerializeField] string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = (object)a == null || a.m_destroyed, b_null = (object)b == null || b.m_destroyed;
			return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Assets.Clone(original); }
		public static Object Instantiate(Object original) { return Assets.Clone(original); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) Engine.s_destroy.Add(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			// Any Object that is neither a GameObject nor a Component, such as a ScriptableObject,
			// makes this cast throw in this stub, while Unity's DontDestroyOnLoad accepts any
			// Object.
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.transform.root.gameObject.m_keep_on_load = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>Components on active objects, in hierarchy order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components are collected here, so a GameObject, ScriptableObject or other
			// non-Component T always gives an empty array, unlike Unity, which finds those too.
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.ActiveObjects())
				foreach (Component c in go.m_components)
					if (c is T) list.Add(c as T);
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active_self = true;
		internal bool m_is_asset;
		internal bool m_keep_on_load;
		Transform m_transform;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool is_asset)
		{
			this.name = name;
			m_is_asset = is_asset;
			// Every GameObject gets a RectTransform in this stub, unlike Unity, where a new
			// GameObject gets a plain Transform.
			m_transform = new RectTransform { m_game_object = this };
			m_components.Add(m_transform);
			if (!is_asset) Engine.s_roots.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active_self; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_active_self || m_destroyed) return false;
				Transform parent = m_transform.parent;
				return parent == null ? !m_is_asset : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_active_self == value) return;
			bool was = activeInHierarchy;
			m_active_self = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_game_object = this;
			m_components.Add(c);
			if (activeInHierarchy) Engine.Activate(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_game_object;

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object.transform; } }
		public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
		public T GetComponent<T>() where T : class { return m_game_object.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		internal bool m_awoken, m_started, m_enable_sent;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (!gameObject.activeInHierarchy) return;
				if (value) Engine.Activate(this);
				else Engine.Disable(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		/// <summary>Calls the named method (private ones too) after the delay in game seconds.</summary>
		public void Invoke(string method_name, float time) { Engine.s_invokes.Add(new Engine.Invocation(this, method_name, Engine.s_time + time)); }
		public void CancelInvoke(string method_name) { Engine.s_invokes.RemoveAll(inv => inv.target == this && inv.method == method_name); }
	}

	public class ScriptableObject : Object
	{
	}

	public class Transform : Component
	{
		[SerializeField] Vector3 m_local_position;
		[SerializeField] Vector3 m_local_scale = Vector3.one;
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_local_position; } set { m_local_position = value; } }
		public Vector3 localScale { get { return m_local_scale; } set { m_local_scale = value; } }

		public Vector3 lossyScale
		{
			get
			{
				if (m_parent == null) return m_local_scale;
				Vector3 p = m_parent.lossyScale;
				return new Vector3(p.x * m_local_scale.x, p.y * m_local_scale.y, p.z * m_local_scale.z);
			}
		}

		/// <summary>Screen pixels: the local position scaled by the parents' scales and offset by their positions.</summary>
		public Vector3 position
		{
			get { return m_parent == null ? m_local_position : m_parent.ToWorld(m_local_position); }
			set { m_local_position = m_parent == null ? value : m_parent.ToLocal(value); }
		}

		Vector3 ToWorld(Vector3 local)
		{
			Vector3 s = lossyScale;
			return position + new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
		}

		Vector3 ToLocal(Vector3 world)
		{
			Vector3 s = lossyScale, d = world - position;
			return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }
		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		public void SetParent(Transform new_parent, bool world_position_stays = true)
		{
			if (new_parent == m_parent) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position, scale = lossyScale;
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.s_roots.Remove(gameObject);
			m_parent = new_parent;
			if (m_parent != null) m_parent.m_children.Add(this);
			else if (!gameObject.m_is_asset) Engine.s_roots.Add(gameObject);
			if (world_position_stays)
			{
				Vector3 ps = m_parent == null ? Vector3.one : m_parent.lossyScale;
				m_local_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				position = world;
			}
			Engine.ActiveChanged(gameObject, was);
		}

		internal void Detach()
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			else Engine.s_roots.Remove(gameObject);
			m_parent = null;
		}

		List<Transform> Siblings { get { return m_parent != null ? m_parent.m_children : null; } }

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = Siblings;
			// A root transform keeps its place in this stub, unlike Unity, which reorders it among
			// the scene's root objects.
			if (siblings == null) return;
			siblings.Remove(this);
			siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_size_delta = new Vector2(100, 100);

		public Vector2 sizeDelta { get { return m_size_delta; } set { m_size_delta = value; } }
	}
}
