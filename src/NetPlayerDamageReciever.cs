/*
 * Tracks the player's health, damage and death. Awake reads this difficulty's tuning row from a
 * text resource and registers the component in GlobalVar; Start makes the ragdoll bodies kinematic
 * triggers so animation drives them. GetDamage scales each hit by the angle to the camera and the
 * multiplier, and the first drop below critHealth clamps health and enters critical mode. In
 * critical mode a heartbeat plays until health climbs back above critModeUpon; health at zero or
 * below calls Kill, which hands the body to physics.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using System.Globalization;

[System.Serializable]
public class NetPlayerDamageReciever : MonoBehaviour {
	
	public float health;
	public float diff;
	public float damageMultiplyer;
	
	[System.NonSerialized]
	public Transform playerCamera;
	
	public bool dead;
	
	[System.NonSerialized]
	public Animation thisAni;
	[System.NonSerialized]
	public NetPlayerStateMachine state;
	
	[System.NonSerialized]
	public GameObject bloodSplash;
	[System.NonSerialized]
	public Timer healthRestoreTimer;
	
	[System.NonSerialized]
	public bool showBlood;
	[System.NonSerialized]
	public bool temporaryInvincible;
	public bool debugImmortal;
	
	[System.NonSerialized]
	public bool criticalDamageMode;
	[System.NonSerialized]
	public float lastCritmodeTime;
	[System.NonSerialized]
	public bool allowCritMode;
	
	public float healthRestoreSpeed;
	[System.NonSerialized]
	public float restoreHealthAfter;
	
	public bool deadByFall;
	
	public NetPlayerDamageReciever () {
		health = 100;
		damageMultiplyer = 1.0f;
		showBlood = true;
		allowCritMode = true;
		healthRestoreSpeed = 2;
		restoreHealthAfter = 2;
		restoreHealthUpon = 20;
		critHealth = 5;
		critModeUpon = 20;
	}
	
	public virtual void Awake () {
	 	TextAsset diffSets = (TextAsset)Resources.Load("Settings/Difficulty", typeof(TextAsset));
		// Lines are indexed by difficulty, 1 when none is saved; fields 1 to 4 of the
		// colon-separated row are parsed and field 0 is not read.
		string[] diffset = diffSets.text.Split("\n"[0]);
		
		int difficulty;
		if (!PlayerPrefs.HasKey("Difficulty")) difficulty = 1; else difficulty = PlayerPrefs.GetInt("Difficulty");

		string[] singleSet = diffset[difficulty].Split(":"[0]);
	 	damageMultiplyer = float.Parse(singleSet[1], CultureInfo.InvariantCulture);
		restoreHealthUpon = float.Parse(singleSet[2], CultureInfo.InvariantCulture);
		critModeUpon = float.Parse(singleSet[3], CultureInfo.InvariantCulture);
		healthRestoreSpeed = float.Parse(singleSet[4], CultureInfo.InvariantCulture);
		
		GlobalVar.playerDamage = gameObject.GetComponent<NetPlayerDamageReciever>();
	}
	
	public virtual void Start () {
		playerCamera = GameObject.Find("PlayerCamera").transform;
		healthRestoreTimer = new Timer();
		bloodSplash = (GameObject)Resources.Load("Prefabs/Particles/BloodOrigin");
		thisAni = GetComponent<Animation>();
		state = GetComponent<NetPlayerStateMachine>();
		
		SetPhysicsOff();
		
		oneBeatSound = (AudioClip)Resources.Load("Sounds/Player/OneHeartBeat");
		endHeartbeat = (AudioClip)Resources.Load("Sounds/Player/HeartBeatEnd");
		heartBeatTimer = new Timer();
	}
	
	public virtual void Update () {
		if (deadByFall) {
			// Applied once on the next Update, pushing the state machine's last velocity into
			// every ragdoll body.
			SetFallVelocity(state.lastVelocity);
			deadByFall = false;
		}
		if (!dead)
		HealthRestore();
		// allowCritMode is false only between entering critical mode and recovering, so the
		// heartbeat plays just in that window.
		if (!allowCritMode && !dead)
		MakeBeatSound();
	}
	
	/// <summary>
	/// Uses the player's own transform as the damage source and its position as the hit point.
	/// </summary>
	public virtual void AnimationHurt (float val) {
		DamageParams damage = null;
		
		damage = new DamageParams (transform, transform.position, 0, val);
		GetDamage(damage);
	}
	
	public virtual void GetDamage (DamageParams damage) {
		state.aniCont.soundManager.PlayerHitSound();
		// Health before this hit.
		diff = health;
		if (debugImmortal) {
			state.inGameGui.ShowDamageRing(damage.shootSource.position);
			return;
		}
		if (!temporaryInvincible) {
			Vector3 eventToDamager = (playerCamera.position - damage.shootSource.position);
			float angleObject = Vector3.Angle(eventToDamager, playerCamera.forward);
			
			// The vector points from the source to the camera, so a source straight ahead gives
			// 180 degrees and full damage and one behind gives 0; 30 damage at 90 degrees with
			// multiplier 1 removes 15.
			float add = damage.damage / 180 * angleObject * damageMultiplyer;
			health -= add;
			healthRestoreTimer.Reset();
			state.inGameGui.ShowDamageRing(damage.shootSource.position);
			state.inGameGui.UpdateHealthText(health);
			if (diff < health) 
			UpGui.OverNode();
			// Only the first drop below critHealth is caught: health is set to 5 and critical mode
			// blocks further damage until the restore delay passes.
			if (health < critHealth && allowCritMode) {
				health = critHealth;
				CriticalDamage();
			}
		}
		
		// Blood and the hit flinch happen even when the damage was blocked.
		if (showBlood) {
			GameObject blood = (GameObject)Instantiate(bloodSplash, damage.hitPoint, Quaternion.identity);
			Destroy(blood, 1);
			
			state.aniCont.AnimateGettingHit();
		}
		
		state.inGameGui.ShowScreenBlood();
		
		// The dead flag stops later hits from calling Kill again.
		if (health <= 0 && !dead) Kill();
	}
	
	public virtual void SetPhysicsOff () {
		// Includes the root; every child with a Rigidbody is expected to also have a Collider.
		Component[] comps = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Component child in comps) {
			if (child.GetComponent<Rigidbody>()) {
				child.GetComponent<Rigidbody>().useGravity = false;
				child.GetComponent<Rigidbody>().isKinematic = true;
				child.GetComponent<Collider>().isTrigger = true;
			}
		}
		thisAni.enabled = true;
	}
	
	public virtual void SetPhysicsOn () {
		gameObject.layer = 15;
		Component[] comps = transform.GetComponentsInChildren(typeof(Transform));
		foreach (Component child in comps) {
			if (child.GetComponent<Rigidbody>()) {
				child.GetComponent<Collider>().isTrigger = false;
				child.GetComponent<Rigidbody>().useGravity = true;
				child.GetComponent<Rigidbody>().isKinematic = false;
				child.gameObject.layer = 15;
			}
		}
		thisAni.enabled = false;
	}
	
	public virtual void SetFallVelocity (Vector3 vel) {
		Component[] comps = transform.GetComponentsInChildren(typeof(Transform));
		print(vel);
		foreach (Component child in comps) {
			if (child.GetComponent<Rigidbody>()) {
				child.GetComponent<Rigidbody>().AddForce(vel, ForceMode.VelocityChange);
			}
		}
	}
	
	public virtual void CriticalDamage () {
		allowCritMode = false;
		healthRestoreTimer.Reset();
		criticalDamageMode = true;
		heartBeatTimer.Reset();
		temporaryInvincible = true;
		state.inGameGui.lockScreenBlood = true;
		state.inGameGui.BlinkFindCoverText();
	}
	
	public virtual void Kill () {
		state.aniCont.soundManager.PlayerDeathSound();
		
		state.KillMain();
		
		if (!state.lockPhysics) SetPhysicsOn();
		
		dead = true;
		StartCoroutine(state.inGameGui.SetDeathScreen());
	}
	
	[System.NonSerialized]
	public float restoreHealthUpon;
	[System.NonSerialized]
	public float critHealth;
	[System.NonSerialized]
	public float critModeUpon;
	
	public virtual void HealthRestore () {
		// Each hit resets the timer; after restoreHealthAfter seconds invincibility ends and
		// health rises only while below restoreHealthUpon, so at 2 per second going from 5 to 20
		// takes 7.5 s.
		if (healthRestoreTimer.Seconds() > restoreHealthAfter) {
			temporaryInvincible = false;
			if (health < restoreHealthUpon)
			health += Time.deltaTime * healthRestoreSpeed;
		}
		
		// The heartbeat stop and end sound fire only on the transition out of critical mode; later
		// frames just keep the flag set.
		if (health > critModeUpon) {
			if (!allowCritMode) {
				state.aniCont.soundManager.audioSrc.Stop();
				state.aniCont.soundManager.audioSrc.PlayOneShot(endHeartbeat);
				state.inGameGui.StopBlinkingText();
			}
			allowCritMode = true;
			state.inGameGui.lockScreenBlood = false;
		}
		state.inGameGui.UpdateHealthText(health);
	}
	
	public virtual void InvSet (bool val) {
		debugImmortal = val;
	}
	
	[System.NonSerialized]
	public AudioClip oneBeatSound;
	[System.NonSerialized]
	public AudioClip endHeartbeat;
	[HeaderAttribute("Sounds")]
	public AudioClip heartbeatSound;
	public AudioClip healSound;
	[System.NonSerialized]
	public Timer heartBeatTimer;
	
	public virtual void MakeBeatSound () {
		// One beat per length of the beat clip, so beats do not overlap.
		if (heartBeatTimer.Seconds() > oneBeatSound.length) {
			state.aniCont.soundManager.audioSrc.PlayOneShot(oneBeatSound);
			heartBeatTimer.Reset();
		}
	}
	
	public virtual void InjectHealthPack () {
		state.aniCont.soundManager.audioSrc.PlayOneShot(healSound);
		// A pack adds up to 100 and is capped at 100.
		health += 100;
		if (health > 100) health = 100;
		state.inGameGui.UpdateHealthText(health);
		state.inGameGui.ShowScreenHeal();
	}
}
