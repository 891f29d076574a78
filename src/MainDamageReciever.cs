using System;
using UnityEngine;

/// <summary>
/// The enemy's health, on the enemy root. A death stops the bot ("Die"), pays the arena reward,
/// lowers the wave's count and queues the enemy for respawn.
/// </summary>
[Serializable]
public class MainDamageReciever : MonoBehaviour
{
	public float health = 100;
	[NonSerialized]
	public float fullHealth;
	public bool dead;
	[NonSerialized]
	public bool readyToRespawn;
	// The enemy's pool key, as the wave lists name it, e.g. "Arena/ArenaShieldGuy".
	public string respawnPath;
	[NonSerialized]
	public bool wasBornInEditor;
	[NonSerialized]
	public NetLevelControl levelControl;
	// Set when a wave generates or revives the enemy (ApplyMultiplyers): only those count for it.
	[NonSerialized]
	public bool waveEnemy;

	[Header("Arena Reward")]
	public float exp = 10;
	public Cred cred = new Cred(10);

	[NonSerialized]
	public GameObject bloodSplash;

	public virtual void Awake()
	{
		fullHealth = health;
		bloodSplash = (GameObject)Resources.Load("Prefabs/Particles/BloodOrigin", typeof(GameObject));
	}

	public virtual void ApplyDamage(DamageParams damage)
	{
		if (dead)
			return;
		health -= damage.damage;
		GenerateBlood();
		if (health <= 0)
			Kill();
	}

	public virtual void Kill()
	{
		if (dead)
			return;
		dead = true;
		health = 0;
		SendMessage("Die");
		// The support unit carries the player's tag; only enemies pay and count for the wave.
		if (SceneParams.arenaStatus && tag != NetLevelControl.player.tag)
		{
			Exp.GainExp(exp, cred);
			if (ArenaStatus.waveInProgress && waveEnemy)
				AssaultWaveGenerator.EnemyKilled();
		}
		// Enemies of a dontSetToRespawn spawner stay dead.
		if (!wasBornInEditor)
		{
			readyToRespawn = true;
			NetLevelControl.SetToRespawnLine();
		}
	}

	public virtual void GenerateBlood()
	{
		GameObject blood = (GameObject)Instantiate(bloodSplash, transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
		Destroy(blood, 1);
	}

	/// <summary>
	/// Health is back to its full value; ApplyMultiplyers, when sent after, scales it again.
	/// </summary>
	public virtual void Revive()
	{
		health = fullHealth;
		dead = false;
		readyToRespawn = false;
		SendMessage("TurnCollidersOn");
	}
}
