// Stand-in for UnityEngine.CharacterController: an upright capsule moved by Move; it does not sink
// below the top of the solid colliders under it (walls are not tested).
namespace UnityEngine
{
	public class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public float stepOffset = 0.3f;

		Vector3 lastVelocity;
		CollisionFlags lastFlags;

		public Vector3 velocity => lastVelocity;
		public bool isGrounded => (lastFlags & CollisionFlags.Below) != 0;
		public CollisionFlags collisionFlags => lastFlags;

		internal override Bounds WorldBounds() => CapsuleCollider.CapsuleBounds(this, center, radius, height, 1);
		internal override Vector3 ClosestPoint(Vector3 p) => CapsuleCollider.CapsuleClosest(this, center, radius, height, 1, p);
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n) =>
			CapsuleCollider.CapsuleCast(this, center, radius, height, 1, o, d, r, out t, out n);

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position, target = start + motion;
			float foot = WorldBounds().min.y - start.y;
			lastFlags = CollisionFlags.None;
			// Only zero or downward motion tests for ground; an upward move passes through
			// ceilings and never sets Above, unlike Unity's Move.
			if (motion.y <= 0f)
			{
				Vector3 origin = new Vector3(target.x, start.y + foot + stepOffset, target.z);
				if (Physics.Ground(transform, origin, stepOffset - motion.y + 0.001f, out float groundY))
				{
					target.y = groundY - foot;
					lastFlags = CollisionFlags.Below;
				}
			}
			transform.position = target;
			lastVelocity = Time.deltaTime > 0f ? (target - start) / Time.deltaTime : Vector3.zero;
			return lastFlags;
		}
	}
}
