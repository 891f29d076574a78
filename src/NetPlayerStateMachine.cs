/*
 * Drives a player character's per-frame control states: Awake caches sibling components and
 * registers this instance and them in GlobalVar and the static stateMachine, then Update applies
 * external placement, timed yaw turns and key input before running two delegate chains. The
 * per-instance currentAction2 chain is the fall machine, CheckForFalling → CheckForPreFallTime →
 * FallState → CheckRealFallTime → EndFallState → UnlockingFall → CheckForFalling. The static
 * currentAction chain is the scripted camera move, MoveCameraTo → MovingCamera → CameraWait →
 * CameraBack → Wait, shared by every instance. Melee, grenade, reload, healing, pickup and
 * external animations check and set the single lockedState flag plus the motor's canControl. Most
 * of them end through Invoke after an animation clip's length.
 */
using System;
using UnityEngine;

[Serializable]
public class NetPlayerStateMachine : MonoBehaviour
{
	/// <summary>
	/// Runs before Awake; sets the starting fall-check step and a full run speed of 5. Awake then
	/// replaces fallTimer with a fresh Timer.
	/// </summary>
	public NetPlayerStateMachine()
	{
		maxRunSpeed = 5f;
		currentAction2 = this.CheckForFalling;
		fallTimer = new Timer();
		triggerIsOn = true;
	}

	/// <summary>
	/// Registers this instance and its components in GlobalVar and stateMachine, so the last
	/// instance to wake owns them. It needs GlobalVar.netGlobal to have a child at Gui/Joystick
	/// with a UniversalJoystick. FreeRun must stay after the GetComponent calls because it uses
	/// charMot and aniCont.
	/// </summary>
	public void Awake()
	{
		GlobalVar.playerGO = base.gameObject;
		NetPlayerStateMachine.stateMachine = base.gameObject.GetComponent<NetPlayerStateMachine>();
		GlobalVar.playerState = NetPlayerStateMachine.stateMachine;
		motion = (MotorMotionInput)base.GetComponent("MotorMotionInput");
		GlobalVar.motionInput = motion;
		weaponCont = (NetWeaponController)base.GetComponent(typeof(NetWeaponController));
		GlobalVar.playerWeapon = weaponCont;
		rotationTimer = new Timer();
		NetPlayerStateMachine.cameraTimer = new Timer();
		fallTimer = new Timer();
		this.@global = GlobalVar.netGlobal;
		this.inGameGui = GlobalVar.gameGui;
		damage = (NetPlayerDamageReciever)base.GetComponent(typeof(NetPlayerDamageReciever));
		charMot = (CharacterMotor)base.GetComponent("CharacterMotor");
		aniCont = (NetAnimationController)base.GetComponent(typeof(NetAnimationController));
		charCont = (CharacterController)base.GetComponent(typeof(CharacterController));
		joystick = (UniversalJoystick)this.@global.transform.Find("Gui/Joystick").gameObject.GetComponent(typeof(UniversalJoystick));
		this.FreeRun();
	}

	/// <summary>
	/// No-op step used as the idle value of the static currentAction chain.
	/// </summary>
	public static void Wait()
	{
	}

	public void Update()
	{
		// Runs while either flag from PlaceRelativeExternal is set; externalTransform must then be
		// non-null.
		if (this.updateExternalPosition || this.updateExternalRotation)
		{
			this.ExternalPositionChange();
		}
		if (this.needRotation)
		{
			this.RotatingOvetTime();
		}
		// Editor only: holding v triples the run limit (5 → 15), and releasing it restores
		// maxRunSpeed.
		if (Application.isEditor)
		{
			if (Input.GetKey("v"))
			{
				this.SetSpeed(this.maxRunSpeed * 3);
			}
			else
			{
				if (Input.GetKeyUp("v"))
				{
					this.SetSpeed(this.maxRunSpeed);
				}
			}
		}
		// GetKey is true every frame the key is held, so FPSMode and TPSMode are reapplied each
		// frame, not once per press.
		if (Input.GetKey("c"))
		{
			this.FPSMode();
		}
		if (Input.GetKey("x"))
		{
			this.TPSMode();
		}
		// The static camera chain runs before the per-instance fall chain; since it is shared,
		// each enabled instance's Update advances it.
		NetPlayerStateMachine.currentAction();
		this.currentAction2();
	}

	/// <summary>
	/// The ray starts 1 unit above the feet and reaches 2 units down, so ground within 1 unit below
	/// the feet counts as standing. Only a missed ray together with a downward speed beyond 0.2
	/// starts the grace timer; either condition alone does nothing.
	/// </summary>
	public void CheckForFalling()
	{
		if (!Physics.Raycast(base.transform.position + new Vector3(0f, 1f, 0f), -Vector3.up, out this.fallHit, 2f, 512))
		{
			if (this.charCont.velocity.y < -0.2f)
			{
				this.fallTimer.Reset();
				this.currentAction2 = this.CheckForPreFallTime;
			}
		}
	}

	/// <summary>
	/// Grace phase: the 1.5-unit ray reaches only 0.5 below the feet. Landing, or vertical speed
	/// above -0.1, ends it with zero damage. Otherwise, after 0.5 s, a speed still below -0.2
	/// starts the real fall; between -0.2 and -0.1 it keeps waiting.
	/// </summary>
	public void CheckForPreFallTime()
	{
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 1f, 0f), -Vector3.up, out this.fallHit, 1.5f, 512) || charCont.velocity.y > -0.1f)
		{
			this.EndFallState(0f);
		}
		else
		{
			if (this.fallTimer.Seconds() > 0.5f)
			{
				if (charCont.velocity.y < -0.2f)
				{
					this.FallState();
				}
			}
		}
	}

	/// <summary>
	/// Stores the start position that CheckRealFallTime measures from, drops aim, takes control
	/// away and locks the state so guarded actions are refused in mid-air.
	/// </summary>
	public void FallState()
	{
		this.fallPosition = base.transform.position;
		this.fallDamage = 0f;
		NetPlayerStateMachine.stateMachine.CameraDisaim();
		this.charMot.canControl = false;
		this.LockState();
		this.aniCont.StartFalling();
		this.currentAction2 = this.CheckRealFallTime;
	}

	public void CheckRealFallTime()
	{
		// Damage counts only past 3 units of drop, and it is then the whole drop times 6, not just
		// the excess: 3.5 units gives 21, 10 units gives 60, and anything over about 16.7 units
		// passes 100.
		if (this.fallPosition.y - base.transform.position.y > 3f)
		{
			this.fallDamage = (this.fallPosition.y - base.transform.position.y) * 6f;
		}
		// While damage stays above 100, this starts the death animation every frame.
		if (this.fallDamage > 100f)
		{
			this.aniCont.StartFallingToDeath();
		}
		if (Physics.Raycast(base.transform.position + new Vector3(0f, 1f, 0f), -Vector3.up, out this.fallHit, 1.5f, 512) || charCont.velocity.y > -0.1f)
		{
			// Landed: the landing wait counts from here.
			this.fallTimer.Reset();
			// A damage of exactly 100 also takes the lethal branch.
			if (this.fallDamage < 100f)
			{
				this.EndFallState(this.fallDamage);
			}
			else
			{
				// lastVelocity keeps the landing velocity, and deadByFall is set after Kill has
				// run.
				this.lastVelocity = charCont.velocity;
				this.damage.Kill();
				this.damage.deadByFall = true;
			}
		}
	}

	/// <summary>
	/// Shared exit for the grace phase (0 damage) and a survived fall; only positive damage builds
	/// a hit, placed 1 unit above the feet. Control stays off here and returns in UnlockingFall.
	/// </summary>
	public void EndFallState(float idamage)
	{
		if (idamage > 0f)
		{
			DamageParams damageParams = new DamageParams(base.transform, base.transform.position + new Vector3(0f, 1f, 0f), 200, idamage);
			this.damage.GetDamage(damageParams);
		}
		this.charMot.canControl = false;
		this.aniCont.StopFalling();
		this.currentAction2 = this.UnlockingFall;
	}

	/// <summary>
	/// Needs a FallEnd clip in aniCont.thisAnimation. Because lockedState is one flag, unlocking
	/// here also clears a lock taken by any other action.
	/// </summary>
	public void UnlockingFall()
	{
		// After a real fall the "FallEnd" wait counts from the landing; after the grace period it
		// counts from the start of the drop.
		if (this.fallTimer.Seconds() > this.aniCont.thisAnimation["FallEnd"].length)
		{
			this.UnlockState();
			this.charMot.canControl = true;
			this.currentAction2 = this.CheckForFalling;
		}
	}

	/// <summary>
	/// Returns to the unaimed free state: clears aimed, resets all three speed limits to
	/// maxRunSpeed and selects the Free animation set.
	/// </summary>
	public void FreeRun()
	{
		this.aimed = false;
		this.SetSpeed(this.maxRunSpeed);
		this.aniCont.currentAnimation = this.aniCont.Free;
	}

	/// <summary>
	/// Stabs only when the weapon controller reports a target; otherwise the button does nothing
	/// here.
	/// </summary>
	public void AimButtonAction()
	{
		if (!this.lockedState && this.charMot.canControl && this.weaponCont.FoundEnemyToStab())
		{
			this.weaponCont.StabEnemy();
		}
	}

	/// <summary>
	/// Swaps the held weapon for weapons[0] during the stab and freezes the motor. EndMeleeAttacks,
	/// invoked after the FrontStab clip length, swaps back, restores control and unlocks.
	/// </summary>
	public void FrontMeleeAttack()
	{
		if (!this.lockedState && this.charMot.canControl)
		{
			this.LockState();
			this.charMot.movement.velocity = Vector3.zero;
			this.charMot.canControl = false;
			this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(false);
			this.weaponCont.weapons[0].gameObject.SetActive(true);
			this.aniCont.AnimateFrontMeleeAttack();
			this.Invoke("EndMeleeAttacks", this.aniCont.thisAnimation["FrontStab"].length);
		}
	}

	/// <summary>
	/// Same flow as FrontMeleeAttack, timed by the BackStab clip.
	/// </summary>
	public void BackMeleeAttack()
	{
		if (!this.lockedState && this.charMot.canControl)
		{
			this.LockState();
			this.charMot.movement.velocity = Vector3.zero;
			this.charMot.canControl = false;
			this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(false);
			this.weaponCont.weapons[0].gameObject.SetActive(true);
			this.aniCont.AnimateBackMeleeAttack();
			this.Invoke("EndMeleeAttacks", this.aniCont.thisAnimation["BackStab"].length);
		}
	}

	public void EndMeleeAttacks()
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(true);
		this.weaponCont.weapons[0].gameObject.SetActive(false);
		this.charMot.canControl = true;
		this.UnlockState();
	}

	/// <summary>
	/// Starts a yaw-only turn that Update runs through RotatingOvetTime. A new call restarts the
	/// timer and replaces the target; a time of 0 ends at once without turning.
	/// </summary>
	public void RotateToOverTime(Quaternion rot, float time)
	{
		this.rotationTimer.Reset();
		this.rotationTime = time;
		this.rotationTarget = rot;
		this.needRotation = true;
	}

	/// <summary>
	/// Slerps from the current, already turned rotation, so each frame covers fraction t/time of
	/// what remains: with time 1 s, a frame at 0.5 s moves half the remaining angle. The turn runs
	/// faster than linear and stops when the timer passes time, with no final snap to the target.
	/// </summary>
	public void RotatingOvetTime()
	{
		if (this.rotationTimer.Seconds() < this.rotationTime)
		{
			Quaternion slerped = Quaternion.Slerp(base.transform.rotation, this.rotationTarget, this.rotationTimer.Seconds() / this.rotationTime);
			// Keeps only the yaw of the slerped result; the character's pitch and roll stay
			// unchanged.
			float y = slerped.eulerAngles.y;
			Quaternion rotation = base.transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = y;
			rotation.eulerAngles = eulerAngles;
			base.transform.rotation = rotation;
		}
		else
		{
			this.needRotation = false;
		}
	}

	/// <summary>
	/// In far mode, aiming switches to side-walk animations at speed 1.5. In close mode
	/// (cameraIsLocked) speed and animations are left alone. In both modes it zooms through
	/// motion.GetNear and shows the crosshair.
	/// </summary>
	public void AimCamera()
	{
		if (!this.lockedState && this.charMot.canControl)
		{
			if (!this.cameraIsLocked)
			{
				this.aniCont.currentAnimation = this.aniCont.SideWalks;
				this.SetSpeed(1.5f);
			}
			this.aimed = true;
			this.motion.GetNear();
			this.inGameGui.ShowCross();
		}
	}

	/// <summary>
	/// Caps sideways and backward speed at 2.5 but leaves forward speed as it was; cameraIsLocked
	/// stays true until FarCameraMode.
	/// </summary>
	public void CloseCameraMode()
	{
		this.aniCont.currentAnimation = this.aniCont.NonTriggerWalks;
		this.cameraIsLocked = true;
		this.motion.GetNearNoZoom();
		this.inGameGui.ShowCross();
		this.charMot.movement.maxSidewaysSpeed = 2.5f;
		this.charMot.movement.maxBackwardsSpeed = 2.5f;
	}

	/// <summary>
	/// Order matters: FreeRun resets speed and animations, AimCamera runs the aim path with
	/// cameraIsLocked false, then CameraDisaim hides the crosshair and calls FreeRun again, ending
	/// unaimed. If the state is locked or control is off, AimCamera does nothing and CameraDisaim
	/// finds aimed false.
	/// </summary>
	public void FarCameraMode()
	{
		this.cameraIsLocked = false;
		this.FreeRun();
		this.AimCamera();
		this.CameraDisaim();
	}

	/// <summary>
	/// Snaps the static camera holder to the head position on each call.
	/// </summary>
	public void FPSMode()
	{
		this.CloseCameraMode();
		this.motion.fpsMode = true;
		MotorMotionInput.cameraHolder.position = this.motion.playerHead.position;
		this.aniCont.shrinkNeck = true;
	}

	/// <summary>
	/// Far mode is reapplied only while the camera isn't locked, so after FPSMode the close-camera
	/// state and its reduced speeds stay. This only leaves first person and restores the neck.
	/// </summary>
	public void TPSMode()
	{
		if (!this.cameraIsLocked)
		{
			this.FarCameraMode();
		}
		this.motion.fpsMode = false;
		this.aniCont.shrinkNeck = false;
	}

	public void TriggerMode(bool val)
	{
		this.triggerIsOn = val;
	}

	/// <summary>
	/// Does nothing unless aimed. In far mode it hides the crosshair and returns to free run; in
	/// close mode it only drops the zoom and keeps the crosshair.
	/// </summary>
	public void CameraDisaim()
	{
		if (this.aimed)
		{
			if (!this.cameraIsLocked)
			{
				this.inGameGui.HideCross();
				this.FreeRun();
			}
			else
			{
				this.motion.zoomed = false;
			}
			this.aimed = false;
		}
	}

	/// <summary>
	/// Throws only when not aimed. Control returns at 80% of the RickThrowGrenade clip, for example
	/// 1.2 s for a 1.5 s clip.
	/// </summary>
	public void GrenadeDisaim()
	{
		if (!this.aimed)
		{
			this.LockState();
			this.charMot.canControl = false;
			this.aniCont.AnimateGrenadeThrow();
			this.weaponCont.ThrowGrenade();
			this.Invoke("UnlockAfterGrenadeDisaim", this.aniCont.thisAnimation["RickThrowGrenade"].length * 0.8f);
		}
	}

	public void UnlockAfterGrenadeDisaim()
	{
		// Fades the grenade clip's weight to 0 over 0.2 s instead of cutting it.
		this.aniCont.thisAnimation.Blend("RickThrowGrenade", 0f, 0.2f);
		this.charMot.canControl = true;
		this.UnlockState();
		this.FreeRun();
	}

	/// <summary>
	/// Sets forward, sideways and backward limits together, which overrides the 2.5 caps from
	/// CloseCameraMode.
	/// </summary>
	public void SetSpeed(float speed)
	{
		this.charMot.movement.maxForwardSpeed = speed;
		this.charMot.movement.maxSidewaysSpeed = speed;
		this.charMot.movement.maxBackwardsSpeed = speed;
	}

	/// <summary>
	/// Sent by name to the current weapon's GameObject; nothing happens if no component there has
	/// CheckBullets.
	/// </summary>
	public void TryToReload()
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].SendMessage("CheckBullets", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Leaves movement enabled; the lock stays set until EndReloading runs.
	/// </summary>
	public void ReloadState()
	{
		if (!this.lockedState && this.charMot.canControl)
		{
			this.LockState();
			this.weaponCont.weapons[this.weaponCont.currentWeapon].SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
			this.aniCont.AnimateReloading();
		}
	}

	public void EndReloading()
	{
		this.aniCont.EndReloading();
		this.UnlockState();
	}

	/// <summary>
	/// Guarded variant, refused while locked. After time seconds, SendToEndAction sends EndAction
	/// to caller and clears the lock. Motor control and weapon visibility stay as set here until
	/// EndExternalAction.
	/// </summary>
	public void ExternalAction(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
	{
		if (!this.lockedState)
		{
			this.LockState();
			this.charMot.canControl = false;
			this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
			this.aniCont.AnimateAction(ani);
			this.externalCaller = caller;
			this.Invoke("SendToEndAction", time);
		}
	}

	/// <summary>
	/// Same as the guarded ExternalAction, but it runs even when already locked and replaces
	/// externalCaller.
	/// </summary>
	public void ExternalActionForced(AnimationClip ani, float time, GameObject caller, bool hideWeapon)
	{
		this.LockState();
		this.charMot.canControl = false;
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
		this.aniCont.AnimateAction(ani);
		this.externalCaller = caller;
		this.Invoke("SendToEndAction", time);
	}

	/// <summary>
	/// Overload that passes fadeTime on to AnimateAction; otherwise identical to the guarded
	/// variant.
	/// </summary>
	public void ExternalAction(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
	{
		if (!this.lockedState)
		{
			this.LockState();
			this.charMot.canControl = false;
			this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
			this.aniCont.AnimateAction(ani, fadeTime);
			this.externalCaller = caller;
			this.Invoke("SendToEndAction", time);
		}
	}

	public void ExternalActionForced(AnimationClip ani, float time, float fadeTime, GameObject caller, bool hideWeapon)
	{
		this.LockState();
		this.charMot.canControl = false;
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(!hideWeapon);
		this.aniCont.AnimateAction(ani, fadeTime);
		this.externalCaller = caller;
		this.Invoke("SendToEndAction", time);
	}

	public void SendToEndAction()
	{
		this.externalCaller.SendMessage("EndAction", SendMessageOptions.DontRequireReceiver);
		this.UnlockState();
	}

	/// <summary>
	/// The argument goes straight to SetActive, so true shows the weapon and false hides it.
	/// </summary>
	public void EndExternalAction(bool hideWeapon)
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(hideWeapon);
		this.charMot.canControl = true;
		this.UnlockState();
	}

	/// <summary>
	/// Passing false for both flags stops the Update calls but keeps the reference;
	/// StopExternalPositionChange also clears it.
	/// </summary>
	public void PlaceRelativeExternal(Transform external, bool position, bool rotation)
	{
		this.externalTransform = external;
		this.updateExternalPosition = position;
		this.updateExternalRotation = rotation;
	}

	public void ExternalPositionChange()
	{
		if (this.updateExternalPosition)
		{
			// Frame-rate dependent easing: each frame covers deltaTime*5 of the remaining gap,
			// about 8% at 60 fps, so it approaches the target without reaching it exactly. Lerp
			// clamps t at 1, so a frame with deltaTime over 0.2 snaps.
			base.transform.position = Vector3.Lerp(base.transform.position, this.externalTransform.position, Time.deltaTime * 5f);
		}
		if (this.updateExternalRotation)
		{
			// Same easing for rotation, again applying only the yaw.
			Quaternion slerped = Quaternion.Slerp(base.transform.rotation, this.externalTransform.rotation, Time.deltaTime * 5f);
			float y = slerped.eulerAngles.y;
			Quaternion rotation = base.transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = y;
			rotation.eulerAngles = eulerAngles;
			base.transform.rotation = rotation;
		}
	}

	public void StopExternalPositionChange()
	{
		this.updateExternalPosition = false;
		this.updateExternalRotation = false;
		this.externalTransform = null;
	}

	public void FireState()
	{
		if (!this.lockedState && this.charMot.canControl)
		{
			this.weaponCont.Fire();
		}
	}

	/// <summary>
	/// Unlike firing, switching is also refused while aimed.
	/// </summary>
	public void WeaponSwitchState()
	{
		if (!this.lockedState && !this.aimed && this.charMot.canControl)
		{
			this.weaponCont.SwitchWeapon();
		}
	}

	/// <summary>
	/// lockedState is one flag, not a count: a single UnlockState clears it for every action that
	/// set it.
	/// </summary>
	public void LockState()
	{
		this.lockedState = true;
	}

	public void UnlockState()
	{
		this.lockedState = false;
	}

	/// <summary>
	/// Disabling this component stops Update, which halts both the fall chain and this instance's
	/// run of the camera chain.
	/// </summary>
	public void KillMain()
	{
		this.joystick.enabled = false;
		this.charMot.canControl = false;
		this.aniCont.enabled = false;
		this.weaponCont.enabled = false;
		this.enabled = false;
	}

	public void DisablePlayerAndCameraControl()
	{
		this.motion.enabled = false;
	}

	public void EnablePlayerAndCameraControl()
	{
		this.motion.enabled = true;
	}

	/// <summary>
	/// After the clip, HoldObject gives movement back at speed 2 while lockedState stays set. Fire,
	/// reload, aim and weapon switch stay refused until ReleaseObject.
	/// </summary>
	public void StartPickObject(AnimationClip aniclip)
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(false);
		this.LockState();
		this.charMot.canControl = false;
		this.aniCont.SetPickUpAnimation(aniclip);
		this.Invoke("HoldObject", aniclip.length);
		this.SetSpeed(2f);
		this.semiLockedState = true;
	}

	public void HoldObject()
	{
		this.charMot.canControl = true;
		this.aniCont.SetOnlyHoldAnimation();
	}

	/// <summary>
	/// Speed returns to maxRunSpeed at once; after the clip, ReleaseObject shows the weapon again
	/// and unlocks.
	/// </summary>
	public void StartPutDownObject(AnimationClip aniclip)
	{
		this.SetSpeed(this.maxRunSpeed);
		this.LockState();
		this.charMot.canControl = false;
		this.Invoke("ReleaseObject", aniclip.length);
		this.aniCont.PutDownAnimation(aniclip);
	}

	public void ReleaseObject()
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(true);
		this.aniCont.BlendOutHoldAnimation();
		this.charMot.canControl = true;
		this.UnlockState();
		this.semiLockedState = false;
	}

	/// <summary>
	/// Locks and hides the weapon for the length of the RickUseHealthpackInj clip but leaves motor
	/// control on.
	/// </summary>
	public void StartHealing()
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(false);
		this.LockState();
		this.aniCont.HealAnimation();
		this.Invoke("EndHealing", this.aniCont.thisAnimation["RickUseHealthpackInj"].length);
	}

	public void EndHealing()
	{
		this.weaponCont.weapons[this.weaponCont.currentWeapon].gameObject.SetActive(true);
		this.UnlockState();
	}

	/// <summary>
	/// Acts on the static stateMachine, so an instance must have run Awake. Freezes the player,
	/// hides the GUI holder and unparents the camera so holder movement no longer carries it. Then
	/// hands the static chain to MovingCamera; the same timeToMove is used for the return.
	/// </summary>
	public static void MoveCameraTo(Transform destination, float timeToMove, float timeToHold)
	{
		NetPlayerStateMachine.stateMachine.LockState();
		NetPlayerStateMachine.stateMachine.CameraDisaim();
		NetPlayerStateMachine.stateMachine.DisablePlayerAndCameraControl();
		UniversalJoystick.StopJoystick();
		NetPlayerStateMachine.stateMachine.joystick.TryToDisaim();
		NetPlayerStateMachine.stateMachine.charMot.movement.velocity = Vector3.zero;
		NetPlayerStateMachine.stateMachine.motion.motor.canControl = false;
		NetLevelControl.guiHolder.gameObject.SetActive(false);
		NetPlayerStateMachine.cameraDestObj = destination;
		NetPlayerStateMachine.cameraTimeToMove = timeToMove;
		NetPlayerStateMachine.cameraTimeToHold = timeToHold;
		NetPlayerStateMachine.cameraTimer.Reset();
		MotorMotionInput.cameraObject.parent = null;
		NetPlayerStateMachine.currentAction = NetPlayerStateMachine.MovingCamera;
	}

	public static void MovingCamera()
	{
		// A timeToMove of 0 skips this branch, so the division below never divides by zero.
		if (NetPlayerStateMachine.cameraTimer.Seconds() < NetPlayerStateMachine.cameraTimeToMove)
		{
			// cameraMoveCurve maps progress 0..1 to a blend weight; with timeToMove 2 s, at 1 s
			// the curve is evaluated at 0.5.
			float blend = NetPlayerStateMachine.stateMachine.cameraMoveCurve.Evaluate(NetPlayerStateMachine.cameraTimer.Seconds() / NetPlayerStateMachine.cameraTimeToMove);
			// Lerps from the live holder pose, so if the holder moves, the start point follows it.
			MotorMotionInput.cameraObject.position = Vector3.Lerp(MotorMotionInput.cameraHolder.position, NetPlayerStateMachine.cameraDestObj.position, blend);
			MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(MotorMotionInput.cameraHolder.rotation, NetPlayerStateMachine.cameraDestObj.rotation, blend);
		}
		else
		{
			NetPlayerStateMachine.cameraTimer.Reset();
			NetPlayerStateMachine.currentAction = NetPlayerStateMachine.CameraWait;
		}
	}

	public static void CameraWait()
	{
		if (NetPlayerStateMachine.cameraTimer.Seconds() > NetPlayerStateMachine.cameraTimeToHold)
		{
			NetPlayerStateMachine.cameraTimer.Reset();
			// Reparents before the return trip; the return lerp still writes world position and
			// rotation each frame.
			MotorMotionInput.cameraObject.parent = MotorMotionInput.cameraHolder;
			NetPlayerStateMachine.currentAction = NetPlayerStateMachine.CameraBack;
		}
	}

	public static void CameraBack()
	{
		if (NetPlayerStateMachine.cameraTimer.Seconds() < NetPlayerStateMachine.cameraTimeToMove)
		{
			float blend = NetPlayerStateMachine.stateMachine.cameraMoveCurve.Evaluate(NetPlayerStateMachine.cameraTimer.Seconds() / NetPlayerStateMachine.cameraTimeToMove);
			MotorMotionInput.cameraObject.position = Vector3.Lerp(NetPlayerStateMachine.cameraDestObj.position, MotorMotionInput.cameraHolder.position, blend);
			MotorMotionInput.cameraObject.rotation = Quaternion.Lerp(NetPlayerStateMachine.cameraDestObj.rotation, MotorMotionInput.cameraHolder.rotation, blend);
		}
		else
		{
			// LockState followed by UnlockState leaves lockedState false, which clears any lock
			// other actions took during the move; the chain then idles on Wait.
			NetPlayerStateMachine.stateMachine.LockState();
			NetPlayerStateMachine.stateMachine.motion.motor.canControl = true;
			NetLevelControl.guiHolder.gameObject.SetActive(true);
			NetPlayerStateMachine.stateMachine.EnablePlayerAndCameraControl();
			NetPlayerStateMachine.stateMachine.UnlockState();
			NetPlayerStateMachine.currentAction = NetPlayerStateMachine.Wait;
		}
	}

	public void Main()
	{
	}

	[NonSerialized]
	public CharacterController charCont;

	[NonSerialized]
	public CharacterMotor charMot;

	[NonSerialized]
	public MotorMotionInput motion;

	[NonSerialized]
	public NetAnimationController aniCont;

	[NonSerialized]
	public NetWeaponController weaponCont;

	[NonSerialized]
	public GameObject @global;

	[NonSerialized]
	public NetGameGui inGameGui;

	[NonSerialized]
	public UniversalJoystick joystick;

	[NonSerialized]
	public NetPlayerDamageReciever damage;

	[NonSerialized]
	public int lastWeaponSlot;

	/// <summary>
	/// Last instance to run Awake; the static camera methods and FallState go through it.
	/// </summary>
	[NonSerialized]
	public static NetPlayerStateMachine stateMachine;

	[NonSerialized]
	public bool updateExternalPosition;

	[NonSerialized]
	public bool updateExternalRotation;

	[NonSerialized]
	public Transform externalTransform;

	[NonSerialized]
	public bool lockPhysics;

	[NonSerialized]
	public GameObject externalCaller;

	[NonSerialized]
	public bool aimed;

	[NonSerialized]
	public bool lockedState;

	/// <summary>
	/// True from StartPickObject until ReleaseObject.
	/// </summary>
	[NonSerialized]
	public bool semiLockedState;

	/// <summary>
	/// Set on the component; MovingCamera and CameraBack evaluate it with progress from 0 to 1.
	/// </summary>
	public AnimationCurve cameraMoveCurve;

	/// <summary>
	/// Current step of the fall chain; Update calls it every frame.
	/// </summary>
	public System.Action currentAction2;

	public RaycastHit fallHit;

	/// <summary>
	/// Reset when the drop starts and again on landing; UnlockingFall measures the FallEnd length
	/// against it.
	/// </summary>
	public Timer fallTimer;

	public float fallDamage;

	public Vector3 fallPosition;

	public Vector3 lastVelocity;

	/// <summary>
	/// True in close and first-person camera mode; it changes what AimCamera, CameraDisaim and
	/// TPSMode do.
	/// </summary>
	public bool cameraIsLocked;

	public bool triggerIsOn;

	[NonSerialized]
	public float maxRunSpeed;

	[NonSerialized]
	public Timer rotationTimer;

	[NonSerialized]
	public float rotationTime;

	[NonSerialized]
	public bool needRotation;

	[NonSerialized]
	public Quaternion rotationTarget;

	/// <summary>
	/// Static, so it is shared by all instances: one camera move runs at a time, and a new
	/// MoveCameraTo restarts it.
	/// </summary>
	[NonSerialized]
	public static Timer cameraTimer;

	[NonSerialized]
	public static Transform cameraDestObj;

	[NonSerialized]
	public static float cameraTimeToMove;

	[NonSerialized]
	public static float cameraTimeToHold;

	[NonSerialized]
	public static System.Action currentAction = NetPlayerStateMachine.Wait;
}
