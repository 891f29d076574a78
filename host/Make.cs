using System;
using UnityEngine;

/// Builds scene objects the way the engine's editor would lay them out.
public static class Make
{
	/// A new object under parent (null: a root) at the local position, with components of the given types.
	public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent);
		go.transform.localPosition = localPosition;
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		return Obj(name, parent, Vector3.zero, components);
	}

	/// The component of type T on go, added when missing.
	public static T Get<T>(GameObject go) where T : Component
	{
		T c = go.GetComponent<T>();
		return c != null ? c : go.AddComponent<T>();
	}
}
