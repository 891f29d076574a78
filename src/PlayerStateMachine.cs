/*
 * Drives a player character through per-frame handlers. Update calls two of them: a static one
 * shared by all instances, used for scripted camera moves, and a per-instance chain that detects
 * falls, applies fall damage and returns control after landing. Actions such as melee, reloading,
 * grenades, healing, picking up objects and externally triggered animations set lockedState and
 * often clear the motor's canControl. Each later undoes these from a delayed Invoke or a separate
 * call. Awake must run first, since it fills the static stateMachine reference, the shared camera
 * timer and every component field the handlers use.
 */
using UnityEngine;
[System.Serializable]
public class PlayerStateMachine : MonoBehaviour
{
	[System.NonSerialized]
	public CharacterController charCont;

	[System.NonSerialized]
	public CharacterMotor charMot;

	[System.NonSerialized]
	public MotorMotionInput motion;

	[System.NonSerialized]
	public AnimationController aniCont;

	[System.NonSerialized]
	public WeaponController weaponCont;

	[System.NonSerialized]
	public GameObject global;

	[System.NonSerialized]
	public NetGameGui inGameGui;

	[System.NonSerialized]
	public UniversalJoystick joystick;

	[System.NonSerialized]
	public NetPlayerDamageReciever damage;

	[System.NonSerialized]
	public int lastWeaponSlot;

	/// <summary>
	/// Set in Awake to this instance; with several players the last one awakened is kept, and all
	/// static camera methods act through it.
	/// </summary>
	[System.NonSerialized]
	public static PlayerStateMachine stateMachine;

	/// <summary>
	/// Set by PlaceRelativeExternal; while either flag is true, Update eases the body toward
	/// externalTransform each frame.
	/// </summary>
	[System.NonSerialized]
	public bool updateExternalPosition;

	[System.NonSerialized]
	public bool updateExternalRotation;

	[System.NonSerialized]
	public Transform externalTransform;

	[System.NonSerialized]
	public bool lockPhysics;

	[System.NonSerialized]
	public GameObject externalCaller;

	[System.NonSerialized]
	public bool aimed;

	/// <summary>
	/// True while an action owns the character; firing, aiming, weapon switching, reloading, melee
	/// and the guarded external actions do nothing while it is set.
	/// </summary>
	[System.NonSerialized]
	public bool lockedState;

	/// <summary>
	/// Set from StartPickObject until ReleaseObject, a span in which lockedState also stays set.
	/// </summary>
	[System.NonSerialized]
	public bool semiLockedState;

	[System.NonSerialized]
	public float maxRunSpeed = 5f;

	/// <summary>
	/// Progress of RotateToOverTime; RotatingOvetTime reads these while needRotation is true.
	/// </summary>
	[System.NonSerialized]
	public Timer rotationTimer;

	[System.NonSerialized]
	public float rotationTime;

	[System.NonSerialized]
	public bool needRotation;

	[System.NonSerialized]
	public Quaternion rotationTarget;

	/// <summary>
	/// Static camera sequence state set by MoveCameraTo; the timer is created in Awake, so a camera
	/// move before any Awake has no timer.
	/// </summary>
	[System.NonSerialized]
	public static Timer cameraTimer;

	[System.NonSerialized]
	public static Transform cameraDestObj;

	[System.NonSerialized]
	public static float cameraTimeToMove;

	[System.NonSerialized]
	public static float cameraTimeToHold;

	/// <summary>
	/// Maps normalised camera move time 0..1 to the interpolation factor for both legs of the
	/// scripted camera move.
	/// </summary>
	public AnimationCurve cameraMoveCurve;

	/// <summary>
	/// Per-instance handler run every frame after currentAction; it steps through CheckForFalling,
	/// CheckForPreFallTime, CheckRealFallTime, UnlockingFall and back.
	/// </summary>
	public System.Action currentAction2;

	public RaycastHit fallHit;

	public Timer fallTimer;

	/// <summary>
	/// Six points per unit of drop, counted only once the drop exceeds three units.
	/// </summary>
	public float fallDamage;

	public Vector3 fallPosition;

	/// <summary>
	/// Controller velocity at a fatal landing, stored before Kill is called.
	/// </summary>
	public Vector3 lastVelocity;

	/// <summary>
	/// True in close or first-person camera modes; aiming and disaiming then keep the current
	/// animation and speed instead of switching to side walks or free run.
	/// </summary>
	public bool cameraIsLocked;

	public bool triggerIsOn;

	/// <summary>
	/// Runs before Awake, so currentAction2 already points at the fall check; Awake then replaces
	/// fallTimer with a fresh one.
	/// </summary>
	public PlayerStateMachine()
	{
		currentAction2 = CheckForFalling;
		fallTimer = new Timer();
		triggerIsOn = true;
	}

	[System.NonSerialized]
	public static System.Action currentAction = Wait;

	public static void Wait()
	{
	}

	public virtual void Awake()
	{
		// GetComponent returns this component itself, giving the static methods an instance to
		// work through.
		stateMachine = gameObject.GetComponent<PlayerStateMachine>();
		rotationTimer = new Timer();
		cameraTimer = new Timer();
		fallTimer = new Timer();
		// The scene needs an object named _global with a NetGameGui and a Gui/Joystick child, or
		// these lookups throw.
		global = GameObject.Find("_global");
		inGameGui = global.GetComponent<NetGameGui>();
		damage = GetComponent<NetPlayerDamageReciever>();
		charMot = (CharacterMotor)GetComponent("CharacterMotor");
		weaponCont = (WeaponController)GetComponent("WeaponController");
		motion = (MotorMotionInput)GetComponent("MotorMotionInput");
		aniCont = (AnimationController)GetComponent("AnimationController");
		charCont = GetComponent<CharacterController>();
		joystick = global.transform.Find("Gui/Joystick").gameObject.GetComponent<UniversalJoystick>();
		// Starts at free-run speed and animation; this needs charMot and aniCont to be set above.
		FreeRun();
	}

	public virtual void Update()
	{
		if (updateExternalPosition || updateExternalRotation)
			ExternalPositionChange();
		if (needRotation)
			RotatingOvetTime();
		// Shared camera handler first, then this instance's fall handler; each handler changes
		// state by replacing its own delegate.
		currentAction();
		currentAction2();
		PushBodies();
		// Pressing T zeroes the motor velocity of the static instance.
		if (Input.GetKeyDown("t"))
			stateMachine.charMot.movement.velocity = Vector3.zero;
	}

	/// <summary>
	/// Editor only: holding V triples the run speed and releasing it restores maxRunSpeed.
	/// </summary>
	public virtual void DebugSpeedUp()
	{
		if (Application.isEditor && Input.GetKey("v"))
			SetSpeed(maxRunSpeed * 3);
		else
			if (Application.isEditor && Input.GetKeyUp("v"))
				SetSpeed(maxRunSpeed);
	}

	public virtual void PushBodies()
	{
		// Each rigidbody within 0.3 units of the player's origin on the masked layers gets an
		// impulse of 20 away from the player. The direction is normalised, so the push does not
		// grow with closeness.
		int layerMask = 4096;
		Collider[] colliders = Physics.OverlapSphere(transform.position, 0.3f, layerMask);
		for (int i = 0; i < colliders.Length; i++)
			if ((Rigidbody)colliders[i].gameObject.GetComponent(typeof(Rigidbody)))
			{
				Vector3 pushDirection = Vector3.Normalize(colliders[i].transform.position - transform.position);
                ((Rigidbody)colliders[i].gameObject.GetComponent(typeof(Rigidbody))).AddForce(pushDirection * 20, ForceMode.Impulse);
			}
	}

	public virtual void CheckForFalling()
	{
		// The ray starts one unit above the feet and reaches two units down, so it only finds
		// ground within one unit below the feet. With no ground there and a downward speed beyond
		// 0.2, the pre-fall wait begins, timed from this reset.
		if (!Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 2f, 512))
			if (charCont.velocity.y < -0.2f)
			{
				fallTimer.Reset();
				currentAction2 = CheckForPreFallTime;
			}
	}

	public virtual void CheckForPreFallTime()
	{
		// The 1.5 unit ray finds ground within half a unit below the feet; ground there or a
		// vertical speed above -0.1 ends the check with no damage.
		if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 1.5f, 512) || charCont.velocity.y > -0.1f)
		{
			EndFallState(0);
			return;
		}
		// Only a drop still under way after half a second becomes a real fall, so short drops end
		// above without reaching FallState.
		if (fallTimer.Seconds() > 0.5f)
			if (charCont.velocity.y < -0.2f)
				FallState();
	}

	public virtual void FallState()
	{
		// Records the start height for damage, drops any aim, takes control away and locks, then
		// hands over to CheckRealFallTime.
		fallPosition = transform.position;
		fallDamage = 0;
		stateMachine.CameraDisaim();
		charMot.canControl = false;
		LockState();
		aniCont.StartFalling();
		currentAction2 = CheckRealFallTime;
	}

	public virtual void CheckRealFallTime()
	{
		// Example: from a start height of 10, at height 2 the drop is 8, giving 48 damage; a drop
		// of 3 or less leaves damage at 0. The value is recomputed from the current drop each
		// frame.
		if (fallPosition.y - transform.position.y > 3)
			fallDamage = (fallPosition.y - transform.position.y) * 6;
		// A drop of about 16.7 units passes 100 and starts the death fall animation while still in
		// the air.
		if (fallDamage > 100)
			aniCont.StartFallingToDeath();
		// Still airborne and still descending: stay in this state for another frame.
		if (!Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out fallHit, 1.5f, 512))
			if (charCont.velocity.y <= -0.1f)
			{
				return;
			}
		// Landed: the landing wait counts from here.
		fallTimer.Reset();
		// Damage of 100 or more takes the fatal branch, which keeps the velocity and calls Kill
		// instead of applying normal damage.
		if (fallDamage < 100)
			EndFallState(fallDamage);
		else
		{
			lastVelocity = charCont.velocity;
			damage.Kill();
			damage.deadByFall = true;
		}
	}

	/// <summary>
	/// Positive damage is sent to the receiver at a point one unit above the feet; in both paths
	/// control stays off until UnlockingFall sees the FallEnd clip length pass.
	/// </summary>
	public virtual void EndFallState(float idamage)
	{
		if (idamage > 0)
		{
			DamageParams damageParams = new DamageParams(transform, transform.position + new Vector3(0, 1, 0), 200, idamage);
			damage.GetDamage(damageParams);
		}
		charMot.canControl = false;
		aniCont.StopFalling();
		currentAction2 = UnlockingFall;
	}

	/// <summary>
	/// After a pre-fall that ended early, fallTimer still counts from CheckForFalling's reset, so
	/// this wait may already be over.
	/// </summary>
	public virtual void UnlockingFall()
	{
		// After a real fall fallTimer counts from the landing, so the FallEnd clip plays out before
		// control returns.
		if (fallTimer.Seconds() > aniCont.thisAnimation["FallEnd"].length)
		{
			// Clears lockedState and restores control, then returns to watching for the next fall.
			UnlockState();
			charMot.canControl = true;
			currentAction2 = CheckForFalling;
		}
	}

	/// <summary>
	/// Resets to unaimed, full run speed and the free animation; the crosshair is left as it is,
	/// which is why CameraDisaim and ForceDisaim hide it themselves.
	/// </summary>
	public virtual void FreeRun()
	{
		aimed = false;
		SetSpeed(maxRunSpeed);
		aniCont.currentAnimation = aniCont.Free;
	}

	public virtual void AimButtonAction()
	{
		// Does nothing unless a stab target is found.
		if (!lockedState && charMot.canControl)
			if (weaponCont.FoundEnemyToStab())
			{
				weaponCont.StabEnemy();
				return;
			}
	}

	/// <summary>
	/// Stops movement and shows slot 0 in place of the current weapon for the FrontStab clip's
	/// length; EndMeleeAttacks then swaps back and unlocks.
	/// </summary>
	public virtual void FrontMeleeAttack()
	{
		if (!lockedState && charMot.canControl)
		{
			LockState();
			charMot.movement.velocity = Vector3.zero;
			charMot.canControl = false;
			weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
			weaponCont.weapons[0].gameObject.SetActive(true);
			aniCont.AnimateFrontMeleeAttack();
			Invoke("EndMeleeAttacks", aniCont.thisAnimation["FrontStab"].length);
		}
	}

	/// <summary>
	/// Same sequence as FrontMeleeAttack, timed by the BackStab clip.
	/// </summary>
	public virtual void BackMeleeAttack()
	{
		if (!lockedState && charMot.canControl)
		{
			LockState();
			charMot.movement.velocity = Vector3.zero;
			charMot.canControl = false;
			weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
			weaponCont.weapons[0].gameObject.SetActive(true);
			aniCont.AnimateBackMeleeAttack();
			Invoke("EndMeleeAttacks", aniCont.thisAnimation["BackStab"].length);
		}
	}

	/// <summary>
	/// Invoked after a melee clip: shows the current weapon again, hides slot 0 and returns
	/// control.
	/// </summary>
	public virtual void EndMeleeAttacks()
	{
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
		weaponCont.weapons[0].gameObject.SetActive(false);
		charMot.canControl = true;
		UnlockState();
	}

	/// <summary>
	/// Starts a yaw-only turn toward rot lasting time seconds, driven each frame from Update.
	/// </summary>
	public virtual void RotateToOverTime(Quaternion rot, float time)
	{
		rotationTimer.Reset();
		rotationTime = time;
		rotationTarget = rot;
		needRotation = true;
	}

	public virtual void RotatingOvetTime()
	{
		if (rotationTimer.Seconds() < rotationTime)
		{
			// Slerp starts from the current rotation each frame with the fraction elapsed/time, so
			// the turn eases in fast: with time 1, at 0.5 s the body covers half of what remains.
			// Only yaw is copied over; pitch and roll keep their values.
			Quaternion slerped = Quaternion.Slerp(transform.rotation, rotationTarget, rotationTimer.Seconds() / rotationTime);
			float y = slerped.eulerAngles.y;
			Quaternion rotation = transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = y;
			rotation.eulerAngles = eulerAngles;
			transform.rotation = rotation;
		}
		else
			needRotation = false;
	}

	/// <summary>
	/// In far camera mode, aiming slows all movement to 1.5 and switches to the side-walk
	/// animation; in locked camera modes speed and animation are left alone.
	/// </summary>
	public virtual void AimCamera()
	{
		if (!lockedState && charMot.canControl)
		{
			if (!cameraIsLocked)
			{
				aniCont.currentAnimation = aniCont.SideWalks;
				SetSpeed(1.5f);
			}
			aimed = true;
			motion.GetNear();
			inGameGui.ShowCross();
		}
	}

	/// <summary>
	/// Locks the camera close without zoom and caps sideways and backward speed at 2.5; the forward
	/// cap keeps its previous value.
	/// </summary>
	public virtual void CloseCameraMode()
	{
		aniCont.currentAnimation = aniCont.NonTriggerWalks;
		cameraIsLocked = true;
		motion.GetNearNoZoom();
		inGameGui.ShowCross();
		charMot.movement.maxSidewaysSpeed = 2.5f;
		charMot.movement.maxBackwardsSpeed = 2.5f;
	}

	/// <summary>
	/// Unlocks the camera, then runs FreeRun, AimCamera and CameraDisaim in turn. When AimCamera's
	/// guard passes, the sequence ends with the crosshair hidden, aimed false and free-run
	/// settings.
	/// </summary>
	public virtual void FarCameraMode()
	{
		cameraIsLocked = false;
		FreeRun();
		AimCamera();
		CameraDisaim();
	}

	/// <summary>
	/// Close mode plus first person: the camera holder is moved onto the head position and the neck
	/// is shrunk.
	/// </summary>
	public virtual void FPSMode()
	{
		CloseCameraMode();
		motion.fpsMode = true;
		MotorMotionInput.cameraHolder.position = motion.playerHead.position;
		aniCont.shrinkNeck = true;
	}

	public virtual void TPSMode()
	{
		motion.fpsMode = false;
		aniCont.shrinkNeck = false;
		// A missing triggermode preference counts as on; any other stored value leaves camera mode
		// and triggerIsOn unchanged.
		if (!PlayerPrefs.HasKey("triggermode") || PlayerPrefs.GetInt("triggermode") == 1)
		{
			FarCameraMode();
			TriggerMode(true);
		}
	}

	public virtual void TriggerMode(bool val)
	{
		triggerIsOn = val;
	}

	/// <summary>
	/// Unlike CameraDisaim, this runs regardless of aimed or the camera lock.
	/// </summary>
	public virtual void ForceDisaim()
	{
		inGameGui.HideCross();
		FreeRun();
		motion.zoomed = false;
		aimed = false;
	}

	/// <summary>
	/// Does nothing unless aimed. In far mode it hides the crosshair and returns to free run; in
	/// locked modes only the zoom is dropped and the crosshair stays.
	/// </summary>
	public virtual void CameraDisaim()
	{
		if (aimed)
		{
			if (!cameraIsLocked)
			{
				inGameGui.HideCross();
				FreeRun();
			}
			else
				motion.zoomed = false;
			aimed = false;
		}
	}

	/// <summary>
	/// Only when not aiming: throws a grenade and unlocks at 80% of the throw clip, so a 1.5 s clip
	/// unlocks after 1.2 s.
	/// </summary>
	public virtual void GrenadeDisaim()
	{
		if (!aimed)
		{
			LockState();
			charMot.canControl = false;
			aniCont.AnimateGrenadeThrow();
			weaponCont.ThrowGrenade();
			Invoke("UnlockAfterGrenadeDisaim", aniCont.thisAnimation["RickThrowGrenade"].length * 0.8f);
		}
	}

	public virtual void UnlockAfterGrenadeDisaim()
	{
		// Fades the throw clip's weight to zero over 0.2 s, because unlocking comes before the
		// clip ends.
		aniCont.thisAnimation.Blend("RickThrowGrenade", 0, 0.2f);
		charMot.canControl = true;
		UnlockState();
		if (!cameraIsLocked)
			FreeRun();
	}

	/// <summary>
	/// One cap is applied to forward, sideways and backward speed.
	/// </summary>
	public virtual void SetSpeed(float speed)
	{
		charMot.movement.maxForwardSpeed = speed;
		charMot.movement.maxSidewaysSpeed = speed;
		charMot.movement.maxBackwardsSpeed = speed;
	}

	/// <summary>
	/// No receiver is required, so a weapon object without CheckBullets ignores the message.
	/// </summary>
	public virtual void TryToReload()
	{
		weaponCont.weapons[weaponCont.currentWeapon].SendMessage("CheckBullets", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Locks without clearing canControl and schedules no unlock; the state stays locked until
	/// EndReloading runs.
	/// </summary>
	public virtual void ReloadState()
	{
		if (!lockedState && charMot.canControl)
		{
			LockState();
			weaponCont.weapons[weaponCont.currentWeapon].SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
			aniCont.AnimateReloading();
		}
	}

	public virtual void EndReloading()
	{
		aniCont.EndReloading();
		UnlockState();
	}

	/// <summary>
	/// Skipped while locked; the Forced variants do the same without that check. After time
	/// seconds, SendToEndAction tells caller that the action ended.
	/// </summary>
	public virtual void ExternalAction(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
	{
		if (!lockedState)
		{
			LockState();
			charMot.canControl = false;
			// The weapon object stays active only when hideWeapon is false.
			weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
			aniCont.AnimateAction(ani);
			externalCaller = caller;
			Invoke("SendToEndAction", time);
		}
	}

	public virtual void ExternalActionForced(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
	{
		LockState();
		charMot.canControl = false;
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
		aniCont.AnimateAction(ani);
		externalCaller = caller;
		Invoke("SendToEndAction", time);
	}

	public virtual void ExternalAction(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
	{
		if (!lockedState)
		{
			LockState();
			charMot.canControl = false;
			weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
			aniCont.AnimateAction(ani, fadeTime);
			externalCaller = caller;
			Invoke("SendToEndAction", time);
		}
	}

	public virtual void ExternalActionForced(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
	{
		LockState();
		charMot.canControl = false;
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
		aniCont.AnimateAction(ani, fadeTime);
		externalCaller = caller;
		Invoke("SendToEndAction", time);
	}

	/// <summary>
	/// Unlocks, but control and weapon visibility are not restored here; EndExternalAction does
	/// that.
	/// </summary>
	public virtual void SendToEndAction()
	{
		externalCaller.SendMessage("EndAction", SendMessageOptions.DontRequireReceiver);
		UnlockState();
	}

	public virtual void EndExternalAction(bool hideWeapon)
	{
		// The flag is passed straight to SetActive, so true leaves the weapon shown.
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(hideWeapon);
		charMot.canControl = true;
		UnlockState();
	}

	/// <summary>
	/// While either flag is set, external must stay non-null, because ExternalPositionChange reads
	/// it every frame.
	/// </summary>
	public virtual void PlaceRelativeExternal(Transform external, bool position, bool rotation)
	{
		externalTransform = external;
		updateExternalPosition = position;
		updateExternalRotation = rotation;
	}

	public virtual void ExternalPositionChange()
	{
		if (updateExternalPosition)
			transform.position = Vector3.Lerp(transform.position, externalTransform.position, Time.deltaTime * 5);
		if (updateExternalRotation)
		{
			// Only the yaw of the eased rotation is applied, as in RotatingOvetTime.
			Quaternion slerped = Quaternion.Slerp(transform.rotation, externalTransform.rotation, Time.deltaTime * 5);
			float y = slerped.eulerAngles.y;
			Quaternion rotation = transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = y;
			rotation.eulerAngles = eulerAngles;
			transform.rotation = rotation;
		}
	}

	public virtual void StopExternalPositionChange()
	{
		updateExternalPosition = false;
		updateExternalRotation = false;
		externalTransform = null;
	}

	public virtual void FireState()
	{
		if (!lockedState && charMot.canControl)
			weaponCont.Fire();
	}

	public virtual void WeaponSwitchState()
	{
		// Switching also requires not aiming.
		if (!lockedState && !aimed && charMot.canControl)
			weaponCont.SwitchWeapon();
	}

	/// <summary>
	/// A plain flag with no count: a single UnlockState clears it however many locks were taken.
	/// </summary>
	public virtual void LockState()
	{
		lockedState = true;
	}

	public virtual void UnlockState()
	{
		lockedState = false;
	}

	/// <summary>
	/// Disabling this component stops its Update, so this instance no longer runs fall handling or
	/// the shared camera handler.
	/// </summary>
	public virtual void KillMain()
	{
		joystick.enabled = false;
		charMot.canControl = false;
		aniCont.enabled = false;
		weaponCont.enabled = false;
		enabled = false;
	}

	public virtual void DisablePlayerAndCameraControl()
	{
		motion.enabled = false;
	}

	public virtual void EnablePlayerAndCameraControl()
	{
		motion.enabled = true;
	}

	/// <summary>
	/// Hides the weapon and plays the pick-up clip at speed 3. When the clip ends, HoldObject gives
	/// movement back while lockedState and semiLockedState stay set, so firing, aiming and
	/// reloading remain blocked until ReleaseObject.
	/// </summary>
	public virtual void StartPickObject(AnimationClip aniclip)
	{
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
		LockState();
		charMot.canControl = false;
		aniCont.SetPickUpAnimation(aniclip);
		Invoke("HoldObject", aniclip.length);
		SetSpeed(3);
		semiLockedState = true;
	}

	public virtual void HoldObject()
	{
		charMot.canControl = true;
		aniCont.SetOnlyHoldAnimation();
	}

	/// <summary>
	/// Restores run speed; after the put-down clip, ReleaseObject shows the weapon, fades the hold
	/// pose and clears both locks.
	/// </summary>
	public virtual void StartPutDownObject(AnimationClip aniclip)
	{
		SetSpeed(maxRunSpeed);
		LockState();
		charMot.canControl = false;
		Invoke("ReleaseObject", aniclip.length);
		aniCont.PutDownAnimation(aniclip);
	}

	public virtual void ReleaseObject()
	{
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
		aniCont.BlendOutHoldAnimation();
		charMot.canControl = true;
		UnlockState();
		semiLockedState = false;
	}

	/// <summary>
	/// Locks but leaves movement control on; EndHealing unlocks after the heal clip's length.
	/// </summary>
	public virtual void StartHealing()
	{
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(false);
		LockState();
		aniCont.HealAnimation();
		Invoke("EndHealing", aniCont.thisAnimation["RickUseHealthpackInj"].length);
	}

	public virtual void EndHealing()
	{
		weaponCont.weapons[weaponCont.currentWeapon].gameObject.SetActive(true);
		UnlockState();
	}

	/// <summary>
	/// Starts a scripted camera shot: freezes the player, hides the GUI, detaches the camera and
	/// switches the shared handler to MovingCamera. It works through the static instance, so Awake
	/// must have run.
	/// </summary>
	public static void MoveCameraTo(Transform destination, float timeToMove, float timeToHold)
	{
		stateMachine.LockState();
		stateMachine.CameraDisaim();
		stateMachine.DisablePlayerAndCameraControl();
		UniversalJoystick.StopJoystick();
		stateMachine.joystick.TryToDisaim();
		stateMachine.charMot.movement.velocity = Vector3.zero;
		stateMachine.motion.motor.canControl = false;
		NetLevelControl.guiHolder.gameObject.SetActive(false);
		cameraDestObj = destination;
		cameraTimeToMove = timeToMove;
		cameraTimeToHold = timeToHold;
		cameraTimer.Reset();
		// Detached so the camera can be placed in world space away from its holder.
		MotorMotionInput.cameraObject.parent = null;
		currentAction = MovingCamera;
	}

	public static void MovingCamera()
	{
		if (cameraTimer.Seconds() < cameraTimeToMove)
		{
			// Example: with timeToMove 2, at 1 s the curve is sampled at 0.5. Both endpoints are
			// read every frame, so a moving holder or destination is followed.
			float t = stateMachine.cameraMoveCurve.Evaluate(cameraTimer.Seconds() / cameraTimeToMove);
			MotorMotionInput.cameraObject.position = Vector3.Lerp(MotorMotionInput.cameraHolder.position, cameraDestObj.position, t);
			MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(MotorMotionInput.cameraHolder.rotation, cameraDestObj.rotation, t);
		}
		else
		{
			// Reset so CameraWait counts the hold from arrival.
			cameraTimer.Reset();
			currentAction = CameraWait;
		}
	}

	public static void CameraWait()
	{
		if (cameraTimer.Seconds() > cameraTimeToHold)
		{
			cameraTimer.Reset();
            // Reparented before the return leg; positions are set in world space, so the parent
            // does not change the lerp.
            MotorMotionInput.cameraObject.parent = MotorMotionInput.cameraHolder;
            currentAction = CameraBack;
		}
	}

	public static void CameraBack()
	{
		if (cameraTimer.Seconds() < cameraTimeToMove)
		{
			float t = stateMachine.cameraMoveCurve.Evaluate(cameraTimer.Seconds() / cameraTimeToMove);
			// Same curve as the outward leg, with t running from the destination back to the
			// holder.
			MotorMotionInput.cameraObject.position = Vector3.Lerp(cameraDestObj.position, MotorMotionInput.cameraHolder.position, t);
			MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(cameraDestObj.rotation, MotorMotionInput.cameraHolder.rotation, t);
		}
		else
		{
			// Restores control, GUI and input, ends with lockedState cleared, and sets the shared
			// handler back to Wait.
			stateMachine.LockState();
			stateMachine.motion.motor.canControl = true;
			NetLevelControl.guiHolder.gameObject.SetActive(true);
			stateMachine.EnablePlayerAndCameraControl();
			stateMachine.UnlockState();
			currentAction = Wait;
		}
	}
}
