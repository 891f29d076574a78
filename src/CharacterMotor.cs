using System;
using UnityEngine;

/// <summary>
/// Moves the player's CharacterController toward inputMoveDirection at the speeds of movement,
/// with gravity. Without control the input is ignored but the player still falls.
/// </summary>
[Serializable]
public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public CharacterMotorMovement movement = new CharacterMotorMovement();
	[NonSerialized]
	public Vector3 inputMoveDirection = Vector3.zero;
	[NonSerialized]
	public CharacterController controller;

	public virtual void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	public virtual void Update()
	{
		Vector3 desired = Vector3.zero;
		if (canControl)
		{
			// Speeds are per axis of the body: forward or backwards on z, sideways on x.
			Vector3 local = transform.InverseTransformDirection(inputMoveDirection);
			local.x *= movement.maxSidewaysSpeed;
			local.z *= local.z > 0 ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
			local.y = 0;
			desired = transform.TransformDirection(local);
		}
		Vector3 horizontal = new Vector3(movement.velocity.x, 0, movement.velocity.z);
		horizontal = Vector3.MoveTowards(horizontal, desired, movement.maxAcceleration * Time.deltaTime);
		// On the ground a small push down keeps the controller grounded; in the air gravity adds up
		// to maxFallSpeed.
		float fall = controller.isGrounded ? -movement.gravity * Time.deltaTime : Mathf.Max(movement.velocity.y - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);
		movement.velocity = new Vector3(horizontal.x, fall, horizontal.z);
		controller.Move(movement.velocity * Time.deltaTime);
	}

	[Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 5f;
		public float maxSidewaysSpeed = 5f;
		public float maxBackwardsSpeed = 5f;
		public float maxAcceleration = 30f;
		public float gravity = 10f;
		public float maxFallSpeed = 20f;
		[NonSerialized]
		public Vector3 velocity;
	}
}
