// Stands in for the engine's assets: Resources.Load (TextAsset files, ScriptableObject data files,
// prefabs, blank art), Object.Instantiate (a deep copy of an object tree), art types and WWW.
// Scene data is not written: the blank fill gives every still-null public or [SerializeField]
// engine-object field a blank, and every such array field 20 blanks (Assets.ArrayBlanks), enough
// for the largest index the game uses; fields are filled down to Assets.MaxDepth levels of children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Assets
	{
		public const int ArrayBlanks = 20;
		public const int MaxDepth = 4;
		/// <summary>Width and height of blank art.</summary>
		public const int BlankSize = 100;

		const BindingFlags c_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static Dictionary<string, Type> s_component_types;

		/// <summary>Gives each still-null public or [SerializeField] engine-object field of c a blank (children under c's object).</summary>
		public static void Fill(Component c) { Fill(c, 0); }

		static void Fill(Component c, int depth)
		{
			for (Type t = c.GetType(); depth < MaxDepth && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(c_fields))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					Type type = f.FieldType;
					if (type.IsArray && type.GetArrayRank() == 1 && IsFilled(type.GetElementType()))
					{
						Array array = Array.CreateInstance(type.GetElementType(), ArrayBlanks);
						for (int i = 0; i < ArrayBlanks; i++) array.SetValue(Blank(type.GetElementType(), c.transform, f.Name + i, depth), i);
						f.SetValue(c, array);
					}
					else if (IsFilled(type)) f.SetValue(c, Blank(type, c.transform, f.Name, depth));
				}
			if (Engine.onBlankFilled != null) Engine.onBlankFilled(c);
		}

		static bool IsFilled(Type type)
		{
			return type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip)
				|| (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
		}

		static object Blank(Type type, Transform parent, string name, int depth)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) return BlankArt(type);
			GameObject go = Engine.NewChild(name, parent);
			if (type == typeof(GameObject)) return go;
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			Component c = go.AddComponent(type);
			Fill(c, depth + 1);
			return c;
		}

		internal static Object BlankArt(Type type)
		{
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(BlankSize, BlankSize), new Rect(0, 0, BlankSize, BlankSize), new Vector2(0.5f, 0.5f));
			if (type == typeof(Texture2D)) return new Texture2D(BlankSize, BlankSize);
			if (type == typeof(AudioClip)) return new AudioClip();
			return null;
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		/// <summary>A prefab: an object outside the scene carrying the component class of that name, blank-filled.</summary>
		internal static GameObject Prefab(string name)
		{
			if (s_component_types == null)
			{
				s_component_types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) s_component_types[t.Name] = t;
				}
			}
			Type type;
			if (!s_component_types.TryGetValue(name, out type)) return null;
			GameObject go = new GameObject(type.Name, true);
			Fill(go.AddComponent(type), 0);
			return go;
		}

		/// <summary>Copies the object tree of original (its serialized fields, references inside the tree pointing into the copy) and brings it into the scene.</summary>
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			Engine.Walk(copy, true, go => go.m_is_asset = false);
			Engine.s_roots.Add(copy);
			Engine.ActiveChanged(copy, false);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, true);
			go.m_active_self = source.m_active_self;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in source.m_components)
				if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
			foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(c_fields))
					if (Serialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), f.GetValue(target), map));
		}

		static object CopyValue(object value, object current, Dictionary<Object, Object> map)
		{
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), null, map), i);
				return array;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(CopyValue(item, null, map));
				return list;
			}
			if (value == null || value is string || value.GetType().IsValueType) return value;
			// Other reference types keep the target's existing value, or share the source's object
			// if the target has none. Unity instead copies fields of serializable classes by
			// value.
			return current ?? value;
		}
	}

	public static class Resources
	{
		static Dictionary<string, string> s_files;
		static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		/// <summary>
		/// Paths are case-insensitive, relative to the Resources folder beside the binaries, without
		/// extension. TextAsset: that file; ScriptableObject: its JSON file; GameObject: a prefab
		/// (Assets.Prefab); Sprite, Texture2D, AudioClip: blank art. Null when there is none.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).Name + ":" + path.ToLowerInvariant();
			Object asset;
			// Loads are cached per type and lowercased path, null results included, so a file that
			// was missing at its first load stays null afterwards.
			if (s_loaded.TryGetValue(key, out asset)) return (T)asset;
			string file = Find(path);
			// A GameObject path is matched only by its last segment against component class names,
			// whatever the folder, unlike Unity, which loads the prefab asset stored at that path.
			if (typeof(T) == typeof(TextAsset)) asset = file == null ? null : new TextAsset(File.ReadAllBytes(file));
			else if (typeof(T) == typeof(GameObject)) asset = Assets.Prefab(Path.GetFileName(path));
			else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) asset = file == null ? null : (Object)JsonSerializer.Deserialize(File.ReadAllText(file), typeof(T), s_json);
			else asset = Assets.BlankArt(typeof(T));
			if (asset != null && !(asset is GameObject)) asset.name = Path.GetFileName(path);
			s_loaded[key] = asset;
			return (T)asset;
		}

		static string Find(string path)
		{
			if (s_files == null)
			{
				s_files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(root))
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
						s_files[Path.ChangeExtension(relative, null)] = file;
					}
			}
			string found;
			return s_files.TryGetValue(path.Replace('\\', '/'), out found) ? found : null;
		}
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8).ReadToEnd(); } }
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public int width { get; private set; }
		public int height { get; private set; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The pivot is not stored here, unlike Unity, whose Sprite keeps its pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
	}

	/// <summary>A fetch over file:// or http://, done at once.</summary>
	public class WWW
	{
		static HttpClient s_http = new HttpClient();

		public WWW(string url)
		{
			try
			{
				// The fetch blocks until it is done, whereas Unity's WWW runs asynchronously and
				// is read after isDone.
				bytes = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? File.ReadAllBytes(new Uri(url).LocalPath) : s_http.GetByteArrayAsync(url).Result;
			}
			catch (Exception e)
			{
				error = (e.InnerException ?? e).Message;
				bytes = new byte[0];
			}
		}

		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>Sized from a PNG header, else blank.</summary>
		public Texture2D texture
		{
			get
			{
				// Only width and height are read from the PNG header here; no pixels are decoded.
				if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return new Texture2D(Assets.BlankSize, Assets.BlankSize);
				return new Texture2D(BigEndian(16), BigEndian(20));
			}
		}

		int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
	}
}
