using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Thrown grenade: flies on its own ballistic path until it meets the level (layer mask 512),
/// explodes after fuseTime and hurts everything with a damage receiver within radius, the player
/// included, less with distance.
/// </summary>
[Serializable]
public class Grenade : MonoBehaviour
{
	public float fuseTime = 3f;
	public float radius = 5f;
	public float damage = 150f;
	public float pushForce = 30f;
	public float gravity = 9.81f;
	[NonSerialized]
	public Vector3 velocity;
	[NonSerialized]
	public bool thrown;
	[NonSerialized]
	public bool landed;
	[NonSerialized]
	public Timer fuseTimer;
	[NonSerialized]
	public int levelLayer = 512;

	public virtual void Throw(Vector3 force)
	{
		velocity = force;
		fuseTimer = new Timer();
		fuseTimer.Reset();
		thrown = true;
	}

	public virtual void Update()
	{
		if (!thrown)
		{
			return;
		}
		if (!landed)
		{
			velocity.y -= gravity * Time.deltaTime;
			Vector3 next = transform.position + velocity * Time.deltaTime;
			RaycastHit hit;
			// It stops where its path meets the level.
			if (Physics.Linecast(transform.position, next, out hit, levelLayer))
			{
				next = hit.point;
				landed = true;
			}
			transform.position = next;
		}
		if (fuseTimer.Seconds() > fuseTime)
		{
			Explode();
		}
	}

	public virtual void Explode()
	{
		thrown = false;
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
		// One hit for each body, however many of its colliders are in range.
		List<Transform> hitBodies = new List<Transform>();
		foreach (Collider col in colliders)
		{
			Transform body = col.transform.root;
			if (hitBodies.Contains(body))
			{
				continue;
			}
			if (col.GetComponent<DamageReciever>() != null || col.GetComponent<NetPlayerDamageReciever>() != null)
			{
				hitBodies.Add(body);
				float falloff = Mathf.Clamp01(1 - Vector3.Distance(transform.position, col.transform.position) / radius);
				DamageParams param = new DamageParams(transform, col.transform.position, pushForce, damage * falloff);
				col.SendMessage("GetDamage", param, SendMessageOptions.DontRequireReceiver);
			}
		}
		Destroy(gameObject);
	}
}
