// Stands in for UnityEngine.Resources and UnityEngine.TextAsset. Prefabs are registered by the host
// (RegisterPrefab); text assets are read from Resources/<path>.txt next to the binaries; art that the
// stand-in does not have (textures, sprites, materials, audio clips) loads, when asked for by its type, as
// a blank placeholder of that type named after the path's last part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text) { m_Text = text ?? ""; }

		public string text { get { return m_Text; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		/// <summary>
		/// Host helper: Load(path) returns a prefab asset (outside the world); Instantiate of it runs
		/// `build` inside Engine.Build and returns the new root.
		/// </summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_Prefabs[path] = GameObject.CreatePrefab(LastPart(path), build);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			GameObject prefab;
			if (s_Prefabs.TryGetValue(path, out prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (File.Exists(file)) return Cached(path, typeof(TextAsset), () => new TextAsset(File.ReadAllText(file)));
				if (type == typeof(TextAsset)) return null;
			}
			// An untyped load finds nothing more (a missing prefab); a load of texture type gets a Texture2D.
			if (type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return null;
			if (type.IsAssignableFrom(typeof(Texture2D))) type = typeof(Texture2D);
			else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
			return Cached(path, type, () =>
			{
				Object o = (Object)Activator.CreateInstance(type);
				o.name = LastPart(path);
				return o;
			});
		}

		static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		static Object Cached(string path, Type type, Func<Object> make)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (!s_Loaded.TryGetValue(key, out o) || o == null)
			{
				o = make();
				s_Loaded[key] = o;
			}
			return o;
		}
	}
}
