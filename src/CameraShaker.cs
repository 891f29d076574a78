/*
 * Rocks the camera's local pitch back and forth around its starting rotation, with amplitude
 * scaled by how far the player moved during the last frame. Start captures the rest rotation and
 * begins the first shake; each Update measures player movement and runs currentAction, which
 * cycles Shake, Shaking and ShakingBack without end.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraShaker : MonoBehaviour {
	public Quaternion defaultRotation;
	public Quaternion qRot;
	public float shakeMultiplier = 1;
	public delegate void action();
	[NonSerialized]
	public action currentAction;
	public Timer lastShakeTimer;
	public float shakeTime = 2;
	public float velocity;
	public Vector3 lastPos;
	public GameObject player;
	
	public CameraShaker () {
		currentAction = Wait;
	}
	
	public virtual void Start () {
		defaultRotation = transform.localRotation;
		lastShakeTimer = new Timer();
		
		// NetLevelControl.player must already be set when Start runs.
		player = NetLevelControl.player;
		lastPos = player.transform.position;
		
		Shake();
	}
	
	public virtual void Wait () {
		
	}
	
	public virtual void Update () {
		
		velocity = Vector3.Distance(player.transform.position, lastPos);
		
		lastPos = player.transform.position;
		
		// Pressing the L key starts a new shake at once.
		if(Input.GetKeyDown("l"))
			Shake();
			
		currentAction();
	}
	
	public virtual void Shake () { 
		float randRotVal = UnityEngine.Random.Range(-0.1f, 0.1f);
		
		// Example: a random value of 0.05, multiplier 1 and 0.2 units of movement give a 0.01
		// degree pitch offset; a stationary player gives none.
		float multiplier = shakeMultiplier*velocity;
		
		randRotVal *= multiplier;
		
		Vector3 rotVector = defaultRotation.eulerAngles + new Vector3(randRotVal, 0, 0);
		
		qRot = Quaternion.Euler (rotVector.x, rotVector.y, rotVector.z);
		
		lastShakeTimer.Reset();
		
		currentAction = Shaking;
	}
	public virtual void Shaking () {
		
		if(lastShakeTimer.Seconds() < shakeTime)
			transform.localRotation = Quaternion.Lerp(defaultRotation, qRot, lastShakeTimer.Seconds()/shakeTime);
		else {
			lastShakeTimer.Reset();
			currentAction = ShakingBack;
		}
	}
	public virtual void ShakingBack () {
		if(lastShakeTimer.Seconds() < shakeTime)
			transform.localRotation = Quaternion.Lerp(qRot, defaultRotation, lastShakeTimer.Seconds()/shakeTime);
		else
			Shake();
	}
}
