using System;
using UnityEngine;

/// <summary>
/// Kick of one shot, handed to MotorMotionInput.ShakeCamera. force is the upward kick in degrees,
/// time the whole kick and return in seconds, returnNormalized the part of time (0..1) after which
/// the camera starts to come back, shakePart the part of force given as a random sideways kick.
/// </summary>
[Serializable]
public class Recoil
{
	public float force;
	public float time;
	public float returnNormalized;
	public float shakePart;

	public Recoil()
	{
		force = 1f;
		time = 0.25f;
		returnNormalized = 0.2f;
		shakePart = 0.3f;
	}
}
