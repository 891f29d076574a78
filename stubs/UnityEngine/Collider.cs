// Stand-in for UnityEngine.Collider: a shape on an object that Physics queries and triggers test.
// Shapes are worked from the transform's position, rotation and scale; casts use the world
// axis-aligned bounds except where a shape overrides them.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;

		public Bounds bounds => WorldBounds();

		internal abstract Bounds WorldBounds();

		// Cast of a sphere of radius r from o along the unit direction d: t < 0 when o starts inside.
		internal virtual bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
		{
			Bounds b = WorldBounds();
			return Physics.RayBox(o, d, b.min - Vector3.one * r, b.max + Vector3.one * r, out t, out n);
		}

		internal virtual Vector3 ClosestPoint(Vector3 p) => Vector3.Min(Vector3.Max(p, bounds.min), bounds.max);

		internal static Vector3 WorldScale(Transform t)
		{
			Vector3 s = t.lossyScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
	}
}
