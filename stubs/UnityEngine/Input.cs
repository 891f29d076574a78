// Stand-in for UnityEngine.Input: keys, axes, mouse and touches as the host sets them through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> pressed = new HashSet<string>();
		static readonly HashSet<string> released = new HashSet<string>();
		static HashSet<string> frameHeld = new HashSet<string>();
		static HashSet<string> frameDown = new HashSet<string>();
		static HashSet<string> frameUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
		static float mouseDx, mouseDy, frameMouseX, frameMouseY;
		static readonly Dictionary<int, Touch> pendingTouches = new Dictionary<int, Touch>();
		static readonly List<Touch> frameTouches = new List<Touch>();

		public static Vector3 mousePosition { get; internal set; }

		internal static void SetKey(string name, bool down)
		{
			if (down && held.Add(name)) pressed.Add(name);
			if (!down && held.Remove(name)) released.Add(name);
		}

		internal static void MoveMouse(float dx, float dy) { mouseDx += dx; mouseDy += dy; }

		internal static void SetAxis(string axis, float value) { axes[axis] = value; }

		internal static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			pendingTouches.TryGetValue(fingerId, out Touch t);
			t.deltaPosition = phase == TouchPhase.Began ? Vector2.zero : position - t.position + t.deltaPosition;
			t.fingerId = fingerId;
			t.position = position;
			t.phase = phase;
			// Always 1 here; Unity counts quick successive taps of a finger.
			t.tapCount = 1;
			pendingTouches[fingerId] = t;
		}

		internal static void EndTouch(int fingerId)
		{
			Touch t = pendingTouches[fingerId];
			t.phase = TouchPhase.Ended;
			t.deltaPosition = Vector2.zero;
			pendingTouches[fingerId] = t;
		}

		internal static void BeginFrame(float dt)
		{
			frameDown = new HashSet<string>(pressed);
			frameUp = new HashSet<string>(released);
			frameHeld = new HashSet<string>(held);
			frameHeld.UnionWith(frameDown);
			pressed.Clear();
			released.Clear();
			frameMouseX = mouseDx;
			frameMouseY = mouseDy;
			mouseDx = mouseDy = 0f;
			Smooth("Horizontal", dt);
			Smooth("Vertical", dt);
			frameTouches.Clear();
			foreach (int id in new List<int>(pendingTouches.Keys))
			{
				Touch t = pendingTouches[id];
				t.deltaTime = dt;
				frameTouches.Add(t);
				if (t.phase == TouchPhase.Ended) { pendingTouches.Remove(id); continue; }
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				pendingTouches[id] = t;
			}
		}

		internal static void Reset()
		{
			held.Clear(); pressed.Clear(); released.Clear();
			frameHeld.Clear(); frameDown.Clear(); frameUp.Clear();
			axes.Clear(); smoothed.Clear();
			mouseDx = mouseDy = frameMouseX = frameMouseY = 0f;
			pendingTouches.Clear(); frameTouches.Clear();
			mousePosition = Vector3.zero;
		}

		static float KeyAxis(string axis)
		{
			if (axis == "Horizontal") return (GetKey("d") || GetKey("right") ? 1f : 0f) - (GetKey("a") || GetKey("left") ? 1f : 0f);
			return (GetKey("w") || GetKey("up") ? 1f : 0f) - (GetKey("s") || GetKey("down") ? 1f : 0f);
		}

		// Unity's default keyboard axes: sensitivity 3, gravity 3, snap to 0 on reversal.
		static void Smooth(string axis, float dt)
		{
			float target = KeyAxis(axis);
			smoothed.TryGetValue(axis, out float v);
			if (target != 0f && Math.Sign(target) != Math.Sign(v)) v = 0f;
			float step = 3f * dt;
			v = target == 0f ? (Math.Abs(v) <= step ? 0f : v - Math.Sign(v) * step) : Math.Max(-1f, Math.Min(1f, v + target * step));
			smoothed[axis] = v;
		}

		static float Strongest(float a, float b) { return Math.Abs(a) >= Math.Abs(b) ? a : b; }

		public static float GetAxis(string axisName)
		{
			// The summed MoveMouse deltas come back as they are, with none of the sensitivity
			// scaling that Unity's input settings apply to the mouse axes.
			if (axisName == "Mouse X") return frameMouseX;
			if (axisName == "Mouse Y") return frameMouseY;
			// An axis that was never set reads 0 here; Unity throws an ArgumentException for an
			// axis name not set up in its input settings.
			axes.TryGetValue(axisName, out float pad);
			return smoothed.TryGetValue(axisName, out float key) ? Strongest(key, pad) : pad;
		}

		public static float GetAxisRaw(string axisName)
		{
			axes.TryGetValue(axisName, out float pad);
			return axisName == "Horizontal" || axisName == "Vertical" ? Strongest(KeyAxis(axisName), pad) : GetAxis(axisName);
		}

		/// <summary>
		/// An unknown key name gives false here; Unity throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { return frameHeld.Contains(name); }
		public static bool GetKeyDown(string name) { return frameDown.Contains(name); }
		public static bool GetKeyUp(string name) { return frameUp.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(KeyNames.Of(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyNames.Of(key)); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(KeyNames.Of(key)); }

		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }

		public static int touchCount { get { return frameTouches.Count; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }
	}
}
