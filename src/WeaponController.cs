/*
 * Manages the player's weapon slots, ammunition, grenades and one health pack, and scans nearby
 * item colliders each frame to decide what the action button does. Update calls Search, which
 * picks the nearest collider, shows a prompt and stores a delegate in action with hittedObject as
 * its target, for the caller to invoke. Ammo, grenade and health pickups are applied at once, by
 * Search or by items answering its PickAmmo message. SelectWeapon sets currentWeapon and
 * currentWeaponScript, which the ammo methods need. Start must run before Update, since it creates
 * the timers and the slot array.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

/// <summary>
/// Slot 0 holds the melee weapon and slot 1 the default weapon from NetWeaponLoader id 0. Pickups fill
/// slots 2 and up, so emptySlots counts only those.
/// </summary>
[System.Serializable]
public class WeaponController : MonoBehaviour {
	/// <summary>
	/// Shared signature of action and aimAction, so either can be swapped for any parameterless
	/// method here.
	/// </summary>
	public delegate void VoidAction();

	[NonSerialized]
	public PlayerStateMachine state;

	[NonSerialized]
	public MotorMotionInput motionInput;

	public Transform[] weapons;

	/// <summary>
	/// Size of the slot array built by Start (when none is assigned) or by ForceStart; emptySlots
	/// is this minus the two reserved slots, so 2 by default.
	/// </summary>
	[NonSerialized]
	public int totalSlots = 4;

	public int emptySlots;

	public Transform melee;

	public int currentWeapon;

	public float overallDamage = 1f;

	[NonSerialized]
	public int itemsLayer = 10;

	[NonSerialized]
	public Transform handTransform;

	[NonSerialized]
	public Transform grenadeTransform;

	[NonSerialized]
	public GameObject grenade;

	[NonSerialized]
	public Grenade grenadeScript;

	/// <summary>
	/// Target of the current action delegate; Search sets it for weapons, tripwires and Action
	/// objects and clears it when nothing is in range.
	/// </summary>
	[NonSerialized]
	public Transform hittedObject;

	/// <summary>
	/// What the action button runs; Search reassigns it each time it finds something new, and
	/// UnlockSearch resets it to Return.
	/// </summary>
	[NonSerialized]
	public VoidAction action;

	/// <summary>
	/// AimWeapon for firearms, Return for melee, set through SetAimToShooting and SetAimToMelee.
	/// </summary>
	[NonSerialized]
	public VoidAction aimAction;

	public Transform[] backHolders;

	[NonSerialized]
	public Transform backHolder;

	[NonSerialized]
	public Transform pistolHolder;

	[NonSerialized]
	public Transform defaultPistolHolder;

	[NonSerialized]
	public GameObject aimButton;

	public NetWeapon currentWeaponScript;

	/// <summary>
	/// Caps for bullets, mm42 and shells; AddArrows and AddSubGrenades apply no cap.
	/// </summary>
	public MaxBullets maximumBullets = new MaxBullets();

	public int shells;

	public int mm42;

	public int bullets;

	public int arrows;

	public int subGrenades;

	/// <summary>
	/// Search picks up grenades automatically only while the count is below this.
	/// </summary>
	[NonSerialized]
	public int maxGrenades = 2;

	public int grenades;

	/// <summary>
	/// Search sets this true first and then false in every branch that leaves no usable action.
	/// </summary>
	[NonSerialized]
	public bool actionButtonIsActive;

	[NonSerialized]
	public Timer searchTimer;

	[NonSerialized]
	public float searchRate = 0.2f;

	[NonSerialized]
	public bool sameHit;

	[NonSerialized]
	public Description searchActionDescription;

	[NonSerialized]
	public bool trigger;

	public RaycastHit hit;

	[NonSerialized]
	public int enemyLayer = 2048;

	/// <summary>
	/// Start replaces this with its bitwise complement, so the capsule cast in AimWeapon hits every
	/// layer whose bit was not set in the original value.
	/// </summary>
	[NonSerialized]
	public int ignoreLayer = 256;

	/// <summary>
	/// reactionTimer and lastAttackTimer together time the automatic fire in AimWeapon.
	/// </summary>
	[NonSerialized]
	public Timer reactionTimer;

	[NonSerialized]
	public Timer lastAttackTimer;

	[NonSerialized]
	public NetObjectPools globalPool;

	[NonSerialized]
	public GameObject enemy;

	/// <summary>
	/// Update calls StepLoud once this passes one second, and StepLoud resets it.
	/// </summary>
	[NonSerialized]
	public Timer stepTimer;

	[NonSerialized]
	public AudioSource sound;

	/// <summary>
	/// 1 while a health pack is held, 0 otherwise; Search ignores further packs while it is 1.
	/// </summary>
	public int gotHealthPack;

	/// <summary>
	/// LockSearchAt clears this and UnlockSearch sets it; while false, Update skips Search.
	/// </summary>
	public bool allowSearching = true;

	[Header("Sounds")]
	public AudioClip ammoPickSound;

	public AudioClip medpackSound;

	public Collider[] colliders;

	/// <summary>
	/// Both delegates start as the empty Return, so invoking them before Search or SetAimToShooting
	/// assigns anything does nothing.
	/// </summary>
	public WeaponController() {
		action = Return;
		aimAction = Return;
	}

	public virtual void Awake() {
		sound = (AudioSource) GetComponent(typeof(AudioSource));
	}

	/// <summary>
	/// Order matters: state must exist before globalPool is read, and handTransform and the slot
	/// array must exist before AddSpecial parents weapons to the hand and stores them.
	/// </summary>
	public virtual void Start() {
		state = (PlayerStateMachine) GetComponent("PlayerStateMachine");
		motionInput = (MotorMotionInput) GetComponent("MotorMotionInput");
		globalPool = state.@global.GetComponent<NetObjectPools>();
		// An array already assigned is kept, and so is the emptySlots value that goes with it.
		if (weapons == null)
		{
			weapons = new Transform[totalSlots];
			emptySlots = weapons.Length - 2;
		}
		backHolder = transform.Find("/Player/metarig/Hips/Spine/Spine1/Spine2/BackHolder");
		pistolHolder = transform.Find("/Player/metarig/Hips/RightUpLeg/PistolHolder");
		defaultPistolHolder = transform.Find("/Player/metarig/Hips/LeftUpLeg/DefaultPistolHolder");
		handTransform = transform.Find("metarig/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Bone");
		// Held grenade model, hidden until AimGrenade shows it.
		grenadeTransform = handTransform.Find("Grenade");
		grenadeTransform.gameObject.SetActive(false);
		grenade = (GameObject) Resources.Load("Prefabs/Weapons/Grenade", typeof(GameObject));
		// Melee goes to slot 0, then the default weapon to slot 1; each call runs SelectWeapon, so
		// slot 1 ends up in hand.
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
		GameObject global = GameObject.Find("_global");
		aimButton = global.transform.Find("Gui/Joystick/AimButton").gameObject;
	}

	/// <summary>
	/// Alternative setup that always allocates a fresh slot array and looks up bones under a
	/// different rig naming. It creates no timers, grenade prefab or special weapons; those come
	/// only from Start.
	/// </summary>
	public virtual void ForceStart() {
		weapons = new Transform[totalSlots];
		emptySlots = weapons.Length - 2;
		backHolder = transform.Find("/Player/metarig/hips/spine/chest/BackHolder");
		pistolHolder = transform.Find("/Player/metarig/hips/thigh_R/PistolHolder");
		handTransform = transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/Bone");
		state = (PlayerStateMachine) GetComponent("PlayerStateMachine");
		motionInput = (MotorMotionInput) GetComponent("MotorMotionInput");
	}

	/// <summary>
	/// Searching is skipped while aiming, so the prompt and action stay as they were.
	/// </summary>
	public virtual void Update() {
		if (!state.aimed && allowSearching)
		{
			Search();
		}
		if (stepTimer.Seconds() > 1)
		{
			StepLoud();
		}
	}

	/// <summary>
	/// Radius is 0.6 units around the player; only colliders on the items layer count.
	/// </summary>
	public virtual void Search() {
		// With itemsLayer 10 this is a mask of 1024.
		int itemsMask = 1 << itemsLayer;
		colliders = Physics.OverlapSphere(transform.position, 0.6f, itemsMask);
		actionButtonIsActive = true;
		if (colliders.Length == 0)
		{
			state.inGameGui.DisableMessage();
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
			// Nearest is measured between transform positions, not collider surfaces; on a tie the
			// earlier collider stays.
			Collider smallest = colliders[0];
			foreach (Collider coll in colliders)
			{
				if (Vector3.Distance(coll.transform.position, transform.position) < Vector3.Distance(smallest.transform.position, transform.position))
				{
					smallest = coll;
				}
			}
			// When set, the nearest object is found but prompt, action and pickups are left
			// unchanged.
			if (sameHit)
			{
				return;
			}
			searchActionDescription = null;
			searchActionDescription = smallest.gameObject.GetComponent<Description>();
			if (smallest.tag == "Weapon")
			{
				// The duplicate check runs first; a weapon is sent PickAmmo on every Search call
				// while it is nearest, whether or not it can be taken.
				bool sameWeapon = CheckForDuplicates(smallest.transform);
				smallest.SendMessage("PickAmmo", gameObject, SendMessageOptions.DontRequireReceiver);
				hittedObject = smallest.transform;
				if (!sameWeapon)
				{
					// A free slot lets the weapon be added; with full slots only a pickup slot (2
					// or higher) can be swapped, since slot 1 is refused. With full slots and
					// melee (slot 0) in hand, neither branch runs and action keeps its previous
					// value.
					if (emptySlots > 0)
					{
						state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("PICKUPWEP") + " " + state.inGameGui.GetMenuTranslatedString(smallest.name));
						action = AddWeapon;
					}
					else if (emptySlots == 0 && currentWeapon > 0)
					{
						if (currentWeapon == 1)
						{
							state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("CANTREPLACE"));
							action = Return;
						}
						else
						{
							state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("REPLACE") + " " + state.inGameGui.GetMenuTranslatedString(weapons[currentWeapon].name) + " " + state.inGameGui.GetMenuTranslatedString("REPFOR") + " " + state.inGameGui.GetMenuTranslatedString(smallest.name));
							action = ReplaceWeapon;
						}
					}
				}
				else
				{
					actionButtonIsActive = false;
				}
			}
			else if (smallest.tag == "Grenade")
			{
				// Moving the grenade to y -500 takes it out of the search sphere, so it is counted
				// only once.
				if (grenades < maxGrenades)
				{
					AddGrenade();
					smallest.transform.position = new Vector3(0, -500, 0);
				}
			}
			else if (smallest.tag == "HealthPack")
			{
				actionButtonIsActive = false;
				// Only one pack can be held, so a second one stays where it is.
				if (gotHealthPack == 1)
				{
					return;
				}
				smallest.transform.position = new Vector3(0, -500, 0);
				AddHealthPack();
			}
			else if (smallest.tag == "Ammo")
			{
				actionButtonIsActive = false;
				smallest.SendMessage("PickAmmo", gameObject, SendMessageOptions.DontRequireReceiver);
			}
			else if (smallest.tag == "Tripwire")
			{
				// Defusing a tripwire is offered only while the player holds at least one grenade.
				if (grenades > 0)
				{
					state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString("TRIPWIRE"));
					action = UseAction;
					hittedObject = smallest.transform;
				}
				else
				{
					actionButtonIsActive = false;
				}
			}
			else if (smallest.tag == "Action")
			{
				// The object's Description supplies the key of the translated prompt.
				state.inGameGui.SetMessageText(state.inGameGui.GetMenuTranslatedString(searchActionDescription.GetText()));
				action = UseAction;
				hittedObject = smallest.transform;
			}
		}
	}

	/// <summary>
	/// Freezes the target: Search stops running, so action keeps whatever it held when called.
	/// </summary>
	public virtual void LockSearchAt(Transform settedTransform) {
		allowSearching = false;
		hittedObject = settedTransform;
	}

	public virtual void UnlockSearch() {
		hittedObject = null;
		allowSearching = true;
		action = Return;
		actionButtonIsActive = false;
		state.inGameGui.DisableMessage();
	}

	public virtual void AddHealthPack() {
		sound.PlayOneShot(medpackSound);
		gotHealthPack = 1;
		NetLevelControl.gameGui.SetHealthPack(true);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("HEALTHPICK"), 2, false);
	}

	/// <summary>
	/// Does nothing at 100 health or more, or while the state machine is locked; the pack is spent
	/// only when healing actually starts.
	/// </summary>
	public virtual void UseHealthPack() {
		if (gotHealthPack == 1)
		{
			if (state.damage.health >= 100)
			{
				return;
			}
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
	/// Linecasts run one unit above both positions, and any collider whose line is blocked by the
	/// 512 mask is dropped. Only the first unblocked collider, in OverlapSphere's order, is
	/// considered; it is rejected if it shares this object's tag or is tagged Swat.
	/// </summary>
	public virtual bool FoundEnemyToStab() {
		Collider[] cols = Physics.OverlapSphere(transform.position, 1.5f, 8192);
		if (cols.Length == 0)
		{
			enemy = null;
			return false;
		}
		UnityScript.Lang.Array newEnemies = new UnityScript.Lang.Array();
		for (int i = 0; i < cols.Length; i++)
		{
			if (!Physics.Linecast(transform.position + new Vector3(0, 1, 0), cols[i].transform.position + new Vector3(0, 1, 0), 512))
			{
				newEnemies.Add(cols[i].gameObject);
			}
		}
		if (newEnemies.length == 0)
		{
			return false;
		}
		GameObject[] shortedEnemies = newEnemies.ToBuiltin(typeof(GameObject)) as GameObject[];
		if (shortedEnemies[0].tag != tag && shortedEnemies[0].tag != "Swat")
		{
			enemy = shortedEnemies[0];
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Needs enemy from a true FoundEnemyToStab. backstabAngle compares the enemy's facing with the
	/// player-to-enemy direction: an enemy facing the player gives about 180, above 120, so a front
	/// stab; one facing away gives about 0, so a back stab.
	/// </summary>
	public virtual void StabEnemy() {
		ProtoEnemy enemyScript = enemy.GetComponent<ProtoEnemy>();
		Vector3 lookDir = enemy.transform.position - transform.position;
		float angleToTurn = Vector3.Angle(transform.forward, lookDir);
		Quaternion lookRot = Quaternion.LookRotation(lookDir);
		state.RotateToOverTime(lookRot, 0.5f);
		float backstabAngle = Vector3.Angle(enemy.transform.forward, lookDir);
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
	/// Starts at slot 1, so the melee weapon is never compared; matching is by object name.
	/// </summary>
	public virtual bool CheckForDuplicates(Transform sample) {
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
	/// The Null tag keeps the held weapon out of Search's Weapon branch. It fills the first empty
	/// slot from 1 upward and makes it current.
	/// </summary>
	public virtual void AddWeapon() {
		Transform weaponHande = hittedObject;
		weaponHande.tag = "Null";
		weaponHande.parent = handTransform;
		for (int slot = 1; slot < weapons.Length; slot++)
		{
			if (weapons[slot] == null)
			{
				weapons[slot] = weaponHande.transform;
				SelectWeapon(slot);
				break;
			}
		}
		emptySlots--;
	}

	/// <summary>
	/// Like AddWeapon, but the weapon gets PrepareToLoad before selection and RecalculateBullets
	/// after it.
	/// </summary>
	public virtual void LoadWeapon(Transform wep) {
		Transform weaponHand = wep;
		weaponHand.tag = "Null";
		weaponHand.parent = handTransform;
		for (int slot = 1; slot < weapons.Length; slot++)
		{
			if (weapons[slot] == null)
			{
				weapons[slot] = weaponHand.transform;
				weapons[slot].SendMessage("PrepareToLoad", gameObject, SendMessageOptions.DontRequireReceiver);
				SelectWeapon(slot);
				weapons[slot].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
		emptySlots--;
	}

	/// <summary>
	/// Fills the given slot directly; an occupied slot has its weapon disabled and destroyed, and
	/// emptySlots stays unchanged, since no slot was freed or filled.
	/// </summary>
	public virtual void SetBoughtWeapon(Transform wep, int slot) {
		Transform weaponHande = wep;
		weaponHande.tag = "Null";
		weaponHande.parent = handTransform;
		if (weapons[slot] == null)
		{
			weapons[slot] = weaponHande.transform;
			weapons[slot].SendMessage("PrepareToLoad", gameObject, SendMessageOptions.DontRequireReceiver);
			SelectWeapon(slot);
			weapons[slot].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);
			emptySlots--;
		}
		else
		{
			weapons[slot].SendMessage("Disable", SendMessageOptions.DontRequireReceiver);
			UnityEngine.Object.Destroy(weapons[slot].gameObject);
			weapons[slot] = weaponHande.transform;
			weapons[slot].SendMessage("PrepareToLoad", gameObject, SendMessageOptions.DontRequireReceiver);
			SelectWeapon(slot);
			weapons[slot].SendMessage("RecalculateBullets", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Reserved slots are outside emptySlots, so it is not changed here.
	/// </summary>
	public virtual void AddSpecial(Transform spec, int slot) {
		spec.parent = handTransform;
		spec.SendMessage("Setup", SendMessageOptions.DontRequireReceiver);
		weapons[slot] = spec;
		SelectWeapon(slot);
	}

	/// <summary>
	/// The clamp caps the total, but the log still reports the full amount: with a cap of 200, 190
	/// plus 30 stores 200 yet reports 30.
	/// </summary>
	public virtual void AddBullets(int number) {
		sound.PlayOneShot(ammoPickSound);
		bullets += number;
		bullets = Mathf.Clamp(bullets, 0, maximumBullets.autoBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("BULLETS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddMm42(int number) {
		sound.PlayOneShot(ammoPickSound);
		mm42 += number;
		mm42 = Mathf.Clamp(mm42, 0, maximumBullets.pistolBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("PISTOLBULLETS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddShells(int number) {
		sound.PlayOneShot(ammoPickSound);
		shells += number;
		shells = Mathf.Clamp(shells, 0, maximumBullets.shotgunBullets);
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("SHELLS"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddArrows(int number) {
		sound.PlayOneShot(ammoPickSound);
		arrows += number;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("ARROW"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddSubGrenades(int number) {
		sound.PlayOneShot(ammoPickSound);
		subGrenades += number;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("PICKEDUP") + " " + number + " " + state.inGameGui.GetMenuTranslatedString("SUBGRENADES"), 2, false);
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void AddGrenade() {
		sound.PlayOneShot(ammoPickSound);
		grenades++;
		state.inGameGui.LogMessage(state.inGameGui.GetMenuTranslatedString("GRENADEPICK"), 2, false);
		state.inGameGui.SetGrenadeGui(grenades);
	}

	/// <summary>
	/// Each pack unit adds 50 bullets, 25 mm42, 16 shells, 10 arrows and 3 sub grenades; with mult
	/// 2 that is 100, 50, 32, 20 and 6, before the three capped types are clamped.
	/// </summary>
	public virtual void AddAmmoPack(int mult) {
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
	/// A slot out of range stops at once, and an empty target slot stops when reached without
	/// disabling anything, since the else branch also needs weapons[slot]. Otherwise the target
	/// gets Setup and becomes current, and every other filled slot is sent Disable.
	/// </summary>
	public virtual void SelectWeapon(int slot) {
		int i = 0;
		while (i < weapons.Length)
		{
			if (i == slot && weapons[i] == null || slot > weapons.Length - 1)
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
			i++;
		}
	}

	/// <summary>
	/// A fresh copy of the held weapon, by id, is placed where the pickup lay, the held one is
	/// destroyed, and the pickup takes its slot; emptySlots is unchanged.
	/// </summary>
	public virtual void ReplaceWeapon() {
		Transform spawnModel = NetWeaponLoader.GetWeaponById(currentWeaponScript.id);
		spawnModel.GetComponent<NetWeapon>().PrepareToLoad();
		spawnModel.position = hittedObject.position;
		spawnModel.rotation = hittedObject.rotation;
		UnityEngine.Object.Destroy(weapons[currentWeapon].gameObject);
		Transform weaponInHand = hittedObject;
		weapons[currentWeapon] = weaponInHand;
		weaponInHand.tag = "Null";
		weaponInHand.parent = handTransform;
		currentWeaponScript = weaponInHand.GetComponent<NetWeapon>();
		currentWeaponScript.Setup();
		currentWeaponScript.UpdateTotalBullets();
	}

	public virtual void SetAimToShooting() {
		aimAction = AimWeapon;
	}

	public virtual void SetAimToMelee() {
		aimAction = Return;
	}

	/// <summary>
	/// When trigger is set but state.triggerIsOn is false, it fires at once. Otherwise, while
	/// trigger is set, a 0.2-radius capsule from the camera holder to one unit ahead is swept 100
	/// units forward, looking for a layer-11 hit on another team that is not Swat.
	/// </summary>
	public virtual void AimWeapon() {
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
			Vector3 deliverdNormal = MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward);
			if (trigger)
			{
				hits = Physics.CapsuleCastAll(p1, p2, radius, deliverdNormal, 100, ignoreLayer);
				for (int i = 0; i < hits.Length; i++)
				{
					if (hits[i].collider.gameObject.layer == 11 && hits[i].collider.transform.root.tag != tag && hits[i].collider.transform.root.tag != "Swat")
					{
						RaycastHit botHit = new RaycastHit();
						// A target behind geometry on the 512 mask is skipped and the next hit is
						// tried.
						if (Physics.Linecast(p1, hits[i].collider.bounds.center, out botHit, 512))
						{
							print(botHit.collider.name);
							Debug.DrawLine(p1, botHit.point, Color.yellow);
							continue;
						}
						else
						{
							state.inGameGui.crossGui.color = Color.red;
							// After 0.8 s without an attack the reaction delay restarts; firing
							// then begins once 0.2 s pass and repeats while the target stays,
							// because each shot resets lastAttackTimer.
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
					// Each non-target hit resets the crosshair to white; when the cast hits
					// nothing, its colour is left unchanged.
					state.inGameGui.crossGui.color = Color.white;
				}
			}
			else
			{
				state.inGameGui.crossGui.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Hides the held weapon and shows the grenade model; EndThrowGrenade reverses this.
	/// </summary>
	public virtual void AimGrenade() {
		grenadeTransform.gameObject.SetActive(true);
		weapons[currentWeapon].gameObject.SetActive(false);
		state.aniCont.AnimateGrenadeAim();
	}

	public virtual void ThrowGrenade() {
		grenades--;
		GameObject grenadeCopy = UnityEngine.Object.Instantiate(grenade, handTransform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(grenadeCopy, 7);
		grenadeScript = grenadeCopy.GetComponent<Grenade>();
		// Velocity is camera forward plus 0.3 up, times 10: looking level along (0,0,1) gives
		// (0,3,10).
		grenadeScript.Throw((MotorMotionInput.cameraHolder.TransformDirection(Vector3.forward) + new Vector3(0, 0.3f, 0)) * 10);
		state.inGameGui.SetGrenadeGui(grenades);
		// The hand shows the weapon again half a second later; the thrown copy is destroyed after
		// 7 s.
		Invoke("EndThrowGrenade", 0.5f);
	}

	public virtual void EndThrowGrenade() {
		grenadeTransform.gameObject.SetActive(false);
		weapons[currentWeapon].gameObject.SetActive(true);
	}

	public virtual void Fire() {
		if (state.aimed)
		{
			currentWeaponScript.Fire();
		}
	}

	public virtual void Return() {
	}

	/// <summary>
	/// Cycles 1 to 2 to 3 and back to 1, going from 2 to 1 when slot 3 is empty; from 0 or 3 it
	/// goes to 1. If slot 2 is empty, SelectWeapon does nothing and slot 1 stays in hand.
	/// </summary>
	public virtual void SwitchWeapon() {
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

	public virtual void UseAction() {
		hittedObject.SendMessage("StartAction", transform.root);
	}

	/// <summary>
	/// Only speeds above 3 make noise, and the noise radius equals the speed: 5 units per second
	/// reaches enemies within 5 units.
	/// </summary>
	public virtual void StepLoud() {
		float velocty = state.aniCont.horizontalVelocity.magnitude;
		if (velocty > 3)
		{
			LoudSphere(velocty, 0.5f);
		}
		stepTimer.Reset();
	}

	public virtual void LoudSphere(float range, float panicEffect) {
		SoundParemeters param = new SoundParemeters(transform, panicEffect);
		int enemyLayer;
		enemyLayer = 8192;
		Collider[] colliders = Physics.OverlapSphere(transform.position, range, enemyLayer);
		foreach (Collider col in colliders)
		{
			col.SendMessage("HearSound", param, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Returns the first back holder with no children, or null when all are occupied.
	/// </summary>
	public virtual Transform GetFreeBackholder() {
		for (int i = 0; i < backHolders.Length; i++)
		{
			if (backHolders[i].childCount == 0)
			{
				return backHolders[i];
			}
		}
		return null;
	}

	public void Main() {
	}

}
