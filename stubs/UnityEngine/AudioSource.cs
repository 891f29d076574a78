// Stand-in for UnityEngine.AudioSource: no sound device; it keeps what it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		// The stand-in's record of every clip started (Play and PlayOneShot), for tests.
		public List<AudioClip> playedClips = new List<AudioClip>();

		bool playing;
		float startTime;

		public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

		public void Play()
		{
			playing = true;
			startTime = Time.time;
			playedClips.Add(clip);
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale) { playedClips.Add(clip); }
	}
}
