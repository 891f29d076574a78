/*
 * Drives a legacy Animation component on a humanoid rig from the CharacterController's horizontal
 * velocity and from calls made by other components. Awake caches sibling components and the spine,
 * chest, neck and shoulder bones, then assigns layers, blend modes and mixing transforms to named
 * clips. Each Update refreshes horizontalVelocity and invokes whichever locomotion routine
 * currentAnimation points to, which starts as Free and can be switched to SideWalks or
 * NonTriggerWalks. LateUpdate runs after the animation has posed the skeleton and bends the spine
 * toward the camera while zoomed or in FPS mode. The remaining methods start, fade or swap
 * one-shot and weapon clips, relying on the layer numbers set in Awake and ReplaceAnimations.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimationController : MonoBehaviour {
	/// <summary>
	/// Weapon clips in these fields are swapped at runtime by ReplaceAnimations; Free reads
	/// weaponWalkAnimation and weaponRunAnimation by name every frame, so both must be assigned
	/// before it runs.
	/// </summary>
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
	public PlayerStateMachine state;
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	[System.NonSerialized]
	public SoundManager soundManager;
	[System.NonSerialized]
	public Animation thisAnimation;
	public delegate void animate();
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
	/// Maps horizontal speed to the step-sound delay written to soundManager.stepDelay in Free.
	/// </summary>
	public AnimationCurve stepSoundSync;
	[System.NonSerialized]
	public float lastEulerAnglesY;
	public Transform virtualSpine;
	[System.NonSerialized]
	public float tilt;
	public Quaternion spineAniRotation;
	public float spineAniXRotation;
	/// <summary>
	/// Weight from 0 (pure animated spine) to 1 (spine follows the camera), ramped in LateUpdate at
	/// 4 per second, so a full transition takes 0.25 seconds.
	/// </summary>
	public float spineInfluence = 1;
	public bool shrinkNeck;
	public AnimationController () {
		// Assigning Free here means currentAnimation is non-null before the first Update.
		currentAnimation = Free;
	}
	public virtual void Awake () {
		soundManager = GetComponent<SoundManager>();
		charCont = GetComponent("CharacterController") as CharacterController;
		state = GetComponent("PlayerStateMachine") as PlayerStateMachine;
		// The string form of GetComponent returns a Component, so the as-cast yields null if no
		// component of that type is found.
		motionInput = GetComponent("MotorMotionInput") as MotorMotionInput;
		
		// Animations
		thisAnimation = GetComponent<Animation>();
		
		

		chest = this.transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2");
		neck = this.transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2/Neck");
		
		// Both shoulder lookups search under chest, so chest must resolve above or these calls
		// throw.
		shoulderL = chest.Find("LeftShoulder");
		shoulderR = chest.Find("RightShoulder");
		spine = this.transform.Find("/Player/metarig/Hips/Spine/Spine1");
		horizontalVelocity = charCont.velocity;
		
		// In the legacy Animation system higher layers take weight first: run (2) overrides stay
		// (0), and walk, backwards and strafe (4) override run, while ReplaceAnimations puts
		// weapon clips on layers 1, 3 and 5 between them.
		thisAnimation["RickDefaultStay"].layer = 0;
		thisAnimation["RickDefaultRun"].layer = 2;
		thisAnimation["RickDefaultWalk"].layer = 4;
		thisAnimation["RickBackwards"].layer = 4;
		thisAnimation["RickStrafe"].layer = 4;
		thisAnimation["RickPickUp"].layer = 11;
		
		// Additive on layer 99 with wrap mode Once layers a single hit reaction over the current
		// pose, and the mixing transform limits it to the spine and its children.
		thisAnimation["RickGetHit"].blendMode = AnimationBlendMode.Additive;
		thisAnimation["RickGetHit"].layer = 99;
		thisAnimation["RickGetHit"].wrapMode = WrapMode.Once;
		thisAnimation["RickGetHit"].AddMixingTransform(spine);
		
		thisAnimation["TiltRight"].blendMode = AnimationBlendMode.Additive;
		thisAnimation["TiltLeft"].blendMode = AnimationBlendMode.Additive;
		
		// Seeds the yaw used by Free to compute tilt, so the first frame measures no turn.
		lastEulerAnglesY = transform.eulerAngles.y;
		
		thisAnimation["RickAimGrenade"].layer = 10;
		thisAnimation["RickAimGrenade"].AddMixingTransform(spine);
		
		thisAnimation["RickThrowGrenade"].layer = 11;
		thisAnimation["RickUseHealthpackInj"].layer = 30;
		// The mixing transform limits the healing clip on layer 30 to the chest hierarchy.
		thisAnimation["RickUseHealthpackInj"].AddMixingTransform(chest);
		
		// Fall clips sit above the locomotion, weapon and healing layers so they override them
		// while playing.
		thisAnimation["Falling"].layer = 31;
		thisAnimation["FallEnd"].layer = 32;
		thisAnimation["FallingToDeath"].layer = 33;
		
		thisAnimation.Play("RickDefaultStay");
	}
	public virtual void Update () {
		// Vertical velocity is dropped so jumping or falling does not drive walk or run blending.
		horizontalVelocity = new Vector3(charCont.velocity.x, 0, charCont.velocity.z);
		currentAnimation();
	}
	public virtual void LateUpdate () {
		
		// Reads the rotation the animation produced this frame; because LateUpdate runs after
		// animation is evaluated, the rotation written below is the one rendered.
		spineAniRotation = spine.rotation;
		// The +90 degree Z turn is undone by the -90 after the Lerp, so at influence 0 the spine
		// keeps exactly its animated rotation.
		spineAniRotation *= Quaternion.Euler(0, 0, 90);
		
		if(motionInput.zoomed || motionInput.fpsMode) {
			spineInfluence += (Time.deltaTime)*4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1);
		} else {
			spineInfluence -= (Time.deltaTime)*4;
			spineInfluence = Mathf.Clamp(spineInfluence, 0, 1);
		}
		
		Quaternion cameraRotation = MotorMotionInput.cameraHolder.rotation;
		
		// Fixed offset of -20 degrees pitch and 20 degrees yaw applied in camera space before
		// blending.
		cameraRotation *= Quaternion.Euler(-20, 20, 0);
		
		Quaternion finalRotation;
		
		// Example: halfway through zooming in, spineInfluence is 0.5 and the spine sits midway
		// between its animated pose and the camera-aligned pose.
		finalRotation = Quaternion.Lerp(spineAniRotation, cameraRotation, spineInfluence);
		
		finalRotation *= Quaternion.Euler(0, 0, -90);
		 
		spine.rotation = finalRotation;

		motionInput.FPSCameraMovement();
		
		// Applied every LateUpdate while shrinkNeck is set; clearing the flag does not restore the
		// scale here.
		if(shrinkNeck)
			neck.localScale = new Vector3(0, 0, 0);
	}
	/// <summary>
	/// Speeds above 2 blend toward run, speeds between 0.1 and 2 toward walk, anything lower
	/// crossfades to idle; backwards, strafe and aim weights always fade to zero first.
	/// </summary>
	public virtual void Free () {
		thisAnimation.Blend("RickBackwards", 0, 0.2f);
		thisAnimation.Blend("RickStrafe", 0, 0.2f);
		if(aimAnimation)
			thisAnimation.Blend(aimAnimation.name, 0, 0.2f);
			
		if(horizontalVelocity.magnitude > 2) {
			soundManager.autoplaySteps = true;
			// Example: at speed 3 both run clips play at 0.5, the body run weight target is 0.75
			// and the weapon run weight target is 0.5.
			float runAniVal = horizontalVelocity.magnitude/6;
			
			thisAnimation["RickDefaultRun"].speed = runAniVal;
			thisAnimation[weaponRunAnimation.name].speed = runAniVal;
			
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
			
			// Body run weight speed/4 passes 1 above speed 4, while weapon run weight speed/6
			// reaches 1 only at 6.
			thisAnimation.Blend("RickDefaultRun", horizontalVelocity.magnitude/4, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, horizontalVelocity.magnitude/6, 0.2f);
			
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
			soundManager.volumeChange = horizontalVelocity.magnitude/6;
			
		}
		else if(horizontalVelocity.magnitude > 0.1f) {
			soundManager.autoplaySteps = true;
			// Example: at speed 1 walkAniVal is 0.5, the body walk plays at 0.9 and the weapon
			// walk at 0.5.
			float walkAniVal = horizontalVelocity.magnitude/2;
			
			thisAnimation["RickDefaultWalk"].speed = walkAniVal*1.8f;
			thisAnimation[weaponWalkAnimation.name].speed = walkAniVal;
			
			thisAnimation.Blend("RickDefaultWalk", 1, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 1, 0.2f);
			
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
			
			soundManager.stepDelay = stepSoundSync.Evaluate(horizontalVelocity.magnitude);
			soundManager.volumeChange = horizontalVelocity.magnitude/6;
		}
		else{
			soundManager.autoplaySteps = false;
			
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
			
			// CrossFade also fades out other clips on layer 0.
			thisAnimation.CrossFade("RickDefaultStay", 0.2f);
		}
		
		// DeltaAngle gives the signed yaw change since last frame in -180..180, so wrapping from
		// 359 to 1 degree counts as 2.
		tilt = Mathf.DeltaAngle(lastEulerAnglesY, transform.eulerAngles.y);
		
		// Example: a 5 degree turn at speed 2 gives 5/20*2 = 0.5; standing still always gives 0.
		tilt = Mathf.Clamp(tilt/(20)*horizontalVelocity.magnitude, -1, 1);
		
		lastEulerAnglesY = transform.eulerAngles.y;
	}
	/// <summary>
	/// Picks clips from the angles between velocity and the character's forward and right axes; a
	/// forward band (below 45 or above 120 degrees) and a strafe band (below 50 or above 110) can
	/// both be active, giving diagonal blends. Step sounds are switched off.
	/// </summary>
	public virtual void SideWalks () {
		soundManager.autoplaySteps = false;
		thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
		float angleForward = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
		float angleRight = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
		if(horizontalVelocity.magnitude > 0.2f) {
		
			if(angleForward < 45)
				thisAnimation.CrossFade("RickDefaultWalk");
			else if(angleForward > 120)
				thisAnimation.CrossFade("RickBackwards");
			else {
				thisAnimation.Blend("RickDefaultWalk", 0, 0.3f);
				thisAnimation.Blend("RickBackwards", 0, 0.3f);
			}
			
			if(angleRight < 50) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude/1.2f;
			}
			else if(angleRight > 110) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				// Negative speed plays the same strafe clip in reverse for the opposite direction.
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude/1.2f;
			}
			else {
				thisAnimation.Blend("RickStrafe", 0, 0.3f);
			}
			
			// Walk and backwards clips play at a rate equal to horizontal speed, so speed 1.5
			// plays them at 1.5.
			thisAnimation["RickDefaultWalk"].speed = horizontalVelocity.magnitude;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude;
		}
		else {
			thisAnimation.Blend("RickDefaultWalk", 0, 0.2f);
			thisAnimation.Blend("RickBackwards", 0, 0.2f);
			thisAnimation.Blend("RickStrafe", 0, 0.2f);
		}
	}
	/// <summary>
	/// Follows the same angle bands as SideWalks but uses the run clip for forward motion at
	/// speed/6, holds the aim clip at full weight while the camera is locked, and leaves step
	/// sounds unchanged.
	/// </summary>
	public virtual void NonTriggerWalks () {
		
		if(aimAnimation && state.cameraIsLocked)
			thisAnimation.Blend(aimAnimation.name, 1, 0.3f);
		
		float angleForward = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.forward));
		float angleRight = Vector3.Angle(horizontalVelocity, transform.TransformDirection(Vector3.right));
		if(horizontalVelocity.magnitude > 0.2f) {
		
			if(angleForward < 45)
				thisAnimation.CrossFade("RickDefaultRun");
			else if(angleForward > 120)
				thisAnimation.CrossFade("RickBackwards");
			else {
				thisAnimation.Blend("RickDefaultRun", 0, 0.3f);
				thisAnimation.Blend("RickBackwards", 0, 0.3f);
			}
			
			if(angleRight < 50) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = horizontalVelocity.magnitude/1.2f;
			}
			else if(angleRight > 110) {
				thisAnimation.Blend("RickStrafe", 1, 0.3f);
				thisAnimation["RickStrafe"].speed = -horizontalVelocity.magnitude/1.2f;
			}
			else {
				thisAnimation.Blend("RickStrafe", 0, 0.3f);
			}
			
			float runAniSpeed = horizontalVelocity.magnitude/6;
			
			thisAnimation["RickDefaultRun"].speed = runAniSpeed;
			thisAnimation["RickBackwards"].speed = horizontalVelocity.magnitude;
		}
		else {
			thisAnimation.Blend("RickDefaultRun", 0, 0.2f);
			thisAnimation.Blend("RickBackwards", 0, 0.2f);
			thisAnimation.Blend("RickStrafe", 0, 0.2f);
		}
	}
	
	/// <summary>
	/// A null argument leaves its slot unchanged. A new stay, walk or run clip fades the old one
	/// out before being added under its own name and layer (stay 1, run 3, walk 5, aim 10, shoot
	/// 11, reload 12); aim is zeroed before and after while the camera is locked.
	/// </summary>
	public virtual void ReplaceAnimations (AnimationClip stay, AnimationClip walk, AnimationClip run, AnimationClip aim, AnimationClip shoot, AnimationClip reload) {
		if(aimAnimation && state.cameraIsLocked)
			thisAnimation.Blend(aimAnimation.name, 0, 0);
		
		if(stay) {
			if(weaponStayAnimation != stay) {
				thisAnimation.Blend(weaponStayAnimation.name, 0, 0.2f);
				thisAnimation.AddClip(stay, stay.name);
				weaponStayAnimation = stay;
				thisAnimation[weaponStayAnimation.name].layer = 1;
			}
			// Stay and run get their mixing transforms again even when the clip is unchanged; stay
			// is limited to the chest, run to both shoulders.
			thisAnimation[weaponStayAnimation.name].AddMixingTransform(chest);
			thisAnimation.CrossFade(weaponStayAnimation.name, 0.2f);
		}
		
		// The walk slot changes only for a different clip and mixes only the shoulder hierarchies,
		// leaving the legs to the body walk.
		if(walk && weaponWalkAnimation != walk) {
			thisAnimation.Blend(weaponWalkAnimation.name, 0, 0.2f);
			thisAnimation.AddClip(walk, walk.name);
			weaponWalkAnimation = walk;
			
			thisAnimation[weaponWalkAnimation.name].layer = 5;
			thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderR);
			thisAnimation[weaponWalkAnimation.name].AddMixingTransform(shoulderL);
		}
		
		if(run) {
			if(weaponRunAnimation != run) {
				thisAnimation.Blend(weaponRunAnimation.name, 0, 0.2f);
				thisAnimation.AddClip(run, run.name);
				weaponRunAnimation = run;
				
				thisAnimation[weaponRunAnimation.name].layer = 3;
			}
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderR);
			thisAnimation[weaponRunAnimation.name].AddMixingTransform(shoulderL);
		}
		
		if(aim && aimAnimation != aim) {
			
			thisAnimation.AddClip(aim, aim.name);
			aimAnimation = aim;
			
			thisAnimation[aimAnimation.name].AddMixingTransform(chest);
			thisAnimation[aimAnimation.name].layer = 10;
		}
		
		if(shoot && shootAnimation != shoot) {
			thisAnimation.AddClip(shoot, shoot.name);
			shootAnimation = shoot;
			
			thisAnimation[shootAnimation.name].AddMixingTransform(chest);
			thisAnimation[shootAnimation.name].layer = 11;
		}
		// Reload is re-added on every call that passes a clip, unlike the other slots.
		if(reload) {
			thisAnimation.AddClip(reload, reload.name);
			reloadAnimation = reload;
			
			thisAnimation[reloadAnimation.name].AddMixingTransform(chest);
			thisAnimation[reloadAnimation.name].layer = 12;
		}
		if(aimAnimation && state.cameraIsLocked)
			thisAnimation.Blend(aimAnimation.name, 0, 0);
	}
	
	public virtual void AnimateFire() {
		
			// Zero fade time switches to the shoot clip immediately.
			thisAnimation.CrossFade(shootAnimation.name, 0);
		
	}
	public virtual void AnimateReloading() {
		// Rewinding first makes a repeated call restart the clip rather than resume a finished
		// one.
		thisAnimation[reloadAnimation.name].normalizedTime = 0;
		thisAnimation.CrossFade(reloadAnimation.name, 0.2f);
	}
	public virtual void EndReloading() {
		thisAnimation.Blend(reloadAnimation.name, 0, 0.1f);
	}
	
	public virtual void AnimatePickUp() {
		thisAnimation["RickPickUp"].normalizedTime = 0;
		thisAnimation.CrossFade("RickPickUp", 0.2f);
	}
	
	public virtual void EndPickUp() {
		thisAnimation.Blend("RickPickUp", 0, 0.2f);
	}
	
	public virtual void AnimateFrontMeleeAttack() {
		int randMeleeAni = UnityEngine.Random.Range(0, 2);
		// FrontStab and BackStab exist only after SetFrontStabAnimation or SetBackStabAnimation
		// has registered a clip under that name.
		thisAnimation["FrontStab"].normalizedTime = 0;
		thisAnimation.CrossFade("FrontStab", 0.2f);
	}
	public virtual void AnimateBackMeleeAttack() {
		thisAnimation["BackStab"].normalizedTime = 0;
		thisAnimation.CrossFade("BackStab", 0.2f);
	}
	// reactions to animations
	public virtual void AnimateAction(AnimationClip ani) {
		
		thisAnimation.AddClip(ani, ani.name);
		// Layer 100 puts action clips above every other layer set here, including the hit reaction
		// on 99.
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name, 0.2f);
	}
	public virtual void AnimateAction(AnimationClip ani, float fadeTime) {
		
		thisAnimation.AddClip(ani, ani.name);
		thisAnimation[ani.name].layer = 100;
		thisAnimation.CrossFade(ani.name, fadeTime);
	}
	public virtual void AnimateGrenadeAim() {
		thisAnimation.CrossFade("RickAimGrenade", 0.2f);
	}
	public virtual void AnimateGrenadeThrow() {
		// Aim weight drops to zero at once so the throw on layer 11 starts from its first frame
		// without mixing with aim.
		thisAnimation.Blend("RickAimGrenade", 0, 0);
		thisAnimation["RickThrowGrenade"].normalizedTime = 0;
		thisAnimation.CrossFade("RickThrowGrenade", 0);
	}
	
	/// <summary>
	/// Registers one clip twice: under its own name on layer 50 and as "hold" on layer 49 limited
	/// to the chest. SetOnlyHoldAnimation later fades the full-body copy so only the chest hold
	/// remains; BlendOutHoldAnimation needs PutDownAnimation to have been called first.
	/// </summary>
	public virtual void SetPickUpAnimation(AnimationClip aniclip) {
		thisAnimation.AddClip(aniclip, aniclip.name);
		pickUpAnimation = aniclip;
		
		thisAnimation.AddClip(aniclip, "hold");
		
		thisAnimation["hold"].layer = 49;
		thisAnimation[pickUpAnimation.name].layer = 50;
		thisAnimation["hold"].AddMixingTransform(chest);
		thisAnimation.CrossFade(pickUpAnimation.name, 0);
		thisAnimation.CrossFade("hold", 0);
	}
	
	public virtual void SetBackStabAnimation(AnimationClip stabAni) {
		thisAnimation.AddClip(stabAni, "BackStab");
		thisAnimation["BackStab"].layer = 10;
	}
	public virtual void SetFrontStabAnimation(AnimationClip stabAni) {
		thisAnimation.AddClip(stabAni, "FrontStab");
		thisAnimation["FrontStab"].layer = 10;
	}
	
	public virtual void SetOnlyHoldAnimation() {
		thisAnimation.Blend(pickUpAnimation.name, 0, 0.3f);
	}
	public virtual void BlendOutHoldAnimation() {
		// Disables and rewinds the full-body pick-up state, drops hold at once and fades the
		// put-down clip out.
		thisAnimation[pickUpAnimation.name].enabled = false;
		thisAnimation.Blend("hold", 0, 0);
		thisAnimation[pickUpAnimation.name].normalizedTime = 0;
		thisAnimation.Blend(putDownAnimation.name, 0, 0.2f);
	}
	public virtual void PutDownAnimation(AnimationClip aniclip) {
		thisAnimation.AddClip(aniclip, aniclip.name);
		putDownAnimation = aniclip;
		
		// Layer 51 sits above both pick-up copies so the put-down pose overrides them.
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
		// One-second fade, much slower than the 0.1 second fall start.
		thisAnimation.CrossFade("FallingToDeath", 1);
	}
	public virtual void StopFalling () {
		thisAnimation.Blend("Falling", 0, 0.1f);
		// Falling fades out while FallEnd crossfades in on layer 32.
		thisAnimation.CrossFade("FallEnd", 0.1f);
	}
}
