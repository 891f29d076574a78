// Instantiate of the engine stand-in: clones a GameObject hierarchy with its components' serialized fields,
// remapping references inside the clone to the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> tree = new List<GameObject>();
			source.transform.Walk(tree);
			foreach (GameObject g in tree)
			{
				Transform p = g.transform.parent;
				GameObject copy = new GameObject(g == source ? g.name + "(Clone)" : g.name);
				if (g.transform.GetType() != typeof(Transform)) copy.AddComponent(g.transform.GetType());
				map[g] = copy;
				map[g.transform] = copy.transform;
				if (g != source) copy.transform.SetParent((Transform)map[p], false);
				foreach (Component c in g.components)
					if (!(c is Transform))
					{
						Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
						copy.Attach(clone);
						map[c] = clone;
					}
			}
			foreach (GameObject g in tree)
			{
				GameObject copy = (GameObject)map[g];
				copy.tag = g.tag;
				copy.layer = g.layer;
				copy.active = g.active;
				foreach (Component c in g.components) CopyFields(c, map[c], map);
			}
			GameObject root = (GameObject)map[source];
			if (parent != null) root.transform.SetParent(parent, false);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (Scene.Live(root) && root.activeInHierarchy)
			{
				List<Component> all = new List<Component>();
				foreach (GameObject g in tree) all.AddRange(((GameObject)map[g]).components);
				Scene.Activate(all);
			}
			return (Object)map[original];
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
					if (TryValue(f.GetValue(from), map, out object value)) f.SetValue(to, value);
				}
			}
		}

		// Values Unity serializes (and delegates, rebound to the clone); false for other types, which keep the new instance's own value.
		static bool TryValue(object v, Dictionary<object, object> map, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (map.TryGetValue(v, out result)) return true;
			result = v;
			if (v is Object) return true;
			if (v is Delegate d)
			{
				result = null;
				foreach (Delegate part in d.GetInvocationList())
					result = Delegate.Combine((Delegate)result, part.Target != null && map.TryGetValue(part.Target, out object target)
						? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part);
				return true;
			}
			Type type = v.GetType();
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (TryValue(a.GetValue(i), map, out object item)) copy.SetValue(item, i);
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) copy.Add(TryValue(item, map, out object c) ? c : null);
				result = copy;
				return true;
			}
			if (type.Assembly == typeof(object).Assembly || !(type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly)) return false;
			result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			// Storing the copy in map lets fields that share one serializable object share one
			// copy in the clone; Unity's serializer, without SerializeReference, gives each field
			// its own copy.
			map[v] = result;
			CopyFields(v, result, map);
			return true;
		}
	}
}
