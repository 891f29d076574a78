// Stand-in for UnityEngine.MonoBehaviour: the base of scripts, with Invoke and coroutines run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's InvokeRepeating, IsInvoking, StopCoroutine and string forms of StartCoroutine are
	/// not defined here.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool started;
		[NonSerialized] internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine);
			coroutines.Add(co);
			co.Resume();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear();
		}

		internal void RunTimers()
		{
			foreach (KeyValuePair<string, float> inv in invokes.ToArray())
			{
				if (destroyed) return;
				if (inv.Value > Time.time || !invokes.Remove(inv)) continue;
				Scene.Call(this, inv.Key);
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (destroyed) return;
				if (co.Ready) co.Resume();
			}
			coroutines.RemoveAll(co => co.done);
		}
	}
}
