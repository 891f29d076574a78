using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The arena bot: a state machine run each frame through currentAction. It finds the player,
/// chases him on the NavMeshAgent and attacks in range and in sight; the plain attack is a melee
/// swing. A support unit (TurnArenaMode) fights the enemies instead.
/// </summary>
[Serializable]
public abstract class ArenaBot : ProtoEnemy
{
	[Header("Bot Animations")]
	public AnimationClip idleAnimation;
	public AnimationClip runAnimation;
	public AnimationClip attackAnimation;
	public AnimationClip deathAnimation;
	public AnimationClip frontStabAnimation;
	public AnimationClip backStabAnimation;

	[Header("Bot Settings")]
	public float damage = 10;
	public float attackRadius = 1.5f;
	public float rotationSpeed = 5;
	// How far in front of the stabbing player the bot is put, so both stab clips meet.
	public float stabDistance = 0.8f;
	public StabReactions stabReaction = StabReactions.BothSides;

	[NonSerialized]
	public System.Action currentAction;
	[NonSerialized]
	public Transform targetObject;
	[NonSerialized]
	public Transform thisTransform;
	[NonSerialized]
	public Animation thisAnimation;
	[NonSerialized]
	public NavMeshAgent navAgent;
	[NonSerialized]
	public MainDamageReciever mainDamageRec;
	[NonSerialized]
	public Timer lastMoveTimer;
	[NonSerialized]
	public Collider[] ownColliders;
	[NonSerialized]
	public float baseDamage;
	[NonSerialized]
	public bool alerted;
	[NonSerialized]
	public bool arenaMode;

	public virtual void Awake()
	{
		thisTransform = transform;
		thisAnimation = GetComponent<Animation>();
		navAgent = GetComponent<NavMeshAgent>();
		mainDamageRec = GetComponent<MainDamageReciever>();
		ownColliders = GetComponentsInChildren<Collider>();
		lastMoveTimer = new Timer();
		baseDamage = damage;
		AssignAnimations();
		LegacyAwake();
	}

	/// <summary>
	/// A bot that no message has set going (makeEnemyWait, makeEnemyRun, TurnArenaMode) chases at
	/// once.
	/// </summary>
	public virtual void Start()
	{
		if (currentAction == null)
		{
			FindTarget();
			Follow();
		}
	}

	public virtual void Update()
	{
		currentAction();
	}

	/// <summary>
	/// The melee swing plays over the run loop.
	/// </summary>
	public virtual void LegacyAwake()
	{
		thisAnimation[attackAnimation.name].layer = 1;
	}

	public virtual void AssignAnimations()
	{
		thisAnimation.Stop();
		SetClip(idleAnimation, WrapMode.Loop);
		SetClip(runAnimation, WrapMode.Loop);
		SetClip(attackAnimation, WrapMode.Once);
		SetClip(deathAnimation, WrapMode.ClampForever);
		SetClip(frontStabAnimation, WrapMode.ClampForever);
		SetClip(backStabAnimation, WrapMode.ClampForever);
		thisAnimation.Play(idleAnimation.name);
	}

	//  A shooting bot needs no melee clip
	public virtual void SetClip(AnimationClip clip, WrapMode mode)
	{
		if (!clip)
			return;
		if (thisAnimation[clip.name] == null)
			thisAnimation.AddClip(clip, clip.name);
		thisAnimation[clip.name].wrapMode = mode;
	}

	/// <summary>
	/// Back from a stab: a living bot chases again, a dead one keeps its death pose.
	/// </summary>
	public virtual void ReviveAnimations()
	{
		if (mainDamageRec.dead)
			return;
		FindTarget();
		Follow();
	}

	//  Enemies hunt the player; the support unit hunts the nearest living enemy, else keeps by the player
	public virtual void FindTarget()
	{
		targetObject = NetLevelControl.player.transform;
		if (!arenaMode)
			return;
		float nearest = Mathf.Infinity;
		foreach (Transform enemy in GlobalVar.levelControl.enemiesOnSector)
		{
			if (enemy == null || enemy.GetComponent<MainDamageReciever>().dead)
				continue;
			float distance = Vector3.Distance(thisTransform.position, enemy.position);
			if (distance < nearest)
			{
				nearest = distance;
				targetObject = enemy;
			}
		}
	}

	/// <summary>
	/// Parked: the routine that set it (a stab, aiming, a reload, death) picks the next action.
	/// </summary>
	public virtual void Wait()
	{
		if (navAgent.enabled)
			navAgent.Stop();
	}

	//  Stands until it sees the player
	public virtual void Idle()
	{
		if (InStraightView())
			Follow();
	}

	public virtual void Follow()
	{
		alerted = true;
		if (navAgent.enabled)
			navAgent.Resume();
		thisAnimation.CrossFade(runAnimation.name, 0.2f);
		currentAction = () => this.Following();
	}

	public virtual void Following()
	{
		if (arenaMode)
			FindTarget();
		if (arenaMode && targetObject == NetLevelControl.player.transform)
		{
			navAgent.SetDestination(InAttackRadius() ? thisTransform.position : targetObject.position);
			return;
		}
		navAgent.SetDestination(targetObject.position);
		if (InAttackRadius() && InStraightView())
			BotAttack();
	}

	//  Walls (layer 9) block the sight
	public virtual bool InStraightView()
	{
		return !Physics.Linecast(thisTransform.position + Vector3.up, targetObject.position + Vector3.up, 512);
	}

	public virtual bool InAttackRadius()
	{
		return Vector3.Distance(thisTransform.position, targetObject.position) < attackRadius;
	}

	public virtual void RotateToTarget()
	{
		Vector3 direction = targetObject.position - thisTransform.position;
		direction.y = 0;
		if (direction != Vector3.zero)
			thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * rotationSpeed);
	}

	//  Melee swing: the hit lands when the clip ends, if the target is still in reach
	public virtual void BotAttack()
	{
		if (navAgent.enabled)
			navAgent.Stop();
		thisAnimation.CrossFade(attackAnimation.name, 0.2f);
		lastMoveTimer.Reset();
		currentAction = () => this.Attacking();
	}

	public virtual void Attacking()
	{
		RotateToTarget();
		if (lastMoveTimer.Seconds() > thisAnimation[attackAnimation.name].length)
		{
			if (InAttackRadius() && InStraightView())
			{
				DamageParams dp = new DamageParams(thisTransform, targetObject.position + Vector3.up, 0, damage);
				targetObject.SendMessage("GetDamage", dp, SendMessageOptions.DontRequireReceiver);
			}
			Follow();
		}
	}

	//  The shooting bots' steps; the melee bot swings instead
	public virtual void AimWeapon()
	{
		BotAttack();
	}

	public virtual void AimingProcess()
	{
		Attacking();
	}

	public virtual void InAiming()
	{
		Attacking();
	}

	public virtual bool CanShoot()
	{
		return lastMoveTimer.Seconds() > thisAnimation[attackAnimation.name].length;
	}

	public virtual void Fire(Vector3 aimDirection)
	{
		DamageParams dp = new DamageParams(thisTransform, thisTransform.position + aimDirection, 0, damage);
		targetObject.SendMessage("GetDamage", dp, SendMessageOptions.DontRequireReceiver);
	}

	//  Nothing to reload: the melee bot goes on chasing
	public virtual void Reload()
	{
		Follow();
	}

	public virtual void Reloading()
	{
		Follow();
	}

	//  Lights on the bot flash for 0.05 seconds
	public virtual void TurnLightOn()
	{
		foreach (Light light in GetComponentsInChildren<Light>())
			light.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}

	public virtual void TurnLightOff()
	{
		foreach (Light light in GetComponentsInChildren<Light>())
			light.enabled = false;
	}

	public virtual void TurnCollidersOff()
	{
		foreach (Collider col in ownColliders)
			col.enabled = false;
	}

	public virtual void TurnCollidersOn()
	{
		foreach (Collider col in ownColliders)
			col.enabled = true;
	}

	//  Put in front of the stabber, facing him
	public virtual void LerpPosRotInv(Transform shooter)
	{
		LerpPosRot(shooter);
		thisTransform.rotation = thisTransform.rotation * Quaternion.Euler(0, 180, 0);
	}

	//  Put in front of the stabber, back to him
	public virtual void LerpPosRot(Transform shooter)
	{
		Vector3 direction = thisTransform.position - shooter.position;
		direction.y = 0;
		if (direction == Vector3.zero)
			direction = shooter.forward;
		thisTransform.position = shooter.position + direction.normalized * stabDistance;
		thisTransform.rotation = Quaternion.LookRotation(direction);
	}

	public virtual IEnumerator FrontStab(Transform shooter)
	{
		return Stabbed(shooter, frontStabAnimation, true, stabReaction != StabReactions.BackOnly);
	}

	public virtual IEnumerator BackStab(Transform shooter)
	{
		return Stabbed(shooter, backStabAnimation, false, stabReaction != StabReactions.FrontOnly);
	}

	public virtual IEnumerator Stabbed(Transform shooter, AnimationClip clip, bool facing, bool lethal)
	{
		if (mainDamageRec.dead)
			yield break;
		currentAction = () => this.Wait();
		if (navAgent.enabled)
			navAgent.Stop();
		navAgent.enabled = false;
		thisAnimation.Stop();
		thisAnimation.CrossFade(clip.name, 0.2f);
		if (facing)
			LerpPosRotInv(shooter);
		else
			LerpPosRot(shooter);
		yield return new WaitForSeconds(thisAnimation[clip.name].length * 0.9f);
		if (lethal)
		{
			thisAnimation.Stop();
			mainDamageRec.Kill();
			mainDamageRec.GenerateBlood();
		}
		else
		{
			navAgent.enabled = true;
			navAgent.Resume();
		}
		ReviveAnimations();
	}

	//  Sent by MainDamageReciever.Kill
	public virtual void Die()
	{
		currentAction = () => this.Wait();
		if (navAgent.enabled)
			navAgent.Stop();
		navAgent.enabled = false;
		TurnCollidersOff();
		thisAnimation.CrossFade(deathAnimation.name, 0.2f);
	}

	public virtual void MainRevive()
	{
		AssignAnimations();
		mainDamageRec.Revive();
		navAgent.enabled = true;
		FindTarget();
		Follow();
	}

	//  x scales the health, y the damage, from the values the prefab has
	public virtual void ApplyMultiplyers(Vector2 multipliers)
	{
		mainDamageRec.health = mainDamageRec.fullHealth * multipliers.x;
		mainDamageRec.waveEnemy = true;
		damage = baseDamage * multipliers.y;
	}

	public virtual void makeEnemyWait()
	{
		alerted = false;
		thisAnimation.CrossFade(idleAnimation.name, 0.2f);
		currentAction = () => this.Idle();
	}

	public virtual void makeEnemyRun()
	{
		FindTarget();
		Follow();
	}

	//  A waiting bot comes when it hears the player
	public virtual void HearSound(SoundParemeters parameters)
	{
		if (!alerted && !mainDamageRec.dead)
		{
			FindTarget();
			Follow();
		}
	}

	/// <summary>
	/// The bought support unit: it takes the player's tag (the player's stab skips it, and its
	/// death pays nothing), never queues for respawn, and hunts the enemies.
	/// </summary>
	public virtual void TurnArenaMode()
	{
		arenaMode = true;
		tag = NetLevelControl.player.tag;
		mainDamageRec.wasBornInEditor = true;
		FindTarget();
		Follow();
	}
}
