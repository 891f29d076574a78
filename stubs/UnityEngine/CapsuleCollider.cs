// Stand-in for UnityEngine.CapsuleCollider: a capsule along X, Y or Z (direction 0, 1, 2);
// casts and overlaps test its segment and radius.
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
		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n) =>
			CapsuleCast(this, center, radius, height, direction, o, d, r, out t, out n);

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

		// Cast of a sphere of radius r from o along the unit direction d against the capsule: the
		// first meeting with its side or either end sphere; t < 0 when o starts within.
		internal static bool CapsuleCast(Collider c, Vector3 center, float radius, float height, int direction,
			Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
		{
			Segment(c, center, radius, height, direction, out Vector3 a, out Vector3 b, out float R);
			R += r;
			t = float.PositiveInfinity;
			n = Vector3.zero;
			Vector3 ab = b - a;
			if ((SegmentPoint(a, b, o) - o).magnitude <= R)
			{
				t = -1f;
				return true;
			}
			float len = ab.magnitude;
			if (len > 1e-6f)
			{
				// The side: the ray's and the start's parts across the axis come within R.
				Vector3 u = ab / len, dp = d - u * Vector3.Dot(d, u), op = o - a - u * Vector3.Dot(o - a, u);
				float A = dp.sqrMagnitude, B = Vector3.Dot(op, dp), disc = B * B - A * (op.sqrMagnitude - R * R);
				if (A > 1e-12f && disc >= 0f)
				{
					float ts = (-B - (float)Math.Sqrt(disc)) / A, s = Vector3.Dot(o + d * ts - a, u);
					if (ts >= 0f && s >= 0f && s <= len)
					{
						t = ts;
						n = (op + dp * ts).normalized;
					}
				}
			}
			foreach (Vector3 e in new[] { a, b })
			{
				Vector3 oe = o - e;
				float B = Vector3.Dot(oe, d), disc = B * B - (oe.sqrMagnitude - R * R);
				if (disc < 0f) continue;
				float te = -B - (float)Math.Sqrt(disc);
				if (te >= 0f && te < t)
				{
					t = te;
					n = (o + d * te - e).normalized;
				}
			}
			return t < float.PositiveInfinity;
		}

		static Vector3 SegmentPoint(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			return a + ab * (ab.sqrMagnitude < 1e-12f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude));
		}

		internal static Vector3 CapsuleClosest(Collider c, Vector3 center, float radius, float height, int direction, Vector3 p)
		{
			Segment(c, center, radius, height, direction, out Vector3 a, out Vector3 b, out float r);
			Vector3 q = SegmentPoint(a, b, p), v = p - q;
			return v.magnitude <= r ? p : q + v.normalized * r;
		}
	}
}
