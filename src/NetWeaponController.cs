/*
 * Tracks a player's weapon slots, ammunition counters, grenades and single health pack, and reacts
 * to items and enemies around the player. Every frame, Update runs Search, which finds the nearest
 * item collider, shows a translated prompt and stores in `action` the method that handles that
 * item. That method is one of AddWeapon, ReplaceWeapon, UseAction, AimGrenade or Return. Every
 * slot change goes through SelectWeapon, which sets `currentWeaponScript` and disables the other
 * occupied slots. The ammo methods clamp their counters and refresh the current weapon's totals.
 * Start must run before Update, because it fetches the shared state and creates the timers that
 * Update reads.
 */
using UnityEngine;

[System.Serializable]
public class NetWeaponController : MonoBehaviour
{
	[System.NonSerialized]
	public NetPlayerStateMachine state;

	[System.NonSerialized]
	public MotorMotionInput motionInput;

	/// <summary>
	/// Slot array indexed by `currentWeapon`. Start puts the melee transform in slot 0 and loader
	/// weapon 0 in slot 1, and pickups fill index 1 upward into any null slot.
	/// </summary>
	public Transform[] weapons;

	[System.NonSerialized]
	public int totalSlots = 4;

	/// <summary>
	/// Counts free pickup slots. Search offers a pickup only while it is above zero, and AddWeapon,
	/// LoadWeapon and SetBoughtWeapon (into an empty slot) decrement it.
	/// </summary>
	public int emptySlots = 0;
	public Transform melee;
	public int currentWeapon = 0;

	public float overallDamage = 1;
	
	[System.NonSerialized]
	public int itemsLayer = 10;
	
	[System.NonSerialized]
	public Transform handTransform;
	
	[System.NonSerialized]
	public Transform grenadeTransform;
	
	[System.NonSerialized]
	public GameObject grenade;
	
	[System.NonSerialized]
	public Grenade grenadeScript;
	
	/// <summary>
	/// The constructor sets this to Return, so it can be invoked before Search has ever run.
	/// </summary>
	[System.NonSerialized]
	public AIWeaponController.FuncDelegate action;
	
	/// <summary>
	/// The item transform that the pending action works on. AddWeapon, ReplaceWeapon and UseAction
	/// read it without a null check.
	/// </summary>
	[System.NonSerialized]
	public Transform hittedObject;
	
	[System.NonSerialized]
	public AIWeaponController.FuncDelegate aimAction;
	
	public Transform[] backHolders;
	
	[System.NonSerialized]
	public Transform pistolHolder;
	
	[System.NonSerialized]
	public Transform defaultPistolHolder;
	
	[System.NonSerialized]
	public GameObject aimButton;
	
	public NetWeapon currentWeaponScript;
	public MaxBullets maximumBullets;
	/// <summary>
	/// Bullets, mm42 and shells are clamped to `maximumBullets`, while arrows and subGrenades have
	/// no cap.
	/// </summary>
	public int shells = 0;
	public int mm42 = 0;
	public int bullets = 0;
	public int arrows = 0;
	public int subGrenades = 0;
	
	[System.NonSerialized]
	public int maxGrenades = 2;
	
	public int grenades = 0;
	
	[System.NonSerialized]
	public bool actionButtonIsActive = false;
	
	[System.NonSerialized]
	public Timer searchTimer;
	
	[System.NonSerialized]
	public float searchRate = 0.2f;
	
	/// <summary>
	/// While true, Search still finds the nearest item but returns before changing the prompt,
	/// `action` or `hittedObject`.
	/// </summary>
	[System.NonSerialized]
	public bool sameHit = false;
	
	[System.NonSerialized]
	public Description searchActionDescription;
	
	[System.NonSerialized]
	public bool trigger = false;
	public RaycastHit hit;
	
	[System.NonSerialized]
	public int enemyLayer = 2048;
	
	/// <summary>
	/// Start inverts this value, so casts using it hit every layer except the bits set here.
	/// </summary>
	[System.NonSerialized]
	public int ignoreLayer = 256;
	
	/// <summary>
	/// Together with `lastAttackTimer`, this delays the automatic fire in AimWeapon.
	/// </summary>
	[System.NonSerialized]
	public Timer reactionTimer;
	
	[System.NonSerialized]
	public Timer lastAttackTimer;
	
	[System.NonSerialized]
	public NetObjectPools globalPool;
	
	[System.NonSerialized]
	public GameObject enemy;
	
	[System.NonSerialized]
	public Timer stepTimer;
	
	[System.NonSerialized]
	public AudioSource sound;
	
	/// <summary>
	/// Holds 0 or 1, because only one pack can be carried.
	/// </summary>
	public int gotHealthPack = 0;
	public bool allowSearching = true;

	[Header("Sounds")]
	public AudioClip ammoPickSound;
	public AudioClip medpackSound;

	public NetWeaponController()
	{
		action = Return;
		aimAction = Return;
	}

	public virtual void Awake()
	{
		sound = this.GetComponent<AudioSource>();
	}

	public virtual void Start()
	{
		// The order below matters: `handTransform` must be found before the grenade lookup and
		// before AddSpecial parents weapons to it.
		state = GlobalVar.playerState;
		motionInput = GlobalVar.motionInput;
		globalPool = GlobalVar.netGlobal.GetComponent<NetObjectPools>();

		if (weapons == null)
		{
			weapons = new Transform[totalSlots];
			// Two slots are subtracted because AddSpecial fills slots 0 and 1 just below.
			emptySlots = weapons.Length - 2;
		}

		pistolHolder = transform.Find("metarig/Hips/RightUpLeg/PistolHolder");
		defaultPistolHolder = transform.Find("metarig/Hips/LeftUpLeg/DefaultPistolHolder");
		handTransform = transform.Find("metarig/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Bone");
		grenadeTransform = handTransform.Find("Grenade");
		grenadeTransform.gameObject.SetActive(false);
		grenade = (GameObject)Resources.Load("Prefabs/Weapons/Grenade", typeof(GameObject));
		// Each AddSpecial call selects its slot. The second call therefore sends Disable to melee
		// and leaves slot 1 as the current weapon.
		AddSpecial(melee, 0);
		AddSpecial(NetWeaponLoader.GetWeaponById(0), 1);
		ignoreLayer = ~ignoreLayer;
		reactionTimer = new Timer();
		reactionTimer.Reset();
		lastAttackTimer = new Timer();
		lastAttackTimer.Reset();
		searchTimer = new Timer();
		searchTimer.Reset();
		stepTimer = new Timer();
		stepTimer.Reset();
		aimButton = GlobalVar.netGlobal.transform.Find("Gui/Joystick/AimButton").gameObject;
	}

	/// <summary>
	/// Rebuilds an empty slot array and looks up the holders and shared state. Unlike Start, it
	/// does not fill slots 0 and 1, create timers or find the grenade transform, so the first
	/// LoadWeapon afterwards lands in slot 1.
	/// </summary>
	public virtual void ForceStart()
	{
		weapons = new Transform[totalSlots];
		emptySlots = weapons.Length - 2;
		pistolHolder = transform.Find("metarig/Hips/RightUpLeg/PistolHolder");
		handTransform = transform.Find("metarig/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Bone");
		state = GlobalVar.playerState;
		motionInput = GlobalVar.motionInput;
	}

	public virtual void Update()
	{
		if (!state.aimed && allowSearching)
		{
			Search();
		}

		// Runs the footstep check about once per second, because StepLoud resets `stepTimer`.
		if (stepTimer.Seconds() > 1)
		{
			StepLoud();
		}
	}

	public virtual void Search()
	{
		// Converts the layer index into a bit mask: layer 10 gives 1 << 10 = 1024.
		LayerMask mask = 1 << itemsLayer;
		Collider[] colliders = Physics.OverlapSphere(transform.position, 0.6f, mask);
		// Assumed true here, and cleared by each branch that offers nothing to press.
		actionButtonIsActive = true;

		if (colliders.Length == 0)
		{
			state.inGameGui.DisableMessage();

			// With nothing nearby, the action falls back to grenade aiming if any grenades are
			// left.
			if (grenades > 0)
			{
				action = AimGrenade;
			}
			else
			{
				action = Return;
			}

			actionButtonIsActive = false;
			hittedObject = null;
		}
		else
		{
			// Keeps the closest collider. A later collider that is exactly as far away does not
			// replace the earlier one.
			Collider found = colliders[0];
			
			foreach (Collider col in colliders)
			{
				if (Vector3.Distance(col.transform.position, transform.position) < Vector3.Distance(found.transform.position, transform.position))
				{
					found = col;
				}
			}

			if (sameHit)
			{
				return;
			}

			searchActionDescription = null;
			searchActionDescription = found.gameObject.GetComponent<Description>();

			if (found.tag == "Weapon")
			{
				// The duplicate check compares names. A duplicate still gives its ammo through
				// PickAmmo, but it offers no pickup.
				var sameWeapon = CheckForDuplicates(found.transform);
				found.SendMessage("PickAmmo", this.gameObject, SendMessageOptions.DontRequireReceiver);
				hittedObject = found.transform;

				if (!sameWeapon)
				{
					if (emptySlots > 0)
					{
						state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("PICKUPWEP") + " " + state.inGameGui.GetMenuTranslatedString(found.name));
						action = AddWeapon;

						return;
					}

					// A full inventory offers a swap only for slots 2 and up. Slot 1 shows a
					// refusal, and with melee (slot 0) current, neither message is shown.
					if (emptySlots == 0 && currentWeapon > 0)
					{
						if (currentWeapon == 1)
						{
							state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("CANTREPLACE"));
							action = Return;
						}
						else
						{
							state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("REPLACE") + " " + state.inGameGui.GetMenuTranslatedString(weapons[currentWeapon].name) + " " + state.inGameGui.GetMenuTranslatedString("REPFOR") + " " + state.inGameGui.GetMenuTranslatedString(found.name));
							action = ReplaceWeapon;
						}
					}
				}
				else
				{
					actionButtonIsActive = false;
				}
			}
			else if (found.tag == "Grenade")
			{
				// Grenades are collected at once, without the action button. Moving the item to y
				// -500 removes it from the search sphere without destroying it.
				if (grenades < maxGrenades)
				{
					AddGrenade();
					found.transform.position = new Vector3(0, -500, 0);
				}
			}
			else if (found.tag == "HealthPack")
			{
				actionButtonIsActive = false;

				// A second pack is left on the ground while one is held.
				if (gotHealthPack == 1)
				{
					return;
				}

				found.transform.position = new Vector3(0, -500, 0);
				AddHealthPack();
			}
			else if (found.tag == "Ammo")
			{
				actionButtonIsActive = false;
				found.SendMessage("PickAmmo", this.gameObject, SendMessageOptions.DontRequireReceiver);
			}
			else if (found.tag == "Tripwire")
			{
				if (grenades > 0)
				{
					state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("TRIPWIRE"));
					action = UseAction;
					hittedObject = found.transform;
				}
				else
				{
					actionButtonIsActive = false;
				}
			}
			else if (found.tag == "Action")
			{
				// Reads the Description component fetched above and uses its text as the
				// translation key, so Action items need that component.
				state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString(searchActionDescription.GetText()));
				action = UseAction;
				hittedObject = found.transform;
			}
		}
	}

	/// <summary>
	/// Stops Update from calling Search, so `hittedObject` stays fixed and `action` keeps its last
	/// value.
	/// </summary>
	public virtual void LockSearchAt(Transform settedTransform)
	{
		allowSearching = false;
		hittedObject = settedTransform;
	}

	/// <summary>
	/// Restores the state Search leaves when nothing is nearby, except that `action` becomes Return
	/// even if grenades are held.
	/// </summary>
	public virtual void UnlockSearch()
	{
		hittedObject = null;
		allowSearching = true;
		action = Return;
		actionButtonIsActive = false;
		state.inGameGui.DisableMessage();
	}

	public virtual void AddHealthPack()
	{
		sound.PlayOneShot(medpackSound);
		gotHealthPack = 1;
		NetLevelControl.gameGui.SetHealthPack(true);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("HEALTHPICK"), 2, false);
	}

	/// <summary>
	/// Needs a held pack and health below 100. When `state.lockedState` is set, it returns before
	/// using the pack, so the pack is kept.
	/// </summary>
	public virtual void UseHealthPack()
	{
		if (gotHealthPack == 1 && state.damage.health < 100)
		{
			if (state.lockedState)
			{
				return;
			}

			state.StartHealing();
			gotHealthPack = 0;
			NetLevelControl.gameGui.SetHealthPack(false);
		}
	}

	/// <summary>
	/// Collects colliders within 1.5 units on mask 8192. It keeps those with no mask-512 hit on a
	/// line one unit above both positions, then judges only the first one kept. If that one shares
	/// this tag or is tagged "Swat", it returns false even when later candidates would qualify.
	/// </summary>
	public virtual bool FoundEnemyToStab()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position, 1.5f, 8192);
		
		if (colliders.Length == 0)
		{
			enemy = null;
			
			return false;
		}
		
		var enemies = new UnityScript.Lang.Array();
		
		for (var i = 0; i < colliders.Length; i++)
		{
			if (!Physics.Linecast(transform.position + new Vector3(0, 1, 0), colliders[i].transform.position + new Vector3(0, 1, 0), 512))
			{
				enemies.Add(colliders[i].gameObject);
			}
		}

		if (enemies.length == 0)
		{
			return false;
		}
		
		GameObject[] enemiesList = enemies.ToBuiltin(typeof(GameObject)) as GameObject[];
		
		if (enemiesList[0].tag == this.tag || enemiesList[0].tag == "Swat")
		{
			return false;
		}
		
		enemy = enemiesList[0];
		
		return true;
	}

	/// <summary>
	/// Requires `enemy` to have been set by FoundEnemyToStab and to carry a ProtoEnemy component.
	/// </summary>
	public virtual void StabEnemy()
	{
		var enemyScript = enemy.GetComponent<ProtoEnemy>();
		var direction = enemy.transform.position - transform.position;
		var angle = Vector3.Angle(transform.forward, direction);

		// Turns the player toward the enemy over 0.5 seconds while the stab animation starts.
		var wantedRotation = Quaternion.LookRotation(direction);
		state.RotateToOverTime(wantedRotation, 0.5f);
		var backstabAngle = Vector3.Angle(enemy.transform.forward, direction);

		// backstabAngle compares the enemy's forward with the direction from the player to the enemy. An
		// enemy facing straight at the player gives about 180, which counts as a front stab. An
		// enemy facing away gives about 0, which counts as a back stab.
		if (backstabAngle > 120)
		{
			state.aniCont.SetFrontStabAnimation(enemyScript.ReturnFrontstabAnimation());
			state.FrontMeleeAttack();
			enemy.SendMessage("FrontStab", transform, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			state.aniCont.SetBackStabAnimation(enemyScript.ReturnBackstabAnimation());
			state.BackMeleeAttack();
			enemy.SendMessage("BackStab", transform, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Starts at 1 so that the melee slot never counts as a match.
	/// </summary>
	public virtual bool CheckForDuplicates(Transform sample)
	{
		for (int i = 1; i < weapons.Length; i++)
		{
			if (weapons[i] == null)
			{
				continue;
			}

			if (weapons[i].name == sample.name)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Puts the item in the first null slot from index 1 and selects it. Setting the tag to "Null"
	/// stops Search from offering it again. The decrement always runs, which relies on Search
	/// offering this action only while `emptySlots` is above zero.
	/// </summary>
	public virtual void AddWeapon()
	{
		Transform take = hittedObject;

		take.tag = "Null";
		take.parent = handTransform;

		for (int i = 1; i < weapons.Length; i++)
		{
			if (weapons[i] == null)
			{
				weapons[i] = take.transform;
				SelectWeapon(i);

				break;
			}
		}

		emptySlots--;
	}

	/// <summary>
	/// Works like AddWeapon for a given transform, but sends PrepareToLoad before selecting and
	/// RecalculateBullets after.
	/// </summary>
	public virtual void LoadWeapon(Transform wep)
	{
		Transform take = wep;

		take.tag = "Null";
		take.parent = handTransform;

		for (int i = 1; i < weapons.Length; i++)
		{
			if (weapons[i] == null)
			{
				weapons[i] = take.transform;
				weapons[i].SendMessage("PrepareToLoad", this.gameObject, SendMessageOptions.DontRequireReceiver);
				SelectWeapon(i);
				weapons[i].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);

				break;
			}
		}

		emptySlots--;
	}

	/// <summary>
	/// Writes straight into the given slot. An occupied slot has its weapon disabled and destroyed,
	/// and `emptySlots` stays unchanged because the count of filled slots does not change.
	/// </summary>
	public virtual void SetBoughtWeapon(Transform wep, int slot)
	{
		Transform take = wep;
		
		take.tag = "Null";
		take.parent = handTransform;

		if (weapons[slot] == null)
		{
			weapons[slot] = take.transform;
			weapons[slot].SendMessage("PrepareToLoad", this.gameObject, SendMessageOptions.DontRequireReceiver);
			SelectWeapon(slot);
			weapons[slot].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);
			emptySlots--;
		}
		else
		{
			weapons[slot].SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
			Destroy(weapons[slot].gameObject);
			weapons[slot] = take.transform;
			weapons[slot].SendMessage("PrepareToLoad", this.gameObject, SendMessageOptions.DontRequireReceiver);
			SelectWeapon(slot);
			weapons[slot].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Does not touch `emptySlots`, because Start already subtracts these two slots.
	/// </summary>
	public virtual void AddSpecial(Transform spec, int slot)
	{
		spec.parent = handTransform;
		spec.SendMessage("Setup", SendMessageOptions.DontRequireReceiver);
		weapons[slot] = spec;

		SelectWeapon(slot);
	}

	/// <summary>
	/// Example: 280 bullets with a cap of 300, plus 50, clamps to 300, though the log still reports
	/// 50 picked up.
	/// </summary>
	public virtual void AddBullets(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		bullets += number;
		bullets = Mathf.Clamp(bullets, 0, maximumBullets.autoBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("BULLETS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddMm42(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		mm42 += number;
		mm42 = Mathf.Clamp(mm42, 0, maximumBullets.pistolBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("PISTOLBULLETS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddShells(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		shells += number;
		shells = Mathf.Clamp(shells, 0, maximumBullets.shotgunBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("SHELLS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	/// <summary>
	/// Arrows are added with no upper clamp.
	/// </summary>
	public virtual void AddArrows(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		arrows += number;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("ARROW"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddSubGrenades(int number)
	{
		sound.PlayOneShot(ammoPickSound);
		subGrenades += number;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("SUBGRENADES"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddGrenade()
	{
		sound.PlayOneShot(ammoPickSound);
		grenades++;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("GRENADEPICK"), 2, false);
		state.inGameGui.SetGrenadeGui(grenades);
	}

	/// <summary>
	/// Example: `mult` 2 adds 100 bullets, 50 mm42, 32 shells, 20 arrows and 3 × 2 = 6
	/// sub-grenades. Only the first three are clamped.
	/// </summary>
	public virtual void AddAmmoPack(int mult)
	{
		sound.PlayOneShot(ammoPickSound);
		bullets += 50 * mult;
		bullets = Mathf.Clamp(bullets, 0, maximumBullets.autoBullets);
		mm42 += 25 * mult;
		mm42 = Mathf.Clamp(mm42, 0, maximumBullets.pistolBullets);
		shells += 16 * mult;
		shells = Mathf.Clamp(shells, 0, maximumBullets.shotgunBullets);
		arrows += 10 * mult;
		subGrenades += 3 * mult;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDAMMOPACK"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	/// <summary>
	/// An out-of-range slot breaks at i = 0, and an empty target slot blocks every Disable through
	/// the `weapons[slot] != null` test. Either way nothing changes. Otherwise the target is set up
	/// as current and every other occupied slot gets Disable.
	/// </summary>
	public virtual void SelectWeapon(int slot)
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			if ((i == slot && weapons[i] == null) || slot > weapons.Length - 1)
			{
				break;
			}

			if (i == slot && weapons[i] != null)
			{
				currentWeaponScript = weapons[i].GetComponent<NetWeapon>();
				currentWeaponScript.Setup();
				currentWeapon = i;
			}
			else if (weapons[i] != null && weapons[slot] != null)
			{
				weapons[i].SendMessage("Disable", SendMessageOptions.DontRequireReceiver);	
			}
		}
	}

	/// <summary>
	/// Drops the current weapon at the picked item's position with its collider on and tag
	/// "Weapon", so Search can find it again. The picked item takes its slot, and `emptySlots` is
	/// unchanged.
	/// </summary>
	public virtual void ReplaceWeapon()
	{
		weapons[currentWeapon].GetComponent<Collider>().enabled = true;
		weapons[currentWeapon].parent = null;
		weapons[currentWeapon].SendMessage("PickAmmo", this.gameObject, SendMessageOptions.DontRequireReceiver);
		Transform take = hittedObject;
		
		weapons[currentWeapon].transform.position = take.position;
		weapons[currentWeapon].transform.rotation = take.rotation;
		weapons[currentWeapon].tag = "Weapon";
		weapons[currentWeapon] = take;
		
		take.tag = "Null";
		take.parent = handTransform;
		currentWeaponScript = take.GetComponent<NetWeapon>();
		currentWeaponScript.Setup();
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void SetAimToShooting()
	{
		aimAction = AimWeapon;
	}

	public virtual void SetAimToMelee()
	{
		aimAction = Return;
	}

	/// <summary>
	/// When the trigger is pressed and not yet on, it fires at once. Otherwise a 0.2-radius capsule
	/// cast runs 100 units from the camera holder. The first layer-11 target of another tag (not
	/// "Swat") with a clear mask-512 line turns the crosshair red. It fires once `reactionTimer`
	/// passes 0.2 seconds, and a gap over 0.8 seconds since the last attack restarts that delay.
	/// </summary>
	public virtual void AimWeapon()
	{
		if (!state.triggerIsOn && trigger)
		{
			state.aniCont.thisAnimation.Blend(state.aniCont.aimAnimation.name, 1, 0.1f);
			Fire();
		}
		else
		{
			Vector3 p1 = MotorMotionInput.cameraHolder.position;
			Vector3 p2 = MotorMotionInput.cameraHolder.position + MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward);
			float radius = 0.2f;
			RaycastHit[] hits = null;
			state.aniCont.thisAnimation.Blend(state.aniCont.aimAnimation.name, 1, 0.2f);
			Vector3 direction = MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward);
			
			if (trigger)
			{
				hits = Physics.CapsuleCastAll(p1, p2, radius, direction, 100, ignoreLayer);
				int i = 0;
				
				while (i < hits.Length)
				{
					if (hits[i].collider.gameObject.layer == 11 && hits[i].collider.transform.root.tag != this.tag && hits[i].collider.transform.root.tag != "Swat")
					{
						RaycastHit hit;
						
						if (Physics.Linecast(p1, hits[i].collider.bounds.center, out hit, 512))
						{
							print (hit.collider.name);
							Debug.DrawLine(p1, hit.point, Color.yellow);
						}
						else
						{
							state.inGameGui.crossGui.color = Color.red;
							
							if (lastAttackTimer.Seconds() > 0.8f)
							{
								reactionTimer.Reset();
								lastAttackTimer.Reset();
							}
							
							if (reactionTimer.Seconds() > 0.2f)
							{
								state.FireState();
								lastAttackTimer.Reset();
							}
							
							break;
						}
					}
					else
					{
						state.inGameGui.crossGui.color = Color.white;
					}
					
					i++;
				}
			}
			else
			{
				state.inGameGui.crossGui.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Shows the grenade in the hand and hides the current weapon until EndThrowGrenade.
	/// </summary>
	public virtual void AimGrenade()
	{
		grenadeTransform.gameObject.SetActive(true);
		weapons[currentWeapon].gameObject.SetActive(false);
		state.aniCont.AnimateGrenadeAim();
	}

	/// <summary>
	/// Does not check the count, because Search offers AimGrenade only while grenades is above
	/// zero. The launch vector is (camera forward + (0, 0.3, 0)) × 10, so forward (0, 0, 1) gives
	/// (0, 3, 10). The grenade object is destroyed after 7 seconds.
	/// </summary>
	public virtual void ThrowGrenade()
	{
		grenades--;
		GameObject thrownGrenade = Instantiate(grenade, handTransform.position, Quaternion.identity);
		Destroy(thrownGrenade, 7);
		grenadeScript = thrownGrenade.GetComponent<Grenade>();
		grenadeScript.Throw((MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward) + new Vector3(0, 0.3f, 0)) * 10);
		state.inGameGui.SetGrenadeGui(grenades);
		Invoke("EndThrowGrenade", 0.5f);
	}

	public virtual void EndThrowGrenade()
	{
		grenadeTransform.gameObject.SetActive(false);
		weapons[currentWeapon].gameObject.SetActive(true);
	}

	public virtual void Fire()
	{
		if (state.aimed)
		{
			currentWeaponScript.Fire();
		}
	}

	public virtual void Return()
	{
	}

	/// <summary>
	/// Cycles 1 → 2 → 3 (if present) → 1, and any other slot goes to 1. If slot 2 is empty,
	/// SelectWeapon(2) changes nothing and slot 1 stays current.
	/// </summary>
	public virtual void SwitchWeapon()
	{
		if (currentWeapon == 1)
		{
			SelectWeapon(2);
		}
		else if (currentWeapon == 2)
		{
			if (weapons[3])
			{
				SelectWeapon(3);
			}
			else
			{
				SelectWeapon(1);
			}
		}
		else
		{
			SelectWeapon(1);
		}
	}
	
	/// <summary>
	/// Passes the player's root transform to the stored item. Search sets `hittedObject` before
	/// offering this.
	/// </summary>
	public virtual void UseAction()
	{
		hittedObject.SendMessage("StartAction", transform.root);
	}

	/// <summary>
	/// Uses the speed itself as the alert radius, so a speed of 5 alerts within 5 units. The timer
	/// resets even when the player is too slow to be heard.
	/// </summary>
	public virtual void StepLoud()
	{
		var speed = state.aniCont.horizontalVelocity.magnitude;

		if (speed > 3)
		{
			LoudSphere(speed, 0.5f);
		}

		stepTimer.Reset();
	}

	/// <summary>
	/// Every collider on mask 8192 within range gets the same parameters. Those without a HearSound
	/// receiver are skipped.
	/// </summary>
	public virtual void LoudSphere(float range, float panicEffect)
	{
		var parameters = new SoundParemeters(transform, panicEffect);
		var layer = 8192;
		var enemies = Physics.OverlapSphere(transform.position, range, layer);
		
		foreach (Collider enemy in enemies)
		{
			enemy.SendMessage("HearSound", parameters, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Returns the first holder with no children, or null when all of them are occupied.
	/// </summary>
	public virtual Transform GetFreeBackholder()
	{
		for (var i = 0; i < backHolders.Length; i++)
		{
			if (backHolders[i].childCount == 0)
			{
				return backHolders[i];
			}
		}

		return null;
	}
}
