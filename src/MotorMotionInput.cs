using System;
using UnityEngine;

/// <summary>
/// Player input to motion: movementVector (x sideways, y forward) drives the CharacterMotor
/// relative to the camera's yaw, and cameraVector (x yaw, y pitch, in degrees) turns the camera
/// rig. The rig is the scene's "PlayerCamera" and the pivot it is parented to (cameraHolder);
/// weapons aim along the pivot's forward.
/// </summary>
[Serializable]
public class MotorMotionInput : MonoBehaviour
{
	[NonSerialized]
	public static Transform cameraHolder;
	[NonSerialized]
	public static Transform cameraObject;
	[NonSerialized]
	public CharacterMotor motor;
	[NonSerialized]
	public NetPlayerStateMachine state;
	[NonSerialized]
	public Transform playerHead;
	[NonSerialized]
	public Vector3 movementVector;
	[NonSerialized]
	public Vector3 cameraVector;
	public bool fpsMode;
	public bool zoomed;
	[Header("Camera")]
	// The pivot stays outside the player's capsule, so the weapon rays cast from it miss the player.
	public Vector3 pivotOffset = new Vector3(0.5f, 1.6f, 0f);
	public float farDistance = 3f;
	public float nearDistance = 1.6f;
	public float zoomDistance = 0.8f;
	public float zoomSpeed = 8f;
	public float minPitch = -60f;
	public float maxPitch = 70f;
	public float turnSpeed = 10f;
	[NonSerialized]
	public Vector2 shakeOffset;
	[NonSerialized]
	public Vector2 shakeFrom;
	[NonSerialized]
	public Vector2 shakeTo;
	[NonSerialized]
	public float shakeTime;
	[NonSerialized]
	public float shakeReturn;
	[NonSerialized]
	public Timer shakeTimer;

	public virtual void Awake()
	{
		motor = GetComponent<CharacterMotor>();
		state = GetComponent<NetPlayerStateMachine>();
		playerHead = transform.Find("metarig/Hips/Spine/Spine1/Spine2/Neck/Head");
		cameraObject = GameObject.Find("PlayerCamera").transform;
		cameraHolder = cameraObject.parent;
		shakeTimer = new Timer();
		SetCameraRotation(transform.rotation);
	}

	public virtual void Update()
	{
		// Keyboard and stick together can pass 1; the length is capped so diagonals are not faster.
		Vector3 move = new Vector3(movementVector.x, 0, movementVector.y);
		if (move.magnitude > 1)
		{
			move = move.normalized;
		}
		Quaternion yaw = Quaternion.Euler(0, cameraVector.x, 0);
		motor.inputMoveDirection = yaw * move;
		if (motor.canControl)
		{
			// Aimed, close camera and FPS keep the body facing the camera, so it strafes; running
			// free turns the body toward the way it moves.
			if (zoomed || fpsMode || state.cameraIsLocked)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, yaw, Time.deltaTime * turnSpeed);
			}
			else if (move.sqrMagnitude > 0.01f)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(motor.inputMoveDirection), Time.deltaTime * turnSpeed);
			}
		}
	}

	public virtual void LateUpdate()
	{
		// In far mode CameraDisaim only calls FreeRun, so the zoom is dropped here once the state
		// is no longer aimed.
		if (zoomed && !state.aimed)
		{
			zoomed = false;
		}
		cameraVector.y = Mathf.Clamp(cameraVector.y, minPitch, maxPitch);
		UpdateShake();
		cameraHolder.rotation = Quaternion.Euler(cameraVector.y + shakeOffset.x, cameraVector.x + shakeOffset.y, 0);
		cameraHolder.position = transform.position + Quaternion.Euler(0, cameraVector.x, 0) * pivotOffset;
		FPSCameraMovement();
		float distance = zoomed ? zoomDistance : (state.cameraIsLocked ? nearDistance : farDistance);
		if (fpsMode)
		{
			distance = 0;
		}
		cameraObject.localPosition = Vector3.Lerp(cameraObject.localPosition, new Vector3(0, 0, -distance), Time.deltaTime * zoomSpeed);
	}

	public virtual void FPSCameraMovement()
	{
		if (fpsMode)
		{
			cameraHolder.position = playerHead.position;
		}
	}

	public virtual void SetCameraRotation(Quaternion rot)
	{
		Vector3 euler = rot.eulerAngles;
		// Pitch is kept in -180..180 so the clamp in LateUpdate works on it.
		cameraVector = new Vector3(euler.y, euler.x > 180 ? euler.x - 360 : euler.x, 0);
		cameraHolder.rotation = Quaternion.Euler(cameraVector.y, cameraVector.x, 0);
	}

	public virtual void GetNear()
	{
		zoomed = true;
	}

	public virtual void GetNearNoZoom()
	{
		// The close distance itself follows state.cameraIsLocked in LateUpdate.
		zoomed = false;
	}

	/// <summary>
	/// Recoil: the aim kicks up by force (and sideways by up to force * shakePart) until
	/// returnNormalized of time has passed, then comes back over the rest of time. A new kick
	/// starts from where the last one is.
	/// </summary>
	public virtual void ShakeCamera(float force, float time, float returnNormalized, float shakePart)
	{
		shakeFrom = shakeOffset;
		shakeTo = shakeOffset + new Vector2(-force, UnityEngine.Random.Range(-force, force) * shakePart);
		shakeTime = time;
		shakeReturn = returnNormalized;
		shakeTimer.Reset();
	}

	public virtual void UpdateShake()
	{
		float t = shakeTimer.Seconds();
		float kick = shakeTime * shakeReturn;
		if (t >= shakeTime)
		{
			shakeOffset = Vector2.zero;
		}
		else if (t < kick)
		{
			shakeOffset = Vector2.Lerp(shakeFrom, shakeTo, t / kick);
		}
		else
		{
			shakeOffset = Vector2.Lerp(shakeTo, Vector2.zero, (t - kick) / (shakeTime - kick));
		}
	}
}
