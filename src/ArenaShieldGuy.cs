/*
 * A ranged arena bot with a shield that aims, fires a short raycast spread, reloads every two
 * shots and drops a loose shield copy on death. Behaviour advances by reassigning currentAction.
 * AimWeapon hands off to AimingProcess, which after a delay switches to InAiming. InAiming fires
 * when the target is in view, in range and the fire rate allows. Fire may call Reload, whose
 * Reloading step returns the bot to Follow once the clip ends. LegacyAwake must run before Fire,
 * since it allocates the direction array and finds the muzzle, flash and audio source.
 */
using UnityEngine;

[System.Serializable]
public class ArenaShieldGuy : ArenaBot
{
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;

	[Header("Shoot Guy Specials")]	
	public AnimationClip aimAnimation;
	public AnimationClip shootAnimation;
	public AnimationClip reloadAnimation;
	public GameObject shieldRef;
	public GameObject newShieldPref;
		
	[System.NonSerialized]
	public Transform fleshLight;	//  Light
	[System.NonSerialized]
	public Light flash; 	//  Light
	[System.NonSerialized]
	public Transform muzzle;	//  Shot light
	[System.NonSerialized]
	public Renderer muzzleRenderer;	//  Muzzle Renderer
	public Transform weapon;	//  Weapon
	public AudioClip weaponSound;	//  Weapon sound
	[System.NonSerialized]
	public AudioSource sound;	//  Weapon sound source
		
	[HideInInspector]
	public float	canShoot;	//  To shoot or no
	[HideInInspector]
	public float	disaccuracy = 0.5f;	//  Higher -better
	[HideInInspector]
	public float	lastShotTime = -10.0f;	//  Fire Rate	
	[HideInInspector]
	public int radius = 15;	//  Vision radius
	[HideInInspector]
	public int shootRadius = 14;	//  Bullet shoot radius
		
	[System.NonSerialized]
	public float customFireRate = 1.0f;
	public int bulletsInMag = 2;
	[HideInInspector]
	public Vector3[] directions;
		
	//	 This functions push global Animatins to thischaracter needed
	public override AnimationClip ReturnBackstabAnimation()
	{
		return backAni;
	}

	public override AnimationClip ReturnFrontstabAnimation()
	{
		return frontAni;
	}

	//  Animations And other
	public override void LegacyAwake()
	{ 
		//  Animations as 'aim' 'fire' and reload in additive layers
		if (aimAnimation)
		{
			thisAnimation.AddClip(aimAnimation, aimAnimation.name);		
			thisAnimation[aimAnimation.name].layer = 5;
		}	
		if (shootAnimation)
		{
			thisAnimation.AddClip(shootAnimation, shootAnimation.name);		
			thisAnimation[shootAnimation.name].layer = 6;
		}
		if (reloadAnimation)
		{
			thisAnimation.AddClip(reloadAnimation, reloadAnimation.name);		
			thisAnimation[reloadAnimation.name].layer = 10;		
		}
				
		// Seven entries: index 0 is the jittered forward ray and 1 to 6 the spread rays that Fire
		// fills whenever the array holds more than one entry.
		directions = new Vector3[7];		
		// The weapon needs children named Muzzle and Flash; if either is missing, the GetComponent
		// call after it fails.
		muzzle = weapon.Find("Muzzle");
		muzzleRenderer = muzzle.GetComponent<Renderer>();
		fleshLight = weapon.Find("Flash");
		flash = fleshLight.GetComponent<Light>();		
		sound = GetComponent<AudioSource>();
	}

	public override void BotAttack()
	{
		AimWeapon();
	}

	//  Aim time before shooting
	public override void  AimWeapon()
	{
		currentAction = () => this.Wait();
		if (navAgent.enabled)
			navAgent.Stop();
		thisAnimation.CrossFade(aimAnimation.name, 0.2f);
		lastMoveTimer.Reset();
			
		// This replaces the Wait set at the top, so after the call the active step is
		// AimingProcess.
		currentAction = () => this.AimingProcess();
	}

	public override void AimingProcess()
	{	
		RotateToTarget();		
		// The bot keeps turning for 1.5 times the aim clip length, so a 0.8 s clip gives 1.2 s
		// before InAiming takes over.
		if (lastMoveTimer.Seconds() > thisAnimation[aimAnimation.name].length * 1.5f)
			currentAction = () => this.InAiming();	
	}

	public override void InAiming()
	{
		// Losing sight or range fades the aim layer out and falls back to Follow.
		if (!InStraightView())
		{		
			thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
			Follow();
			return;
		}		
		lastMoveTimer.Reset();
				
		if (!InAttackRadius())
		{				
			thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
			Follow();	
		}	
		else
		{
			RotateToTarget();
			if (CanShoot())
			{			
				thisAnimation.CrossFade(shootAnimation.name, 0.0f);
				Fire((targetObject.position - thisTransform.position));
			}
		}	
	}

	//  Fire rate check
	public override bool CanShoot()
	{				
	    // canShoot holds the seconds since the last shot. With customFireRate 1.0, a shot needs
	    // more than one second, and the -10 start lets the first check pass at once.
	    canShoot = Time.time - lastShotTime;
	    if (canShoot > customFireRate)
		{
			lastShotTime = Time.time;
	        return true;
	    }
	    return false;
	}

	//  Ray trace to the direction
	public override void Fire(Vector3 aimDirection)
	{
		int i = 0;
		// Rays stop on layers 8, 9 and 11; a layer-9 hit still ends its ray but deals no damage.
		int layerMask = (1 << 8) | (1 << 9) | (1 << 11);
		Quaternion rotateTo = Quaternion.LookRotation(aimDirection);
		// Rays start 1.6 units up the bot's local axis; the zero offset below leaves relativePoint
		// equal to headPoint.
		Vector3 headPoint = thisTransform.rotation * new Vector3(0, 1.6f, 0) + thisTransform.position;		
		Vector3 relativePoint = rotateTo * new Vector3(0, 0, 0.00f) + headPoint;
		RaycastHit hit = new RaycastHit();				
		// The forward ray is jittered by up to ±disaccuracy on x and y, which is ±0.5 by default.
		directions[0] = thisTransform.TransformDirection(
			new Vector3(Random.Range(-disaccuracy, disaccuracy), Random.Range(-disaccuracy, disaccuracy), 1));
		    
		if (directions.Length > 1)
		{		
			// The integer range excludes its maximum, so the default shootRadius of 14 yields 11
			// to 16. This overwrites the vision radius field on every shot.
			radius = Random.Range(shootRadius - 3, shootRadius + 3);
			directions[1] = transform.TransformDirection(0, Random.Range(disaccuracy, 1), radius);
			directions[2] = transform.TransformDirection(0, Random.Range(-disaccuracy, -1), radius);
			directions[3] = transform.TransformDirection(Random.Range(disaccuracy, 1), 0.4f, radius);
			directions[4] = transform.TransformDirection(Random.Range(disaccuracy, 1), -0.4f, radius);		
			directions[5] = transform.TransformDirection(Random.Range(-disaccuracy, -1), 0.4f, radius);
			directions[6] = transform.TransformDirection(Random.Range(-disaccuracy, -1), -0.4f, radius);
		}

		// Colliders are off only while casting, and each ray reaches at most 3 units.
		TurnCollidersOff();
		for (i = 0; i < directions.Length; i++)
		    if (Physics.Raycast(relativePoint, aimDirection + directions[i], out hit, 3, layerMask))
			{
		    	if (hit.collider.gameObject.layer == 9)
		    		continue;
				DamageParams dp = new DamageParams(thisTransform, hit.point, 20, damage);
				//  Send Damage to some entity what in Radius
				 hit.collider.SendMessage("GetDamage", dp, SendMessageOptions.DontRequireReceiver);         		
		}
		TurnCollidersOn();

		//Make Flash
		TurnLightOn();
		if (weaponSound && sound)
			sound.PlayOneShot(weaponSound);		
		// The magazine holds two shots. The second shot leaves it at 0 and triggers Reload, which
		// refills it straight away while Reloading waits out the clip.
		bulletsInMag--;
		if (bulletsInMag < 1)
			Reload();
	}

	//  Reload Weapon
	public override void Reload()
	{
		currentAction = () => this.Wait();
		if (navAgent.enabled)
			navAgent.Stop();		
		thisAnimation.CrossFade(reloadAnimation.name, 0.2f);
		lastMoveTimer.Reset();
		
		currentAction = () => this.Reloading();
		bulletsInMag = 2;
	}

	/*	Waiting for Reloading	*/
	public override void Reloading()
	{	
		// Reloading waits the clip's full length, then fades out both the reload and aim layers
		// before following again.
		if (lastMoveTimer.Seconds() > thisAnimation[reloadAnimation.name].length)
		{
			thisAnimation.Blend(reloadAnimation.name, 0, 0.2f);
			thisAnimation.Blend(aimAnimation.name, 0, 0.2f);
			Follow();	
		}
	}

	//  Shot Light 0-1 Action
	public override void TurnLightOn()
	{
		// CancelInvoke drops any pending TurnLightOff, so back-to-back shots keep the flash lit
		// until 0.05 s after the latest one.
		CancelInvoke();
		flash.enabled = true;
		var randomRoll = Random.Range(0, 360);
		muzzle.localEulerAngles = new Vector3(muzzle.localEulerAngles.x, muzzle.localEulerAngles.y, randomRoll);
		muzzleRenderer.enabled = true;
		Invoke("TurnLightOff", 0.05f);
	}

	//  Shot Light 1-0 Action
	public override void TurnLightOff()
	{
		flash.enabled = false;
		muzzleRenderer.enabled = false;
	}  

	//  The shield falls off on death: a loose copy drops where it was held
	public override void Die()
	{
		base.Die();
		// The loose shield spawns at the held shield's pose before the held one is hidden;
		// MainRevive shows it again.
		Instantiate(newShieldPref, shieldRef.transform.position, shieldRef.transform.rotation);
		shieldRef.SetActive(false);
	}

	//  Revive Main Enemy Guy
	public override void MainRevive()
	{		
		AssignAnimations();
		mainDamageRec.Revive();
		navAgent.enabled = true;		
		shieldRef.SetActive(true);
		FindTarget();
		thisAnimation.Blend(aimAnimation.name, 0, 0.3f);
		Follow();
	}
}
