// Stand-in for UnityEngine.CapsuleCollider: a capsule along X, Y or Z (direction 0, 1, 2);
// casts test its world bounds, overlaps its segment and radius.
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Bounds WorldBounds() => CapsuleBounds(this, center, radius, height, direction);
		internal override Vector3 ClosestPoint(Vector3 p) => CapsuleClosest(this, center, radius, height, direction, p);

		// World segment ends and radius of a capsule shape on collider c.
		internal static void Segment(Collider c, Vector3 center, float radius, float height, int direction,
			out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = WorldScale(c.transform);
			Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
			r = radius * (direction == 0 ? Math.Max(s.y, s.z) : direction == 2 ? Math.Max(s.x, s.y) : Math.Max(s.x, s.z));
			float half = Math.Max(height * s[direction] * 0.5f - r, 0f);
			Vector3 mid = c.transform.TransformPoint(center), along = c.transform.rotation * axis * half;
			a = mid - along;
			b = mid + along;
		}

		internal static Bounds CapsuleBounds(Collider c, Vector3 center, float radius, float height, int direction)
		{
			Segment(c, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
			Vector3 lo = Vector3.Min(a, b) - Vector3.one * r, hi = Vector3.Max(a, b) + Vector3.one * r;
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}

		internal static Vector3 CapsuleClosest(Collider c, Vector3 center, float radius, float height, int direction, Vector3 p)
		{
			Segment(c, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
			Vector3 ab = b - a;
			float k = ab.sqrMagnitude < 1e-12f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
			Vector3 q = a + ab * k, v = p - q;
			return v.magnitude <= r ? p : q + v.normalized * r;
		}
	}
}
