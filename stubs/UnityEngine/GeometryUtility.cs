// Stand-in for UnityEngine.GeometryUtility: the camera's view frustum as planes facing inward
// (left, right, bottom, top, near, far) and the box-against-planes test.
using System;

namespace UnityEngine
{
	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.rotation * Vector3.forward, r = t.rotation * Vector3.right, u = t.rotation * Vector3.up;
			// Always a perspective frustum; for an orthographic camera Unity gives parallel side
			// planes instead.
			float v = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
			float h = (float)Math.Atan(Math.Tan(v) * camera.aspect);
			float cv = (float)Math.Cos(v), sv = (float)Math.Sin(v), ch = (float)Math.Cos(h), sh = (float)Math.Sin(h);
			return new[]
			{
				new Plane(r * ch + f * sh, p),
				new Plane(-r * ch + f * sh, p),
				new Plane(u * cv + f * sv, p),
				new Plane(-u * cv + f * sv, p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(bounds.center) + reach < 0f) return false;
			}
			return true;
		}
	}
}
