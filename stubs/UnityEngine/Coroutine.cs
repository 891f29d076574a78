// Stand-in for UnityEngine's coroutine types: YieldInstruction, WaitForSeconds, Coroutine (a running IEnumerator).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int waitFrame;
		float waitUntil;
		Coroutine waitFor;

		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		internal bool Ready { get { return !done && (waitFor == null || waitFor.done) && Time.frameCount >= waitFrame && Time.time >= waitUntil; } }

		internal void Resume()
		{
			waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); done = true; return; }
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
				// Any other yielded value waits one frame; Unity gives some, such as
				// WaitForEndOfFrame and WaitForFixedUpdate, their own timing.
				waitFrame = Time.frameCount + 1;
				waitUntil = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
				waitFor = yielded as Coroutine;
				return;
			}
		}
	}
}
