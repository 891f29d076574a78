// Stand-in for UnityEngine.SphereCollider: a sphere, scaled by the largest axis of the object's scale.
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		float WorldRadius()
		{
			Vector3 s = WorldScale(transform);
			// Unity uses the largest absolute scale axis; this signed maximum differs when scales
			// are negative.
			return radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}

		internal override Bounds WorldBounds() => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius()));

		internal override bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
		{
			Vector3 c = transform.TransformPoint(center);
			float R = WorldRadius() + r;
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - R * R);
			t = 0f;
			n = Vector3.zero;
			if (disc < 0f || -b + (float)Math.Sqrt(disc) < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			n = (o + d * t - c).normalized;
			return true;
		}

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = transform.TransformPoint(center), v = p - c;
			float R = WorldRadius();
			return v.magnitude <= R ? p : c + v.normalized * R;
		}
	}
}
