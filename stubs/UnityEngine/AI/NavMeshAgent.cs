// Stand-in for UnityEngine.AI.NavMeshAgent: no navigation mesh; the agent walks straight toward
// its destination on the XZ plane at its speed, turning to face it, until stoppingDistance.
using System;

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120f;
		public float stoppingDistance;
		public bool isStopped;

		Vector3 target;
		bool pathSet;
		Vector3 currentVelocity;

		public Vector3 destination { get => pathSet ? target : transform.position; set => SetDestination(value); }
		public bool hasPath => pathSet;
		/// <summary>
		/// Always false in this stub, which sets the path at once; Unity computes paths
		/// asynchronously and reports true until one is ready.
		/// </summary>
		public bool pathPending => false;
		public Vector3 velocity => currentVelocity;
		public float remainingDistance => pathSet ? Flat(target - transform.position).magnitude : 0f;

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

		bool OnNavMesh(string call)
		{
			if (enabled && gameObject.activeInHierarchy) return true;
			Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
			return false;
		}

		public bool SetDestination(Vector3 point)
		{
			if (!OnNavMesh("SetDestination")) return false;
			target = point;
			pathSet = true;
			return true;
		}

		public void Stop()
		{
			if (!OnNavMesh("Stop")) return;
			isStopped = true;
			currentVelocity = Vector3.zero;
		}

		public void Resume()
		{
			if (OnNavMesh("Resume")) isStopped = false;
		}

		internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			Vector3 to = Flat(target - transform.position);
			float dist = to.magnitude;
			if (!pathSet || isStopped || dt <= 0f || dist <= stoppingDistance || dist < 1e-4f)
			{
				currentVelocity = Vector3.zero;
				return;
			}
			Vector3 dir = to / dist;
			// The agent moves at full speed from its first frame, with no acceleration, unlike
			// Unity's agent, which speeds up and slows down by its acceleration setting.
			float step = Math.Min(speed * dt, dist - stoppingDistance);
			transform.position += dir * step;
			currentVelocity = dir * (step / dt);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
		}
	}
}
