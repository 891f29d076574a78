/*
 * Drives a legacy Animation component on the player body from the character's movement, weapon
 * swaps and one-off actions. Start takes shared references from GlobalVar, finds bones by
 * hierarchy path, and gives the built-in clips their layers and blend modes. Each Update refreshes
 * horizontalVelocity from the CharacterController and calls whatever locomotion method
 * currentAnimation holds, which is Free by default. LateUpdate runs after the pose is sampled and
 * turns the spine toward the camera while zoomed. The other public methods add or restart clips on
 * higher layers so they play over locomotion; Free reads the weapon walk and run clips, so both
 * must be assigned before the first Update.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

[System.Serializable]
public class NetAnimationController : MonoBehaviour {

	public AnimationClip weaponStayAnimation;
	public AnimationClip weaponWalkAnimation;
	public AnimationClip weaponRunAnimation;
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public AnimationClip pickUpAnimation;
	public AnimationClip holdAnimation;
	public AnimationClip putDownAnimation;
	[System.NonSerialized]
	public NetPlayerStateMachine state;
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	[System.NonSerialized]
	public SoundManager soundManager;
	[System.NonSerialized]
	public Animation thisAnimation;
	
	[System.NonSerialized]
	public System.Action currentAnimation;
	[System.NonSerialized]
	public CharacterController charCont;
	[System.NonSerialized]
	public Vector3 horizontalVelocity;
	
	[System.NonSerialized]
	public Transform spine;
	[System.NonSerialized]
	public Transform chest;
	[System.NonSerialized]
	public Transform neck;
	[System.NonSerialized]
	public Transform shoulderL;
	[System.NonSerialized]
	public Transform shoulderR;
	
	/// <summary>
	/// Maps horizontal speed to the delay between footstep sounds while Free is walking or running.
	/// </summary>
	public AnimationCurve stepSoundSync;
	
	[System.NonSerialized]
	public float lastEulerAnglesY;
	[System.NonSerialized]
	public float tilt;
	/// <summary>
	/// Recomputed from the spine bone every LateUpdate, so any serialized value is overwritten on
	/// the first frame.
	/// </summary>
	public Quaternion spineAniRotation;
	public float spineAniXRotation;
	
	/// <summary>
	/// Weight from 0 (animated spine) to 1 (spine follows the camera); it moves 4 per second, so a
	/// full switch takes 0.25 s.
	/// </summary>
	public float spineInfluence;
	
	/// <summary>
	/// A zero scale on the neck also collapses every bone below it.
	/// </summary>
	public bool shrinkNeck;

	/// <summary>
	/// Unity deserializes inspector values after this runs, so these are only defaults for fields
	/// that are not serialized or not yet saved.
	/// </summary>
	public NetAnimationController () {
		currentAnimation = Free;
		spineInfluence = 1.0f;
	}

	public virtual void Start () {
		soundManager = GetComponent<SoundManager>();
		charCont = (CharacterController)GetComponent("CharacterController");
		state = GlobalVar.playerState;
		motionInput = GlobalVar.motionInput;
		thisAnimation = GetComponent<Animation>();
		// These paths must match the rig; if chest is not found, the shoulder lookups below throw.
		chest = transform.Find("metarig/Hips/Spine/Spine1/Spine2");
		neck = transform.Find("metarig/Hips/Spine/Spine1/Spine2/Neck");
		shoulderL = chest.Find("LeftShoulder");
		shoulderR = chest.Find("RightShoulder");
		spine = transform.Find("metarig/Hips/Spine/Spine1");
		
		horizontalVelocity = charCont.velocity;
		// In legacy Animation, higher layers take their weight first and lower layers share what
		// is left, so stay (0) shows only when run (2) and walk, backwards and strafe (4) are
		// faded out.
		thisAnimation["RickDefaultStay"].layer = 0;
		thisAnimation["RickDefaultRun"].layer = 2;
		thisAnimation["RickDefaultWalk"].layer = 4;
		thisAnimation["RickBackwards"].layer = 4;
		thisAnimation["RickStrafe"].layer = 4;
		thisAnimation["RickPickUp"].layer = 6;
		
		// Additive on layer 99 and limited to the spine and its children, so the hit flinch is
		// added on top of whatever the body is doing.
		thisAnimation["RickGetHit"].blendMode = AnimationBlendMode.Additive;
		thisAnimation["RickGetHit"].layer = 99;
		thisAnimation["RickGetHit"].wrapMode = WrapMode.Once;
		thisAnimation["RickGetHit"].AddMixingTransform(spine);
		
		// Additive so the lean is laid over the run or walk pose instead of replacing it.
		thisAnimation["TiltRight"].blendMode = AnimationBlendMode.Additive;
		thisAnimation["TiltLeft"].blendMode = AnimationBlendMode.Additive;
		// Seeds the heading so the first tilt in Free measures a real turn and not the difference
		// from zero.
		lastEulerAnglesY = transform.eulerAngles.y;
		
		thisAnimation["RickAimGrenade"].layer = 10;
		thisAnimation["RickAimGrenade"].AddMixingTransform(spine);
		thisAnimation["RickThrowGrenade"].layer = 11;
		
		thisAnimation["RickUseHealthpackInj"].layer = 30;
		thisAnimation["RickUseHealthpackInj"].AddMixingTransform(chest);
		
		thisAnimation["Falling"].layer = 31;
		thisAnimation["FallEnd"].layer = 32;
		thisAnimation["FallingToDeath"].layer = 33;
		
		thisAnimation.Play("RickDefaultStay");
	}
	
	public virtual void Update () {
		// Vertical velocity is dropped so jumping or falling does not count as walking or running.
		horizontalVelocity = new Vector3(charCont.velocity.x, 0, charCont.velocity.z);
		currentAnimation();
	}
	
	public virtual void LateUpdate () {
		// LateUpdate runs after animation is applied, so this reads the animated spine pose and
		// the write below overrides it for this frame.
		spineAniRotation = spine.rotation;
		
		// Rotates the bone into the frame used for blending with the camera; the matching -90
		// after the blend undoes it.
		spineAniRotation *= Quaternion.Euler(0, 0, 90);
		
		// Starting from 0, a tenth of a second zoomed gives 0.4, and the clamp holds it at 1.
		if (motionInput.zoomed) {
			spineInfluence += Time.deltaTime * 4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1f);
		} else {
			spineInfluence -= Time.deltaTime * 4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1f);
		}
		 
		Quaternion rot = MotorMotionInput.cameraHolder.rotation;
		// Fixed -20 pitch and 20 yaw offset added to the camera holder's rotation before the spine
		// is blended toward it.
		rot *= Quaternion.Euler(-20, 20, 0);
		
		// At spineInfluence 0 the animated pose is kept; at 1 the spine matches the offset camera
		// rotation.
		Quaternion spineRotation = Quaternion.Lerp(spineAniRotation, rot, spineInfluence);
		
		spineRotation *= Quaternion.Euler(0, 0, -90);
		
		spine.rotation = spineRotation;
		
		// Applied every frame while the flag is set; clearing it does not restore the neck scale.
		if (shrinkNeck) neck.localScale = new Vector3(0, 0, 0);
	}
	
	public virtual void Free () {
		// Fades out the backwards, strafe and aim clips that the other locomotion modes may have
		// left on.
		thisAnimation.Blend("RickBackwards", 0, 0.2f);
		thisAnimation.Blend("RickStrafe", 0, 0.2f);
		if (aimAnimation) thisAnimation.Blend(aimAnimation.name, 0, 0.2f);
		
		// Above 2 units/s runs, above 0.1 walks, otherwise stands; at speed 6 both run clips play
		// at speed 1.
		if (horizontalVelocity.magnitude > 2) {
			soundManager.autoplaySteps = true;
			float runAniSpeed = horizontalVelocity.magnitude / 6;
			thisAnimation["RickDefaultRun"].speed = runAniSpeed;
			thisAnimation[weaponRunAnimation.name].speed = runAniSpeed;
			
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
			
			// Body run weight grows as speed/4 and the weapon run as speed/6; at speed 3 that is
			// 0.75 and 0.5.
			thisAnimation.Blend("RickDefaultRun", horizontalVelocity.magnitude / 4, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, horizontalVelocity.magnitude / 6, 0.2f);
			
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
			soundManager.volumeChange = horizontalVelocity.magnitude / 6;
		} else if (horizontalVelocity.magnitude > 0.1f) {
			soundManager.autoplaySteps = true;
			// At speed 1 the walk factor is 0.5, so the body walk plays at 0.9 and the weapon walk
			// at 0.5.
			float walkAniSpeed = horizontalVelocity.magnitude / 2;
			thisAnimation["RickDefaultWalk"].speed = walkAniSpeed * 1.8f;
			thisAnimation[weaponWalkAnimation.name].speed = walkAniSpeed;
			
			thisAnimation.Blend("RickDefaultWalk", 1, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 1, 0.2f);
			
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
			
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
			soundManager.volumeChange = horizontalVelocity.magnitude / 6;
		} else {
			soundManager.autoplaySteps = false;
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
			
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
			
			thisAnimation.CrossFade("RickDefaultStay", 0.2f);
		}
		
		// Yaw change since last frame scaled by speed; turning 10 degrees in a frame at 2 units/s
		// gives 10/20*2 = 1, the clamp limit. A turn across 0/360 counts as the short way round.
		tilt = Mathf.DeltaAngle(lastEulerAnglesY, transform.eulerAngles.y);
		tilt = Mathf.Clamp((tilt / 20) * horizontalVelocity.magnitude, -1, 1);
		// Opposite signs, so turning one way drives TiltLeft and the other way TiltRight.
		thisAnimation.Blend("TiltRight", -tilt, 0.1f);
		thisAnimation.Blend("TiltLeft", tilt, 0.1f);
		// Stored for the next frame's turn measurement.
		lastEulerAnglesY = transform.eulerAngles.y;
	}
	
	/// <summary>
	/// Movement relative to facing picks forward walk, backwards or strafe; footstep autoplay is
	/// off and both tilt clips are faded out.
	/// </summary>
	public virtual void SideWalks () {
		soundManager.autoplaySteps = false;
		thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
		thisAnimation.Blend("TiltRight", 0, 0.1f);
		thisAnimation.Blend("TiltLeft", 0, 0.1f);
		// Both angles are unsigned, 0 to 180; moving diagonally forward-right gives 45 and 45, so
		// walk and backwards fade out (45 is not below 45) and strafe plays forward.
		float angleForward = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
	
		float angleRight = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
		
		if (horizontalVelocity.magnitude > 0.2f) {
			if (angleForward < 45) {
				thisAnimation.CrossFade("RickDefaultWalk");
			} else if (angleForward > 120) {
				thisAnimation.CrossFade("RickBackwards");
			} else {
				thisAnimation.Blend("RickDefaultWalk", 0, 0.3f);
				thisAnimation.Blend("RickBackwards", 0, 0.3f);
			}
			
			if (angleRight < 50) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				// Strafe plays forward for rightward motion and, with negative speed below, in
				// reverse for leftward motion (angle to right above 110).
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude / 1.2f;
			} else if (angleRight > 110) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude / 1.2f;
			} else thisAnimation.Blend("RickStrafe", 0, 0.3f);
			
			thisAnimation["RickDefaultWalk"].speed = horizontalVelocity.magnitude;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude;
		} else {
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend("RickBackwards", 0, 0.2f);
			thisAnimation.Blend("RickStrafe", 0, 0.2f);
		}
	}
	
	/// <summary>
	/// Same angle rules as SideWalks but the forward case crossfades the run clip; the aim clip
	/// fades out over one second while the camera is locked, and step sounds and tilt are left as
	/// they are.
	/// </summary>
	public virtual void NonTriggerWalks () {
		if (aimAnimation && state.cameraIsLocked) thisAnimation.Blend(aimAnimation.name, 0, 1);
		float angleForward = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
	
		float angleRight = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
	
		if (horizontalVelocity.magnitude > 0.2f) {
			if (angleForward < 45) {
				thisAnimation.CrossFade("RickDefaultRun");
			} else if (angleForward > 120) {
				thisAnimation.CrossFade("RickBackwards");
			} else {
				thisAnimation.Blend("RickDefaultRun", 0, 0.3f);
				thisAnimation.Blend("RickBackwards", 0, 0.3f);
			}
			
			if (angleRight < 50) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude / 1.2f;
			} else if (angleRight > 110) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude / 1.2f;
			} else thisAnimation.Blend("RickStrafe", 0, 0.3f);
			
			// Forward run plays at speed/6 while backwards plays at the raw speed.
			float runAniSpeed = horizontalVelocity.magnitude / 6;
			thisAnimation["RickDefaultRun"].speed = runAniSpeed;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude;
		} else {
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend("RickBackwards", 0, 0.2f);
			thisAnimation.Blend("RickStrafe", 0, 0.2f);
		}
	}
	
	/// <summary>
	/// Each non-null argument becomes the weapon clip for its role: a different clip fades the old
	/// one out, is added under its own name and gets its layer. Replacing stay, walk or run reads
	/// the old clip's name, so the old one must be set. Walk and run are limited to the shoulders,
	/// the others to the chest.
	/// </summary>
	public virtual void ReplaceAnimations (AnimationClip stay, AnimationClip walk, AnimationClip run, AnimationClip aim, AnimationClip shoot, AnimationClip reload) {
		if (stay) {
			if (weaponStayAnimation!=stay) {
				thisAnimation.Blend(weaponStayAnimation.name, 0, 0.2f);
				thisAnimation.AddClip(stay, stay.name);
				weaponStayAnimation = stay;
				thisAnimation[weaponStayAnimation.name].layer = 1;
			}
			// Runs even when the stay clip is unchanged, as does the crossfade to it.
			thisAnimation[weaponStayAnimation.name].AddMixingTransform(chest);
			thisAnimation.CrossFade(weaponStayAnimation.name, 0.2f);
		}
		if (walk)
			if (weaponWalkAnimation!=walk) {
				thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
				thisAnimation.AddClip(walk, walk.name);
				weaponWalkAnimation = walk;
				thisAnimation[weaponWalkAnimation.name].layer = 5;
				
				thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderR);
				thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderL);
			}
			
			
		if (run) {
			if (weaponRunAnimation!=run) {
				thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
				thisAnimation.AddClip(run, run.name);
				weaponRunAnimation = run;
				thisAnimation[weaponRunAnimation.name].layer = 3;
			}
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderR);
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderL);
		}
		
		
		// Aim and shoot are only set up when the clip differs; reload is added and configured on
		// every call.
		if (aim)
			if (aimAnimation!=aim) {
				thisAnimation.AddClip(aim, aim.name);
				aimAnimation = aim;
				thisAnimation[aimAnimation.name].AddMixingTransform(chest);
				thisAnimation[aimAnimation.name].layer = 10;
			}
			
		if (shoot)
			if (shootAnimation!=shoot) {
				thisAnimation.AddClip(shoot, shoot.name);
				shootAnimation = shoot;
				thisAnimation[shootAnimation.name].AddMixingTransform(chest);
				thisAnimation[shootAnimation.name].layer = 11;
			}
			
		if (reload) {
			thisAnimation.AddClip(reload, reload.name);
			reloadAnimation = reload;
			thisAnimation[reloadAnimation.name].AddMixingTransform(chest);
			thisAnimation[reloadAnimation.name].layer = 12;
		}
	}
	
	/// <summary>
	/// Zero fade snaps to the shoot clip on layer 11; unlike reload, its time is not rewound first.
	/// </summary>
	public virtual void AnimateFire () {
		thisAnimation.CrossFade(shootAnimation.name, 0);
	}
	
	public virtual void AnimateReloading () {
		// Rewinding first makes a reload that is already playing restart from the beginning.
		thisAnimation[reloadAnimation.name].normalizedTime = 0;
		thisAnimation.CrossFade(reloadAnimation.name, 0.2f);
	}
	
	public virtual void EndReloading () {
		thisAnimation.Blend(reloadAnimation.name, 0, 0.1f);
	}
	
	public virtual void AnimatePickUp () {
		thisAnimation["RickPickUp"].normalizedTime = 0;
		thisAnimation.CrossFade("RickPickUp", 0.2f);
	}
	
	public virtual void EndPickUp () {
		thisAnimation.Blend("RickPickUp", 0, 0.2f);
	}
	
	/// <summary>
	/// FrontStab must have been registered by SetFrontStabAnimation before this is called.
	/// </summary>
	public virtual void AnimateFrontMeleeAttack () {
		int randInt = UnityEngine.Random.Range(0, 2);
	
		thisAnimation["FrontStab"].normalizedTime = 0;
		thisAnimation.CrossFade("FrontStab", 0.2f);
	}
	
	public virtual void AnimateBackMeleeAttack () {
		thisAnimation["BackStab"].normalizedTime = 0;
		thisAnimation.CrossFade("BackStab", 0.2f);
	}
	
	/// <summary>
	/// Layer 100 is above every other layer used here, so the action overrides all of them; the
	/// clip is added again on each call.
	/// </summary>
	public virtual void AnimateAction (AnimationClip ani) {
		thisAnimation.AddClip(ani, ani.name);
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name, 0.2f);
	}
	
	public virtual void AnimateAction (AnimationClip ani, float fadeTime) {
		thisAnimation.AddClip(ani, ani.name);
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name, fadeTime);
	}
	
	public virtual void AnimateGrenadeAim () {
		thisAnimation.CrossFade("RickAimGrenade", 0.2f);
	}
	
	public virtual void AnimateGrenadeThrow () {
		// The aim pose is dropped instantly and the throw restarts from its first frame with no
		// fade.
		thisAnimation.Blend("RickAimGrenade", 0, 0);
		thisAnimation["RickThrowGrenade"].normalizedTime = 0;
		thisAnimation.CrossFade("RickThrowGrenade", 0);
	}
	
	/// <summary>
	/// One clip is registered twice: under its own name on layer 50 for the whole body, and as hold
	/// on layer 49 limited to the chest. SetOnlyHoldAnimation later fades the full-body copy,
	/// leaving the chest hold.
	/// </summary>
	public virtual void SetPickUpAnimation (AnimationClip aniclip) {
		thisAnimation.AddClip(aniclip, aniclip.name);
		pickUpAnimation = aniclip;
		
		thisAnimation.AddClip(aniclip, "hold");
		thisAnimation["hold"].layer = 49;
		thisAnimation[pickUpAnimation.name].layer = 50;
		thisAnimation["hold"].AddMixingTransform(chest);
		
		thisAnimation.CrossFade(pickUpAnimation.name, 0);
		thisAnimation.CrossFade("hold", 0);
	}
	
	public virtual void SetBackStabAnimation (AnimationClip stabAni) {
		thisAnimation.AddClip(stabAni, "BackStab");
		thisAnimation["BackStab"].layer = 10;
	}
	
	public virtual void SetFrontStabAnimation (AnimationClip stabAni) {
		thisAnimation.AddClip(stabAni, "FrontStab");
		thisAnimation["FrontStab"].layer = 10;
	}
	
	public virtual void SetOnlyHoldAnimation () {
		thisAnimation.Blend(pickUpAnimation.name, 0, 0.3f);
	}
	
	/// <summary>
	/// Disables the pick-up copy, drops hold at once, rewinds pick-up for its next use, then fades
	/// out the put-down clip, which PutDownAnimation must have set.
	/// </summary>
	public virtual void BlendOutHoldAnimation () {
		thisAnimation[pickUpAnimation.name].enabled = false;
		thisAnimation.Blend("hold", 0, 0);
		thisAnimation[pickUpAnimation.name].normalizedTime = 0;
		thisAnimation.Blend(putDownAnimation.name, 0, 0.2f);
	}
	
	public virtual void PutDownAnimation (AnimationClip aniclip) {
		thisAnimation.AddClip(aniclip, aniclip.name);
		putDownAnimation = aniclip;
		// Layer 51 sits above both pick-up copies, so putting down overrides them while it plays.
		thisAnimation[putDownAnimation.name].layer = 51;
		thisAnimation.CrossFade(putDownAnimation.name, 0.1f);
	}
	
	public virtual void HealAnimation () {
		thisAnimation.CrossFade("RickUseHealthpackInj", 0.2f);
	}
	
	public virtual void AnimateGettingHit () {
		thisAnimation["RickGetHit"].normalizedTime = 0;
		thisAnimation.CrossFade("RickGetHit", 0.1f);
	}
	
	public virtual void StartFalling () {
		thisAnimation.CrossFade("Falling", 0.1f);
	}
	
	public virtual void StartFallingToDeath () {
		// A one-second crossfade, slower than the 0.1 s used for an ordinary fall.
		thisAnimation.CrossFade("FallingToDeath", 1);
	}
	
	public virtual void StopFalling () {
		// Fades out the falling loop and crossfades to the landing clip on layer 32.
		thisAnimation.Blend("Falling", 0, 0.1f);
		thisAnimation.CrossFade("FallEnd", 0.1f);
	}
}
