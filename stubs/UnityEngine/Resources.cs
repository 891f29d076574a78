// Stand-in for UnityEngine.Resources: text files from Engine.ResourcesFolder, prefabs the host registers, art placeholders
// (a sound is a silent clip of one second).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, null); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject prefab = Engine.Prefab(path);
				if (prefab != null || type == typeof(GameObject)) return prefab;
			}
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
			{
				string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path));
				string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
				if (files.Length > 0) return new TextAsset(File.ReadAllText(files[0])) { name = Path.GetFileName(path) };
				if (type == typeof(TextAsset)) return null;
			}
			string name = Path.GetFileName(path);
			// A sprite, clip or texture is made up for any path, so these types never give null
			// here, while Unity returns null when no asset exists at the path.
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (type == typeof(AudioClip) || (type == null || type == typeof(Object)) && path.StartsWith("Sounds/")) return new AudioClip { name = name, length = 1f };
			if (type == typeof(Texture2D) || type == typeof(Texture) || (type == null || type == typeof(Object)) && path.StartsWith("Textures/")) return new Texture2D { name = name };
			return null;
		}
	}
}
