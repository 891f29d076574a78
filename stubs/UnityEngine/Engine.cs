// Host-facing control of the engine stand-in (not Unity API): scenes, prefabs, script order, frames, input, logging.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static string resourcesFolder;
		static string dataPath;

		public static event Action<string> LogLine;

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { prefabBuilders[resourcesPath] = build; }

		internal static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject g)) return g;
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			bool wasBuildingPrefab = Scene.buildingPrefab;
			Scene.buildingPrefab = true;
			try { g = build(); }
			finally { Scene.buildingPrefab = wasBuildingPrefab; }
			prefabs[path] = g;
			return g;
		}

		public static void SetScriptOrder(params Type[] order) { Scene.scriptOrder = new List<Type>(order); }

		public static void LoadLevel(int index)
		{
			Scene.Clear();
			Application.level = index;
			Scene.building = true;
			try { scenes[index](); }
			finally { Scene.building = false; }
			Scene.Activate(new List<Component>(Scene.components));
		}

		public static void Reset()
		{
			Scene.Clear();
			scenes.Clear();
			prefabBuilders.Clear();
			prefabs.Clear();
			Scene.scriptOrder.Clear();
			Scene.pendingLevel = -1;
			Application.level = 0;
			Application.targetFrameRate = -1;
			Screen.SetResolution(1280, 800, true);
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
		}

		public static string PrefsFile { get; set; }

		public static string ResourcesFolder
		{
			get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { resourcesFolder = value; }
		}

		public static string DataPath
		{
			get { return dataPath ?? Path.Combine(AppContext.BaseDirectory, "Assets"); }
			set { dataPath = value; }
		}

		/// <summary>
		/// A targetFrameRate of zero or below, as Reset leaves it, steps exactly 1/60 s each frame;
		/// Unity treats -1 as the platform's default rate, with real frame times that vary.
		/// </summary>
		static float FrameTime { get { return 1f / (Application.targetFrameRate <= 0 ? 60 : Application.targetFrameRate); } }

		public static void Step()
		{
			float dt = FrameTime;
			Time.Advance(dt);
			Input.BeginFrame(dt);
			Scene.Frame();
		}

		public static void RunSeconds(float s)
		{
			for (float elapsed = 0f; elapsed < s - 1e-4f; elapsed += FrameTime) Step();
		}

		public static IEnumerable<GameObject> SceneObjects { get { return Scene.objects.FindAll(g => !g.destroyed); } }

		internal static void Log(string text) { LogLine?.Invoke(text); }

		public static void SetKey(string name, bool down) { Input.SetKey(name, down); }

		public static void MoveMouse(float dx, float dy) { Input.MoveMouse(dx, dy); }

		public static Vector3 MousePosition { get { return Input.mousePosition; } set { Input.mousePosition = value; } }

		public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase) { Input.SetTouch(fingerId, position, phase); }

		public static void EndTouch(int fingerId) { Input.EndTouch(fingerId); }
	}
}
