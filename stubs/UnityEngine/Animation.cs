// Stand-in for the legacy Animation component: named clip states whose time, weight and events advance with the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// States here only keep time, weight and the enabled flag, and fire clip events; no transform
	/// is moved, unlike Unity, which samples each playing clip onto the object's transforms.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(clip, newName));
		}

		public bool isPlaying { get { return states.Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) if (s != state && s.layer == state.layer) s.Stop();
			state.FadeTo(1f, 0f, false);
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null) return;
			foreach (AnimationState s in states) if (s != state && s.layer == state.layer && s.enabled) s.FadeTo(0f, fadeLength, true);
			state.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state != null) state.FadeTo(targetWeight, fadeLength, targetWeight <= 0f);
		}

		public void Stop() { foreach (AnimationState s in states) s.Stop(); }

		public void Stop(string name) { this[name]?.Stop(); }

		internal override void EngineUpdate()
		{
			foreach (AnimationState s in states.ToArray()) if (s.enabled) s.Advance(Time.deltaTime, gameObject);
		}
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		List<Transform> mixingTransforms = new List<Transform>();
		float targetWeight, fadeSpeed;
		bool stopWhenFaded;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			wrapMode = clip.wrapMode;
		}

		public string name { get; set; }
		public float length { get { return clip.length; } }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }

		/// <summary>
		/// Mixing transforms are only stored in this stub; in Unity they limit the state to
		/// animating that transform and its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { mixingTransforms.Add(mix); }

		internal void Stop()
		{
			enabled = false;
			weight = 0f;
			time = 0f;
		}

		internal void FadeTo(float target, float fade, bool stopAtZero)
		{
			if (!stopAtZero) enabled = true;
			targetWeight = target;
			stopWhenFaded = stopAtZero;
			fadeSpeed = fade > 0f ? System.Math.Abs(target - weight) / fade : float.PositiveInfinity;
			if (fade <= 0f) Settle();
		}

		void Settle()
		{
			weight = targetWeight;
			if (stopWhenFaded && weight <= 0f) Stop();
		}

		internal void Advance(float dt, GameObject owner)
		{
			if (weight != targetWeight)
			{
				float step = fadeSpeed * dt;
				if (System.Math.Abs(targetWeight - weight) <= step) Settle();
				else weight += weight < targetWeight ? step : -step;
				if (!enabled) return;
			}
			float from = time;
			time += dt * speed;
			// PingPong wraps like Loop in this stub, always running forward from the start, while
			// Unity plays every other pass backwards.
			bool loops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
			if (!loops && time >= length)
			{
				Fire(from, length, owner);
				if (wrapMode == WrapMode.ClampForever) time = length;
				else Stop();
				return;
			}
			if (loops && length > 0f && time >= length)
			{
				Fire(from, length, owner);
				time %= length;
				from = 0f;
			}
			Fire(from, time, owner);
		}

		void Fire(float from, float to, GameObject owner)
		{
			// Events are sent by function name only, with no argument, while Unity also passes the
			// event's parameter to a receiving method that takes one.
			foreach (AnimationEvent e in clip.events)
				if (e.time > from && e.time <= to || e.time == 0f && from == 0f && to > 0f) owner.SendMessage(e.functionName);
		}
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return clipEvents.ToArray(); } }

		public void AddEvent(AnimationEvent evt) { clipEvents.Add(evt); }
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public struct Keyframe
	{
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
		public float time { get; set; }
		public float value { get; set; }
	}

	// Evaluated with straight lines between keys (Unity's curves are smooth), held flat outside them.
	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
					return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
}
