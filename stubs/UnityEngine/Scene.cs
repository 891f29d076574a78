// The scene runtime of the engine stand-in: live objects, lifecycle calls by reflection, the frame loop, deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static bool building;
		internal static bool buildingPrefab;
		internal static List<Type> scriptOrder = new List<Type>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static int pendingLevel = -1;
		static long seq;
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static bool Live(GameObject g) { return g.inScene && !building && !g.destroyed; }

		internal static void Register(Component c)
		{
			c.seq = seq++;
			components.Add(c);
		}

		static int Rank(Component c)
		{
			for (int i = 0; i < scriptOrder.Count; i++) if (scriptOrder[i].IsInstanceOfType(c)) return i;
			return int.MaxValue;
		}

		static List<Component> Ordered(IEnumerable<Component> list)
		{
			return list.OrderBy(Rank).ThenBy(c => c.seq).ToList();
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (!methods.TryGetValue(key, out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(All))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetParameters().Length == m.GetParameters().Length)) list.Add(m);
				methods[key] = found = list.ToArray();
			}
			return found;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				// Any message that returns an IEnumerator becomes a coroutine here, Update and
				// Awake included, while Unity runs only such methods as Start or collision
				// messages as coroutines.
				if (result is IEnumerator routine) mb.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogError(e.ToString()); }
		}

		internal static void Call(Component c, string name)
		{
			if (!(c is MonoBehaviour mb)) return;
			foreach (MethodInfo m in Methods(c.GetType(), name))
				if (m.GetParameters().Length == 0) { Invoke(mb, m, null); return; }
		}

		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] found = Methods(mb.GetType(), name);
			if (found.Length == 0) return false;
			MethodInfo m = Array.Find(found, x => x.GetParameters().Length == 1) ?? found[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) { Invoke(mb, m, null); return true; }
			Type pt = ps[0].ParameterType;
			object arg = value == null || pt.IsInstanceOfType(value) || !(value is IConvertible) ? value : Convert.ChangeType(value, pt);
			Invoke(mb, m, new[] { arg });
			return true;
		}

		internal static void Activate(List<Component> list)
		{
			List<Component> sorted = Ordered(list);
			foreach (Component c in sorted)
			{
				if (c.awakened || c.destroyed || !c.go.activeInHierarchy) continue;
				c.awakened = true;
				Call(c, "Awake");
			}
			foreach (Component c in sorted)
				if (c is Behaviour b && b.enabled && c.awakened && !c.destroyed && c.go.activeInHierarchy) Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.enableCalled) return;
			b.enableCalled = true;
			Call(b, "OnEnable");
		}

		internal static void Disable(Component c, bool deactivated)
		{
			if (deactivated && c is MonoBehaviour mb) mb.StopAllCoroutines();
			if (!c.enableCalled) return;
			c.enableCalled = false;
			Call(c, "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject g)
			{
				List<GameObject> tree = new List<GameObject>();
				g.transform.Walk(tree);
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray()) Disable(c, true);
				foreach (GameObject x in tree) foreach (Component c in x.components.ToArray()) if (c.awakened) Call(c, "OnDestroy");
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				foreach (GameObject x in tree)
				{
					foreach (Component c in x.components) c.destroyed = true;
					x.destroyed = true;
					objects.RemoveAll(o => ReferenceEquals(o, x));
				}
				components.RemoveAll(c => c.destroyed);
			}
			else if (obj is Component c)
			{
				Disable(c, true);
				if (c.awakened) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.RemoveAll(x => ReferenceEquals(x, c));
				components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else obj.destroyed = true;
		}

		internal static void Clear()
		{
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
			objects.Clear();
			components.Clear();
			destroys.Clear();
		}

		/// <summary>
		/// FixedUpdate is never called here, and rigidbody movement and trigger messages come after
		/// LateUpdate, while Unity runs physics in its fixed step before Update.
		/// </summary>
		internal static void Frame()
		{
			List<Component> scripts = Ordered(components.FindAll(c => c is MonoBehaviour));
			foreach (Component c in scripts)
				if (Runs(c) && !((MonoBehaviour)c).started) { ((MonoBehaviour)c).started = true; Call(c, "Start"); }
			foreach (Component c in scripts) if (Runs(c) && ((MonoBehaviour)c).started) Call(c, "Update");
			foreach (Component c in scripts) if (!c.destroyed) ((MonoBehaviour)c).RunTimers();
			foreach (Component c in scripts) if (Runs(c) && ((MonoBehaviour)c).started) Call(c, "LateUpdate");
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate();
			Physics.ProcessTriggers();
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
				if (d.Value <= Time.time && destroys.Remove(d)) DestroyNow(d.Key);
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Engine.LoadLevel(level);
			}
		}

		static bool Runs(Component c) { return !c.destroyed && c.awakened && ((Behaviour)c).enabled && c.go.activeInHierarchy; }
	}
}
