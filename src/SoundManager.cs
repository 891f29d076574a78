/*
 * Plays randomly chosen clips from per-event arrays through one AudioSource. While autoplaySteps
 * is set, Update repeats footsteps on a timer, and hurt sounds are limited to one per second.
 */
using Boo.Lang.Runtime;
using UnityEngine;
[System.Serializable]
public class SoundManager : MonoBehaviour
{
	public AudioSource audioSrc;

	public AudioClip[] steps;

	public AudioClip[] knifeSounds;

	public AudioClip[] playerHurtSounds;

	public AudioClip[] punchSounds;

	public AudioClip[] playerDeathSounds;

	[System.NonSerialized]
	public bool autoplaySteps;

	[System.NonSerialized]
	public Timer stepTimer;

	[System.NonSerialized]
	public float stepDelay = 1f;

	/// <summary>
	/// Footstep volume is stepVolume × volumeChange × stepVolumeBoost; the defaults give 0.2.
	/// </summary>
	public float stepVolume = 0.2f;

	public float volumeChange = 1f;

	public float stepVolumeBoost = 1f;

	[System.NonSerialized]
	public Timer lastHitSound;

	public virtual void Start()
	{
		audioSrc = gameObject.GetComponent<AudioSource>();
		stepTimer = new Timer();
		lastHitSound = new Timer();
	}

	public virtual void Update()
	{
		if (autoplaySteps)
			AutoplaySteps();
	}

	public virtual void AutoplaySteps()
	{
		// A call that finds no timer only creates it; steps start on later frames once stepDelay
		// has passed.
		if (stepTimer == null)
			stepTimer = new Timer();
		else
			if (stepTimer.Seconds() > stepDelay)
			{
				stepTimer.Reset();
				PlayRandomStep();
			}
	}

	public virtual void PlayRandomStep()
	{
		// Random.Range with ints excludes the upper bound, so the index stays inside the array.
		audioSrc.PlayOneShot(steps[UnityEngine.Random.Range(0, steps.Length)], stepVolume * volumeChange * stepVolumeBoost);
	}

	public virtual void PlayRandomKnifeSound()
	{
		audioSrc.PlayOneShot(knifeSounds[UnityEngine.Random.Range(0, knifeSounds.Length)]);
	}

	public virtual void PlayRandomPunchSound()
	{
		audioSrc.PlayOneShot(punchSounds[UnityEngine.Random.Range(0, punchSounds.Length)]);
	}

	public virtual void PlayerHitSound()
	{
		int value = UnityEngine.Random.Range(0, playerHurtSounds.Length);
		// An empty array plays nothing, and a hit less than one second after the last played one
		// is dropped.
		if (playerHurtSounds.Length > 0 && lastHitSound.Seconds() > 1)
		{
			audioSrc.PlayOneShot(playerHurtSounds[value]);
			lastHitSound.Reset();
		}
	}

	public virtual void PlayerDeathSound()
	{
		int value = UnityEngine.Random.Range(0, playerDeathSounds.Length);
		if (playerDeathSounds.Length > 0)
		{
			// Stopping the source first cuts off whatever it was playing, so the death sound is
			// heard alone.
			audioSrc.Stop();
			audioSrc.PlayOneShot(playerDeathSounds[value]);
		}
	}
}
