// Stand-in for UnityEngine.Rigidbody: a body that falls and moves by its velocity each frame and
// comes to rest on the solid colliders below it (no rotation, no collisions sideways).
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		const float Friction = 0.6f;   // Unity's default physic material
		const float Lift = 0.1f;       // the ground ray starts this far above the bottom

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			if (isKinematic || dt <= 0f) return;
			if (useGravity) velocity += Physics.gravity * dt;
			Vector3 start = transform.position, target = start + velocity * dt;
			Collider own = GetComponent<Collider>();
			float foot = own != null ? own.bounds.min.y - start.y : 0f;
			if (velocity.y <= 0f && Physics.Ground(transform, new Vector3(target.x, start.y + foot + Lift, target.z),
				Lift + start.y - target.y + 0.001f, out float groundY))
			{
				target.y = groundY - foot;
				velocity.y = 0f;
				Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
				float speed = Math.Max(0f, flat.magnitude - Friction * -Physics.gravity.y * dt);
				velocity = flat.normalized * speed;
			}
			transform.position = target;
		}
	}
}
