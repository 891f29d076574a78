// Stand-in for UnityScript.Lang.Array, the old UnityScript runtime's growable untyped array.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly ArrayList items = new ArrayList();

		public int length => items.Count;

		public object this[int index] => items[index];

		public void Add(object value) { items.Add(value); }

		public int Push(object value) { items.Add(value); return items.Count; }

		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}
	}
}
