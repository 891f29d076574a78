using System;
using UnityEngine;

/// <summary>
/// The level's music (a child of "_global" with an AudioSource): the ambient clip plays until a
/// wave starts the action clip.
/// </summary>
[Serializable]
public class MusicPlayer : MonoBehaviour
{
	public AudioClip ambientMusic;
	public AudioClip actionMusic;
	[NonSerialized]
	public AudioSource audioSrc;

	public virtual void Awake()
	{
		audioSrc = GetComponent<AudioSource>();
	}

	public virtual void StartActionMusic()
	{
		audioSrc.clip = actionMusic;
		audioSrc.Play();
	}

	public virtual void StopActionMusic()
	{
		audioSrc.clip = ambientMusic;
		audioSrc.Play();
	}
}
