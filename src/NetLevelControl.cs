/*
 * Runs a level split into sectors: it reads the scene's parameter object, wires up the global
 * player references, restores the player from a saved session, a chosen sector or the scene
 * defaults, then shows only the current sector and fills it with enemies from its spawners. Each
 * frame, Update calls whichever spawn delegate the respawn type selected. Dead enemies are counted
 * in a shared static counter and later revived at spawners picked by enemy tag. Awake must run
 * before Start, because Start relies on the parameters and player references that Awake fills in.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class NetLevelControl : MonoBehaviour {
	[System.NonSerialized]
	public int maxEnemiesInSector = 5;
	[System.NonSerialized]
	public string currentLevelCodename = "Unknown";
	[System.NonSerialized]
	public int currentSector;
	[System.NonSerialized]
	public Transform currentSectorModule;
	[System.NonSerialized]
	public static GameObject currentPatrolPoints;
	[System.NonSerialized]
	public Transform[] spawners;
	[System.NonSerialized]
	public Transform[] specSpawners;
	[System.NonSerialized]
	public Transform[] thugSpawners;
	[System.NonSerialized]
	public Transform[] neutralSpawners;
	[System.NonSerialized]
	public NetEnemySpawner spawnScript;
	
	/// <summary>
	/// Every enemy the level tracks in the current sector. It is filled by GenerateEnemies and by
	/// the arena and runtime generators, and it is scanned by the respawn and manual placement
	/// code.
	/// </summary>
	public Transform[] enemiesOnSector;
	
	[System.NonSerialized]
	public static Camera playerCamera;
	[System.NonSerialized]
	public static GameObject player;
	[System.NonSerialized]
	public static NetPlayerStateMachine playerStateMachine;
	[System.NonSerialized]
	public static NetWeaponController playerWeapon;
	[System.NonSerialized]
	public static NetPlayerDamageReciever playerDamage;
	[System.NonSerialized]
	public static NetObjectPools objPools;
	[System.NonSerialized]
	public static NetGameGui gameGui;
	[System.NonSerialized]
	public static MusicPlayer musicPlayer;
	[System.NonSerialized]
	public static Transform guiHolder;
	[System.NonSerialized]
	public MotorMotionInput motionInput;
	[System.NonSerialized]
	public UniversalJoystick joystick;
	
	[System.NonSerialized]
	public static float uiData;
	
	//Spawn management
	[System.NonSerialized]
	public static int enemiesWaitingForRespawn = 0;
	/// <summary>
	/// Counts time since the last respawn attempt. It is recreated per sector in
	/// AssignCurrentSectorVariables, and the spawn methods compare it with respawnTime.
	/// </summary>
	[System.NonSerialized]
	public Timer respawnTimer;
	/// <summary>
	/// Scratch reference to the spawner list matching the tag being served by
	/// FindBestSpawnerOfType.
	/// </summary>
	[System.NonSerialized]
	public Transform[] spawnerOfType;
	/// <summary>
	/// The spawner chosen last time, so that the farthest-spawner search can skip it and not reuse
	/// the same spot twice in a row.
	/// </summary>
	[System.NonSerialized]
	public Transform lastSpawner;
	/// <summary>
	/// Cursor for round-robin spawner choice when spawnByFurtherSpawner is off.
	/// </summary>
	[System.NonSerialized]
	public int lastSpawnerId = 0;
	[System.NonSerialized]
	public SkinnedMeshRenderer skinnedMesh;
	[System.NonSerialized]
	public spawnTypes respawnType = spawnTypes.random;
	[System.NonSerialized]
	public bool spawnByFurtherSpawner = true;
	[System.NonSerialized]
	public float respawnTime = 10;
	
	public delegate void SpawnDelegate();
	/// <summary>
	/// Called every frame by Update, and set to SpawnByRandom, BurstSpawn or ManualSpawn by
	/// ConfigureSpawnMethod.
	/// </summary>
	public SpawnDelegate spawnMethod;
	
	[System.NonSerialized]
	public static bool loadAtStart = true;
	[System.NonSerialized]
	public static bool allowPause = true;
	[System.NonSerialized]
	public Transform[] playerSpawners;
	[System.NonSerialized]
	public GameObject[] sectorModules;
	[System.NonSerialized]
	public static int startFromSector = 0;
	public SceneParams @params;
	public static SceneParams staticParams;
	

	/// <summary>
	/// Gives the delegate a default so that Update never calls a null delegate, even before the
	/// scene parameters replace it.
	/// </summary>
	public NetLevelControl () {
		spawnMethod = SpawnByRandom;
	}

	public virtual void Awake () {
		allowPause = true;
		musicPlayer = GetComponentInChildren<MusicPlayer>();
		// Parameters must be loaded before AssignPlayer, which copies the ammo and grenade caps
		// out of @params.
		LoadSceneParameters ();
		AssignPlayer ();		
	}

	public virtual void Start () {
		// loadAtStart and startFromSector are static, so values set before a level reload steer
		// this branch on the next Start.
		if (loadAtStart)
			LoadLastSession ();
		else if (startFromSector != 0)
			StartFromSector (startFromSector);
		else
			LoadFromSceneParams ();
			
		// Sector setup has to run in this order: the active module must be chosen before its
		// spawners are read, and spawners must be read before enemies are generated.
		RevealCurrentSector ();
		AssignCurrentSectorVariables ();
		GenerateEnemies ();
		// Resets to the default, so a later reload goes back to the saved session unless
		// SetStartingSector asks for a sector again.
		loadAtStart = true;	
	}

	/// <summary>
	/// A type matching none of the three branches leaves spawnMethod as it was, but respawnTime and
	/// the far-spawner flag are still updated.
	/// </summary>
	public virtual void ConfigureSpawnMethod ( spawnTypes type,   float inSpawnTime,   bool enableFurtherSpawner ) {
		respawnType = type;
		if (respawnType == spawnTypes.random)
			spawnMethod = SpawnByRandom;
		else if (respawnType == spawnTypes.burst) {
			if (inSpawnTime < 30)
				Debug.LogWarning("seem like respawn time too short for burst mode. Please, check sector-portal settings");
			spawnMethod = BurstSpawn;
		} else if (respawnType == spawnTypes.manual)
			spawnMethod = ManualSpawn;
		respawnTime = inSpawnTime;
		spawnByFurtherSpawner = enableFurtherSpawner;
	}

	/// <summary>
	/// Stores the requested sector in the statics read by Start, then restarts the level so that
	/// Start takes the StartFromSector branch.
	/// </summary>
	public virtual void SetStartingSector ( int number ) {
		startFromSector = number;
		loadAtStart = false;
		gameGui.RestartLevel();
	}

	public virtual void Update () {
		spawnMethod ();
	}

	public virtual void SpawnByRandom () {
		// Does nothing until respawnTime seconds have passed since the timer was last reset.
		if (respawnTimer.Seconds() <= respawnTime)
			return;
		// Revives at most one enemy per interval, since FindEnemyToRespawn stops after the first
		// match.
		if (enemiesWaitingForRespawn > 0)
			FindEnemyToRespawn ();
	}

	public virtual void BurstSpawn () {
		if (respawnTimer.Seconds() <= respawnTime)
			return;
		// Burst mode revives every ready enemy at once and does not check camera visibility.
		if (enemiesWaitingForRespawn > 0)
			ReviveAllDead ();
	}

	public virtual void ManualSpawn () {
	}

	public virtual void LoadSceneParameters () {
		// Needs a scene object named "_SceneParameters" that carries a SceneParams component.
		@params = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
		currentLevelCodename = @params.sceneName;
		sectorModules = @params.sectorModules;
		playerSpawners = @params.playerSpawners;
		respawnType = @params.respawnType;
		respawnTime = @params.respawnTime;
		spawnByFurtherSpawner = @params.spawnByFurtherSpawner;
		ConfigureSpawnMethod ( respawnType, respawnTime, spawnByFurtherSpawner );
	}

	public virtual void AssignPlayer () {
		player = GlobalVar.playerGO;
		playerStateMachine = GlobalVar.playerState;
		playerWeapon = GlobalVar.playerWeapon;
		playerDamage = player.GetComponent<NetPlayerDamageReciever>();
		playerWeapon.ForceStart ();
		objPools = GetComponent<NetObjectPools>();
		motionInput = GlobalVar.motionInput;
		joystick = gameObject.GetComponentInChildren<UniversalJoystick>();
		playerWeapon.maximumBullets.autoBullets = @params.maxBullets;
		playerWeapon.maximumBullets.pistolBullets = @params.maxMm42;
		playerWeapon.maximumBullets.shotgunBullets = @params.maxShells;
		playerWeapon.maxGrenades = @params.maxGrenades;
		gameGui = GlobalVar.gameGui;
		guiHolder = GlobalVar.guiHolder;
	}

	/// <summary>
	/// The argument is unboxed as int, and a non-int value becomes 0. Sector N places the player at
	/// playerSpawners[N-1]; for example, sector 2 uses playerSpawners[1].
	/// </summary>
	public virtual void StartFromSector ( object sectorNumber ) {
		currentSector =  (sectorNumber as int? ?? default(int));
		int i = currentSector - 1;
		player.transform.position = playerSpawners[i].position;
		// Turns the spawner's rotation 90 degrees about its own X axis before it is applied to the
		// player and the camera input.
		Quaternion newRot = playerSpawners[i].rotation * Quaternion.Euler(90, 0, 0);
		player.transform.rotation = newRot;
		motionInput.SetCameraRotation(newRot);
		joystick.SetAimingData();
		LoadFromSceneParams();
	}

	/// <summary>
	/// Reloads the saved session mid-level, removes the old sector's enemies, then rebuilds the
	/// sector in the same order as Start.
	/// </summary>
	public virtual void ForceLoad () {
		LoadLastSession ();
		DestroyLastSector ();
		RevealCurrentSector ();
		AssignCurrentSectorVariables ();
		GenerateEnemies ();
	}

	public virtual void LoadLastSession () {
		if (PlayerPrefs.HasKey(currentLevelCodename + "SavedData")) {
			string savedData = PlayerPrefs.GetString(currentLevelCodename + "SavedData");
			// Reads the colon-separated record written by SaveLevelData. Fields 0–2 hold position,
			// 3–6 the rotation quaternion, 7 the sector, 8 and 9 the weapon ids, 10 the selected
			// weapon, 11 grenades, 12–14 shells, mm42 and bullets, 15 health, 16 the health pack,
			// 17 arrows and 18 sub grenades.
			string[] savedFields = savedData.Split(':');
			player.transform.position = new Vector3(float.Parse(savedFields[0]), float.Parse(savedFields[1]), float.Parse(savedFields[2]));
			Quaternion newRot = new Quaternion(float.Parse(savedFields[3]), float.Parse(savedFields[4]), float.Parse(savedFields[5]), float.Parse(savedFields[6]));
			playerDamage.health = float.Parse(savedFields[15]);
			gameGui.UpdateHealthText(playerDamage.health);
			player.transform.rotation = newRot;
			motionInput.SetCameraRotation(newRot);
			joystick.SetAimingData();
			currentSector = int.Parse(savedFields[7]);
			// Field 16 is parsed as an integer, and only the value 1 restores the health pack.
			if (int.Parse(savedFields[16]) == 1)
				playerWeapon.AddHealthPack ();
			// At sector 0 the ammo and weapon fields are not applied, so the player keeps whatever
			// ammo and weapons they already have.
			if (currentSector != 0) {
				playerWeapon.shells = int.Parse(savedFields[12]);
				playerWeapon.mm42 = int.Parse(savedFields[13]);
				playerWeapon.bullets = int.Parse(savedFields[14]);
				playerWeapon.arrows = int.Parse(savedFields[17]);
				playerWeapon.subGrenades = int.Parse(savedFields[18]);
				// The secondary weapon and the weapon selection are restored only when a primary
				// weapon id is present.
				if (int.Parse(savedFields[8]) != 0) {
					Transform wpnt = NetWeaponLoader.GetWeaponById(int.Parse(savedFields[8]));
					playerWeapon.LoadWeapon(wpnt);
					if (int.Parse(savedFields[9]) != 0) {
						Transform wpnt2 = NetWeaponLoader.GetWeaponById(int.Parse(savedFields[9]));
						playerWeapon.LoadWeapon(wpnt2);
						playerWeapon.SelectWeapon(int.Parse(savedFields[10]));
					}
				}
				// A grenade count of 0 leaves the current count and the grenade display unchanged.
				if (int.Parse(savedFields[11]) != 0) {
					playerWeapon.grenades = int.Parse(savedFields[11]);
					playerWeapon.state.inGameGui.SetGrenadeGui(playerWeapon.grenades);
				}
			}
		} else
			LoadFromSceneParams ();
	}

	public virtual void LoadFromSceneParams () {
		playerWeapon.shells = @params.startshells;
		playerWeapon.mm42 = @params.startmm42;
		playerWeapon.bullets = @params.startbullets;
		playerWeapon.arrows = @params.startArrows;
		playerWeapon.subGrenades = @params.startSubGrenades;
		playerWeapon.maxGrenades = @params.maxGrenades;
		// The secondary starting weapon is given only if a primary one is given as well.
		if (@params.givePrimaryWeapon != 0) {
			Transform wpnt = NetWeaponLoader.GetWeaponById(@params.givePrimaryWeapon);
			playerWeapon.LoadWeapon(wpnt);
			if (@params.giveSecondaryWeapon != 0) {
				Transform wpnt2 = NetWeaponLoader.GetWeaponById(@params.giveSecondaryWeapon);
				playerWeapon.LoadWeapon(wpnt2);
			}
		}
	}

	public virtual void SaveLevelData () {
		
		string pistol = null;
		string shotgun = null;
		
		// Weapon slots 2 and 3 are saved as the two weapon ids. A missing slot is written as "0",
		// which LoadLastSession reads as "no weapon".
		if (playerWeapon.weapons[2]) {
			pistol = playerWeapon.weapons[2].gameObject.GetComponent<NetWeapon>().id + string.Empty;
			if (playerWeapon.weapons[3]) {
				shotgun = playerWeapon.weapons[3].gameObject.GetComponent<NetWeapon>().id + string.Empty;
			} else {
				shotgun = "0";
			}
		} else {
			Debug.Log("player have no weapon");
			pistol = "0";
			shotgun = "0";
		}
		// Position and rotation are rounded to two decimals. The field order must stay in step
		// with the indices that LoadLastSession parses.
		string save = Math.Round(player.transform.position.x, 2) + ":" + Math.Round(player.transform.position.y, 2) + ":" + Math.Round(player.transform.position.z, 2) + ":" + Math.Round(player.transform.rotation.x, 2) + ":" + Math.Round(player.transform.rotation.y, 2) + ":" + Math.Round(player.transform.rotation.z, 2) + ":" + Math.Round(player.transform.rotation.w, 2) + ":" + currentSector + ":" + pistol + ":" + shotgun + ":" + playerWeapon.currentWeapon + ":" + playerWeapon.grenades + ":" + playerWeapon.shells + ":" + playerWeapon.mm42 + ":" + playerWeapon.bullets + ":" + playerDamage.health + ":" + playerWeapon.gotHealthPack + ":" + playerWeapon.arrows + ":" + playerWeapon.subGrenades;
		// The save is stored per level, under the level codename plus "SavedData".
		PlayerPrefs.SetString(currentLevelCodename + "SavedData", save);
		print("game saved with data " + save);
	}

	public virtual void AutoloadSwitch ( bool val ) {
		loadAtStart = val;
		PlayerPrefs.SetInt("Autoload", val ? 1 : 0);
	}

	public static void SetToRespawnLine () {
		enemiesWaitingForRespawn++;
	}

	/// <summary>
	/// Exactly one module is left active: the one whose index equals currentSector. All the others
	/// are hidden.
	/// </summary>
	public virtual void RevealCurrentSector () {
		for (int i = 0; i < sectorModules.Length; i++) {
			if (i == currentSector)
				sectorModules[i].gameObject.SetActive(true);
			else
				sectorModules[i].gameObject.SetActive(false);
		}
	}

	public virtual void DestroyLastSector () {
		for (int i = 0; i < enemiesOnSector.Length; i++)
			Destroy(enemiesOnSector[i].gameObject);
		// Unlike DestroyAllEnemies, this keeps the destroyed references in the array and clears
		// the shared patrol points.
		currentPatrolPoints = null;
	}

	public virtual void DestroyAllEnemies () {
		for (int i = 0; i < enemiesOnSector.Length; i++)
			Destroy(enemiesOnSector[i].gameObject);
		// Empties the list, so the respawn loops have nothing left to scan.
		enemiesOnSector = new Transform[0];
	}

	public virtual void CleanEnemyArray () {
		for (int i = 0; i < enemiesOnSector.Length; i++)
			enemiesOnSector[i].gameObject.transform.parent = currentSectorModule
					.transform;
		// The enemies are reparented under the current sector module rather than destroyed. They
		// are therefore deactivated along with it whenever that module is hidden.
		enemiesOnSector = new Transform[0];
	}

	public virtual void AssignCurrentSectorVariables () {
		playerCamera = GameObject.Find("PlayerCamera").GetComponent<Camera>();
		// A new timer and a zeroed waiting count mean that deaths from a previous sector do not
		// carry over.
		respawnTimer = new Timer();
		respawnTimer.Reset();
		enemiesWaitingForRespawn = 0;
		currentSectorModule = sectorModules[currentSector].transform;
		if (currentSectorModule == null)
			Debug.Log(currentSector + " does not exist");
		// Patrol points come from the child of levelPatrolPoints named after the sector number;
		// for example, sector 3 uses the child named "3".
		currentPatrolPoints = @params.levelPatrolPoints.Find(currentSector + string.Empty)
				.gameObject;
		print("current patrol points is " + currentPatrolPoints.name);
		Transform spawnersToLoadEnemies = currentSectorModule.Find("Spawners");
		if (spawnersToLoadEnemies)
			spawners = new Transform[spawnersToLoadEnemies.childCount];
		else {
			Debug.LogError( "There in no spawners on sector " + currentSector + ".\nCall your system administrator a faggot" );
			return;
		}
		UnityScript.Lang.Array specList = new UnityScript.Lang.Array();
		UnityScript.Lang.Array thugList = new UnityScript.Lang.Array();
		UnityScript.Lang.Array neutralList = new UnityScript.Lang.Array();
		for (int i = 0; i < spawners.Length; i++) {
			spawners[i] = spawnersToLoadEnemies.GetChild(i);
			spawnScript = spawners[i].gameObject.GetComponent<NetEnemySpawner>();
			// Spawners marked generateOnly stay in spawners for first generation but are kept out
			// of every respawn list.
			if (spawnScript.generationType == gType.Spec && !spawnScript.generateOnly) {
					specList.Push(spawnersToLoadEnemies.GetChild(i));
			} else if (spawnScript.generationType == gType.Thug && !spawnScript.generateOnly) {
					thugList.Push(spawnersToLoadEnemies.GetChild(i));
			} else if (spawnScript.generationType == gType.Neutral && !spawnScript.generateOnly) {
					neutralList.Push(spawnersToLoadEnemies.GetChild(i));
			} else if ( spawnScript.generationType == gType.Arena && ! spawnScript.generateOnly) {
					thugList.Push(spawnersToLoadEnemies.GetChild(i));
			} else if ( spawnScript.generationType == gType.Ambush && ! spawnScript.generateOnly) {
					thugList.Push(spawnersToLoadEnemies.GetChild(i));
			} else if ( ! spawnScript.generateOnly) {
					// On an unknown type the method returns before the three lists are converted,
					// so the spec, thug and neutral arrays keep their previous contents.
					Debug.LogWarning( "Can't get spawn type of spawner " + spawners[i].name );
					return;
			}
		}
		specSpawners = (specList.ToBuiltin(typeof( Transform ))) as Transform[];
		thugSpawners = (thugList.ToBuiltin(typeof( Transform ))) as Transform[];
		neutralSpawners = (neutralList.ToBuiltin(typeof( Transform ))) as Transform[];
		print( "spec spawners on map: " + specSpawners.Length + " | thug spawners on map: " + thugSpawners.Length + " | neutral spawners on map: " + neutralSpawners.Length );
	}

	public virtual void GenerateEnemies () {
		NetEnemySpawner spawnerSpawner = null;
		int enemyVarId = 0;
		int spawnerLimitCounter = 0;
		UnityScript.Lang.Array availSpawners = new UnityScript.Lang.Array();
		for (int i = 0; i < spawners.Length; i++) {
			spawnerSpawner = spawners[i].gameObject.GetComponent<NetEnemySpawner>();
			// Spawners with no first generation are left out of the count and produce no enemies
			// here.
			if (spawnerSpawner.firstGeneration == firstGen.None) {
				continue;
			}
			spawnerLimitCounter += spawnerSpawner.generationLimit;
			availSpawners.Push(spawners[i]);
		}
		// The sector size is the sum of the generation limits; for example, spawners with limits 2
		// and 3 give 5 slots.
		maxEnemiesInSector = spawnerLimitCounter;
		enemiesOnSector = new Transform[maxEnemiesInSector];
		Transform[] availSpawnersArray = (availSpawners.ToBuiltin(typeof( Transform ))) as Transform[];
		for (int i = 0; i < availSpawnersArray.Length; i++) {
			spawnerSpawner = availSpawnersArray[i].gameObject.GetComponent<NetEnemySpawner>();
			for (int l = 0; l < spawnerSpawner.generationLimit; l++) {
				// Each spawner fills generationLimit consecutive slots. Enemies receive this
				// controller so that their damage code can report back to it.
				Transform gEnemy = availSpawnersArray[i].gameObject.GetComponent<NetEnemySpawner>().GenerateNewEnemy();
				gEnemy.gameObject.GetComponent<MainDamageReciever>().levelControl = this;
				// The suffix is the spawner's index among the available spawners, so all enemies
				// from one spawner share the same suffix.
				gEnemy.gameObject.name = gEnemy.gameObject.name + " no " + i;
				enemiesOnSector[enemyVarId] = gEnemy;
				// Advances the slot index, wrapping at maxEnemiesInSector. With the slots sized to
				// the sum of the limits, the index returns to 0 only after the last slot is
				// filled.
				enemyVarId = ChangeToNextId(enemyVarId, maxEnemiesInSector);
			}
		}
	}

	/// <summary>
	/// One enemy at each of the wave's spawners, scaled by the wave's multipliers.
	/// </summary>
	public virtual void GenerateEnemiesForArena ( Transform[] spawners, Vector2 multipliers ) {
		// Replaces the tracked list with this wave's enemies. Earlier entries are only dropped
		// from the array, not destroyed.
		enemiesOnSector = new Transform[spawners.Length];
		for (int i = 0; i < spawners.Length; i++) {
			Transform gEnemy = spawners[i].GetComponent<NetEnemySpawner>().GenerateNewEnemy();
			gEnemy.GetComponent<MainDamageReciever>().levelControl = this;
			gEnemy.SendMessage("ApplyMultiplyers", multipliers);
			enemiesOnSector[i] = gEnemy;
		}
	}

	public virtual Transform GenerateEnemyAtRuntime ( Transform mSpawner ) {
		NetEnemySpawner spawnerSpawner = mSpawner.gameObject.GetComponent<NetEnemySpawner>();
		Transform gEnemy = spawnerSpawner.GenerateNewEnemy();
		gEnemy.gameObject.GetComponent<MainDamageReciever>().levelControl = this;
		UnityScript.Lang.Array futureList = new UnityScript.Lang.Array();
		// The array is rebuilt with one extra slot, and the new enemy is appended at the end.
		for (int i = 0; i < enemiesOnSector.Length; i++) futureList.Add(enemiesOnSector[i]);
		futureList.Add(gEnemy);
		enemiesOnSector = (futureList.ToBuiltin(typeof( Transform ))) as Transform[];
		return gEnemy;
	}

	public virtual void FindEnemyToRespawn () {
		respawnTimer.Reset();
		for (int i = 0; i < enemiesOnSector.Length; i++) {
			MainDamageReciever r = enemiesOnSector[i].gameObject.GetComponent<MainDamageReciever>();
			// Only dead enemies that are outside the camera view are revived, so the player does
			// not see them appear.
			if (r.readyToRespawn && !IsVisibleByCamera(playerCamera, enemiesOnSector[i].gameObject)) {
				Transform spawner = FindBestSpawnerOfType(enemiesOnSector[i].tag);
				enemiesOnSector[i].position = spawner.position;
				enemiesOnSector[i].rotation = spawner.rotation;
				enemiesOnSector[i].SendMessage("MainRevive");
				// Each revive takes one enemy off the waiting count, and the loop stops after the
				// first revive.
				enemiesWaitingForRespawn--;
				break;
			}
		}
	}

	public virtual void ReviveAllDead () {
		respawnTimer.Reset();
		for (int i = 0; i < enemiesOnSector.Length; i++) {
			MainDamageReciever r = enemiesOnSector[i].gameObject.GetComponent<MainDamageReciever>();
			if (r.readyToRespawn) {
				Transform spawner = FindBestSpawnerOfType(enemiesOnSector[i].tag);
				enemiesOnSector[i].position = spawner.position;
				enemiesOnSector[i].rotation = spawner.rotation;
				enemiesOnSector[i].SendMessage("MainRevive");
				enemiesWaitingForRespawn--;
			}
		}
	}

	public virtual bool IsVisibleByCamera ( Camera cam, GameObject go ) {
		Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(cam);
		// Visibility is judged by the bounding box of the first skinned mesh found under the
		// object, tested against the camera frustum.
		skinnedMesh = go.GetComponentsInChildren<SkinnedMeshRenderer>()[0];
		return GeometryUtility.TestPlanesAABB(frustumPlanes, skinnedMesh.bounds);
	}

	public virtual Transform FindBestSpawnerOfType ( string eTag ) {
		// The tag picks the spawner list: "Swat" uses the spec spawners, the two neutral tags use
		// the neutral spawners, and any other tag uses the thug spawners.
		if (eTag == "Swat")
			spawnerOfType = specSpawners;
		else if (eTag == "EveryonesEnemy" || eTag == "EveryonesEnemyInactive")
			spawnerOfType = neutralSpawners;
		else
			spawnerOfType = thugSpawners;
		// An empty list returns null, and the caller then reads the position of that null
		// reference.
		if (spawnerOfType.Length == 0) {
			Debug.LogWarning("Can't copy array. May Be it's empty");
			return null;
		}
		if (spawnerOfType.Length == 1)
			return spawnerOfType[0];
		Transform currentSpawner;
		// Far mode starts from index 0 and keeps the spawner farthest from the player, skipping
		// lastSpawner. For example, with distances 3, 8 and 5 and index 1 used last time, index 2
		// wins.
		if (spawnByFurtherSpawner) {
			currentSpawner = spawnerOfType[0];
			for (int i = 1; i < spawnerOfType.Length; i++) {
				if (spawnerOfType[i] == lastSpawner)
					continue;
				float distance = Vector3.Distance(player.transform.position, currentSpawner.position);
				float currentDist = Vector3.Distance(player.transform.position, spawnerOfType[i].position);
				if (distance >= currentDist)
					continue;
				currentSpawner = spawnerOfType[i];
			}
		} else {
			// Resets the cursor if the list shrank since the last call, then takes spawners in
			// order and wraps around.
			if (lastSpawnerId >= spawnerOfType.Length)
				lastSpawnerId = 0;
			currentSpawner = spawnerOfType[lastSpawnerId];
			lastSpawnerId = ChangeToNextId(lastSpawnerId, spawnerOfType.Length);
		}
		lastSpawner = currentSpawner;
		return currentSpawner;
	}

	public virtual void ManualPlaceEnemies ( Transform spawner ) {
		Transform[] _spawner = new Transform[] {spawner};
		ManualPlaceEnemies(_spawner);
	}

	public virtual void ManualPlaceEnemies ( Transform[] spawners ) {
		// The first spawner's generationTag decides which enemies are reused, and the quota is one
		// enemy per spawner given.
		NetEnemySpawner spawnerSpawner = spawners[0].gameObject.GetComponent<NetEnemySpawner>();
		int spawnerLimitCounter = spawners.Length;
		UnityScript.Lang.Array readyEnemies = new UnityScript.Lang.Array();
		UnityScript.Lang.Array livingEnemies = new UnityScript.Lang.Array();
		// When nothing is tracked yet, one fresh enemy is generated at each spawner and no
		// repositioning is done.
		if (enemiesOnSector.Length == 0) {
			for (int i = 0; i < spawners.Length; i++) 
				GenerateEnemyAtRuntime(spawners[i]);
		} else {
			int i = 0;
			for (; i < enemiesOnSector.Length; i++) {
				if (spawnerLimitCounter == 0) {
					break;
				}
				if (enemiesOnSector[i].tag != spawnerSpawner.generationTag) {
					continue;
				}
				MainDamageReciever r = enemiesOnSector[i].gameObject.GetComponent<MainDamageReciever>();
				// Dead enemies with the matching tag are taken first, and each one taken is
				// removed from the respawn waiting count.
				if (r.readyToRespawn) {
					readyEnemies.Add(enemiesOnSector[i]);
					spawnerLimitCounter--;
					enemiesWaitingForRespawn--;
				} else {
					livingEnemies.Add(enemiesOnSector[i]);
				}
			}
			// Living enemies with the tag are pulled in next and moved away from where they are.
			if (spawnerLimitCounter > 0) {
				i = 0;
				for (; i < livingEnemies.length; i++) {
					if (livingEnemies.length == 0)
						break;
					if (spawnerLimitCounter == 0)
						break;
					readyEnemies.Add(livingEnemies[i]);
					spawnerLimitCounter--;
				}
			}
			// Any shortfall is filled by generating new enemies, all at the first spawner; they
			// are moved to their own spawners below.
			if (spawnerLimitCounter > 0) {
				int toGenerate = spawnerLimitCounter;
				for (int l = 0; l < toGenerate; l++) {
					Transform newEnemy = GenerateEnemyAtRuntime(spawners[0]);
					readyEnemies.Add(newEnemy);
					spawnerLimitCounter--;
				}
			}
			Transform[] readyEnemiesArray = (readyEnemies.ToBuiltin(typeof( Transform ))) as Transform[];
			// The reused and new enemies are matched to the spawners by index. The agent is
			// disabled before each move, then every enemy is revived at its spawner.
			for (int j = 0; j < spawners.Length; j++) {
				NavMeshAgent ai = readyEnemiesArray[j].GetComponent<NavMeshAgent>();
				ai.enabled = false;
				readyEnemiesArray[j].position = spawners[j].position;
				readyEnemiesArray[j].rotation = spawners[j].rotation;
				readyEnemiesArray[j].SendMessage("MainRevive");
			}
		}
	}

	/// <summary>
	/// Returns id plus one, wrapping to 0 at limit; for example, id 4 with limit 5 gives 0.
	/// </summary>
	public virtual int ChangeToNextId ( int id, int limit ) {
		int nextId = id;
		nextId += 1;
		if (nextId == limit)
			nextId = 0;
		return nextId;
	}

	/// <summary>
	/// Gives the player's current health as the value the UI reads.
	/// </summary>
	public virtual float getUiData () {
		return playerDamage.health;
	}

}
