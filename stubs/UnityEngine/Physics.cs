// Stand-in for UnityEngine.Physics: plain geometric queries over the enabled colliders of the
// loaded scene's active objects (no physics engine), and the per-frame trigger check.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool queriesHitTriggers = true;

		internal static List<Collider> Colliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects)
			{
				if (((1 << go.layer) & layerMask) == 0 || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled && (queriesHitTriggers || !c.isTrigger)) list.Add(c);
			}
			return list;
		}

		// Slab test of the ray o + d t against a box; t < 0 when o is inside.
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 n)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			t = 0f;
			n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin)
				{
					tmin = t1;
					n = Vector3.zero;
					n[i] = d[i] > 0f ? -1f : 1f;
				}
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			t = tmin;
			return true;
		}

		// All colliders a sphere of radius r (0: a ray) meets from origin along direction within
		// maxDistance. A ray starting inside a collider misses it; a sphere cast reports it at 0.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, float r, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits;
			foreach (Collider c in Colliders(layerMask))
			{
				if (!c.Cast(origin, d, r, out float t, out Vector3 n)) continue;
				if (t < 0f)
				{
					if (r <= 0f) continue;
					hits.Add(new RaycastHit { m_Collider = c, m_Point = c.ClosestPoint(origin), m_Normal = -d });
				}
				else if (t <= maxDistance)
					hits.Add(new RaycastHit { m_Collider = c, m_Point = origin + d * t - n * r, m_Normal = n, m_Distance = t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, 0f, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) =>
			Linecast(start, end, out _, layerMask);

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
			Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Colliders(layerMask).FindAll(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();

		// The capsule is swept as spheres placed along point1..point2 at most a radius apart.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction,
			float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			int steps = Math.Max(1, (int)Math.Ceiling((point2 - point1).magnitude / Math.Max(radius, 0.01f)));
			var best = new Dictionary<Collider, RaycastHit>();
			for (int i = 0; i <= steps; i++)
				foreach (RaycastHit h in Cast(Vector3.Lerp(point1, point2, (float)i / steps), direction, maxDistance, radius, layerMask))
					if (!best.TryGetValue(h.collider, out RaycastHit old) || h.distance < old.distance) best[h.collider] = h;
			var all = new List<RaycastHit>(best.Values);
			all.Sort((a, b) => a.distance.CompareTo(b.distance));
			return all.ToArray();
		}

		// Highest top of the solid colliders outside 'self' under a downward ray from origin within maxDistance.
		internal static bool Ground(Transform self, Vector3 origin, float maxDistance, out float groundY)
		{
			groundY = float.NegativeInfinity;
			foreach (Collider c in Colliders(AllLayers))
			{
				if (c.isTrigger || InHierarchy(c.transform, self)) continue;
				if (c.Cast(origin, Vector3.down, 0f, out float t, out Vector3 n) && t >= 0f && t <= maxDistance)
					groundY = Math.Max(groundY, origin.y - t);
			}
			return groundY > float.NegativeInfinity;
		}

		static bool InHierarchy(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root) return true;
			return false;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Called by the engine each frame: OnTriggerEnter to both sides of each new overlap of an
		// enabled trigger with an enabled collider of another object.
		internal static void ProcessTriggers()
		{
			List<Collider> all = Colliders(AllLayers);
			var bounds = all.ConvertAll(c => c.bounds);
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				if (!all[i].isTrigger) continue;
				for (int j = 0; j < all.Count; j++)
				{
					Collider trigger = all[i], other = all[j];
					if (other.gameObject == trigger.gameObject || !Overlap(bounds[i], bounds[j])) continue;
					if (other.isTrigger && now.Contains((other, trigger))) continue;
					now.Add((trigger, other));
					if (!touching.Contains((trigger, other)) && !touching.Contains((other, trigger)))
						entered.Add((trigger, other));
				}
			}
			touching = now;
			foreach ((Collider trigger, Collider other) in entered)
			{
				if (trigger) trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
				if (other) other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
