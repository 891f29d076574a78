/*
 * Copies this object's world rotation into the public rot field every frame.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Qtest : MonoBehaviour {
	public Quaternion rot;

	public virtual void Update() {
		rot = transform.rotation;
	}

	public void Main() {
	}

}
