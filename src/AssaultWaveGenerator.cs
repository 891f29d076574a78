/*
 * Runs one arena wave once a layer-8 collider enters this trigger. StartAction resets state,
 * closes the doors and loads the wave's spawn list. After the camera delays, FirstGeneration
 * spawns the first enemies through NetLevelControl. Update then calls CheckIfNeedRespawn, which
 * refills slots in levelControl.enemiesOnSector from the list by reviving a ready enemy or
 * instantiating a new one. When the list is used up and every enemy is dead, EndWave either shows
 * the win screen or opens doors and directs the player to the next sector. The static
 * enemiesOnWave is the count that the GUI label shows.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class AssaultWaveGenerator : MonoBehaviour
{
	public Transform[] spawners = null;
	[NonSerialized]
	public int lastSpawnerId;
	[NonSerialized]
	public NetLevelControl levelControl;
	[NonSerialized]
	public MainDamageReciever damRec;
	public GameObject sectorLabels;
	[NonSerialized]
	public Timer lastSpawnTimer;
	public float spawnTime = 5f;
	public bool finalWave = false;
	public string spawnListName = null;
	[NonSerialized]
	public string spawnPathCode;
	[NonSerialized]
	public TextAsset spawnListFile;
	[NonSerialized]
	public string[] spawnList;
	[NonSerialized]
	public int nextSpawnId;
	[NonSerialized]
	public int randomSpawner;
	[NonSerialized]
	public bool ambushStarted;
	[Header("AmbushDoors")]
	public Transform[] doors = null;
	public Transform[] sectorDoors = null;
	public cameraShowEvents cameraShow = cameraShowEvents.StartAndEnd;
	public Transform cameraTarget = null;
	public float cameraMoveTime = 1f;
	public float cameraStayTime = 1f;
	public AudioSource ambushAudio;
	public AudioClip closedDoorSound;
	[NonSerialized]
	public static int enemiesOnWave;
	public GameObject enemyPrefab;

	public virtual void ResetSettings()
	{
		lastSpawnerId = 0;
		damRec = null;
		spawnListName = string.Empty;
		spawnPathCode = string.Empty;
		nextSpawnId = 0;
		randomSpawner = 0;
		ambushStarted = false;
		enemiesOnWave = 0;
		levelControl.spawnScript = null;
		levelControl.lastSpawner = null;
		levelControl.lastSpawnerId = 0;
	}

	public virtual void Start()
	{
		ambushAudio = gameObject.AddComponent<AudioSource>();
		closedDoorSound = (AudioClip)Resources.Load("Sounds/Assault/Noises/SteelDoorClose", typeof(AudioClip));
		lastSpawnTimer = new Timer();
		levelControl = GameObject.Find("_global").GetComponent<NetLevelControl>();
	}

	public virtual void Update()
	{
		if (ambushStarted)
		{
			// While nextSpawnId is at most spawnList.Length, the respawn check keeps running. At
			// exactly Length, that check only waits for all enemies to die.
			if (nextSpawnId < spawnList.Length + 1)
			{
				CheckIfNeedRespawn();
			}
			else
			{
				EndAmbush();
			}
		}
		// Editor-only shortcut: pressing E ends the ambush and removes every enemy.
		if (Application.isEditor && Input.GetKeyDown("e"))
		{
			EndAmbush();
			levelControl.DestroyAllEnemies();
		}
	}

	public virtual void SplitSettingsFile()
	{
		// The file name follows the current wave; for example, wave 3 loads
		// Settings/ArenaWaves/Wave3.
		spawnListName = "Wave" + ArenaStatus.arenaCurrentWave;
		spawnListFile = (TextAsset)Resources.Load("Settings/ArenaWaves/" + spawnListName, typeof(TextAsset));
		spawnList = spawnListFile.text.Split(new char[1] { '\n' });
		nextSpawnId = spawners.Length;
		// Every line counts toward the total, including an empty last line left by a trailing
		// newline.
		enemiesOnWave = spawnList.Length;
		NetLevelControl.gameGui.LoadArenaStats();
		UpdateEnemyCount();
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == 8)
		{
			// Disabling this collider keeps the trigger from starting the wave a second time.
			gameObject.GetComponent<Collider>().enabled = false;
			StartAction();
		}
	}

	public virtual void StartAction()
	{
		ArenaStatus.waveInProgress = true;
		// Resetting first clears the previous wave's counters and the NetLevelControl spawner links
		// before the new list is loaded.
		ResetSettings();
		CloseAllDoors();
		SplitSettingsFile();
		PlaceSupportNearPlayer();
		sectorLabels.SetActive(false);
		NetLevelControl.musicPlayer.StartActionMusic();
		NetGameGui.MakeWaveMessage(GetTranslate.ByCode("WAVESTARTS"), 0);
		if (doors.Length > 0)
		{
			Invoke("CloseAllDoors", cameraMoveTime);
		}
		// With the default times, doors close again after 1 second and enemies appear after 1 + 1
		// = 2 seconds.
		Invoke("FirstGeneration", cameraMoveTime + cameraStayTime);
	}

	public virtual void PlaceSupportNearPlayer()
	{
		GameObject sup = ArenaStore.supportGO;
		if (sup != null)
		{
			NavMeshAgent agent = sup.GetComponent<NavMeshAgent>();
			// The agent is off while the position is set and then turned back on, so the support
			// is placed 0.2 units behind the player.
			agent.enabled = false;
			agent.transform.position = NetLevelControl.player.transform.position - NetLevelControl.player.transform.forward * 0.2f;
			agent.enabled = true;
		}
	}

	public virtual void EndAmbush()
	{
		NetLevelControl.musicPlayer.StopActionMusic();
		if (doors.Length > 0)
		{
			Invoke("OpenAllDoors", cameraMoveTime);
		}
		ambushStarted = false;
		EndWave();
	}

	public virtual void FirstGeneration()
	{
		ambushStarted = true;
		// The waiting count and the old enemies are cleared before the new set is generated.
		NetLevelControl.enemiesWaitingForRespawn = 0;
		levelControl.DestroyAllEnemies();
		if (spawners.Length > 0)
		{
			levelControl.GenerateEnemiesForArena(spawners, ArenaStatus.GetMultiplyers());
		}
	}

	public virtual void CheckIfNeedRespawn()
	{
		// Once the list is used up, the timer is reset every spawnTime seconds and all enemies are
		// checked for death.
		if (nextSpawnId == spawnList.Length && lastSpawnTimer.Seconds() > spawnTime)
		{
			lastSpawnTimer.Reset();
			if (AllEnemiesAreDead())
			{
				EndAmbush();
			}
		}
		// This block shares the timer with the one above. If that block has just reset it, no
		// enemy is placed in the same frame.
		if (NetLevelControl.enemiesWaitingForRespawn > 0 && lastSpawnTimer.Seconds() > spawnTime)
		{
			lastSpawnTimer.Reset();
			PlaceNewEnemyFromList();
		}
	}

	public virtual void PlaceNewEnemyFromList()
	{
		NetLevelControl.enemiesWaitingForRespawn--;
		string enemyPath = spawnList[nextSpawnId];
		spawnPathCode = enemyPath;
		nextSpawnId++;
		int enemyNumberForReviveIfMatch = 0;
		bool reuseReadyEnemy = false;
		// The spawner is taken before the counter advances, so spawners are used in turn.
		randomSpawner = lastSpawnerId;
		NextSpawnerId();
		// Any enemy ready to respawn becomes the fallback slot, and the loop stops at the first
		// ready one whose path matches. If no enemy is ready, slot 0 is the one replaced.
		for (int i = 0; i < levelControl.enemiesOnSector.Length; i++)
		{
			damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
			if (!damRec.readyToRespawn)
			{
				continue;
			}
			enemyNumberForReviveIfMatch = i;
			if (damRec.respawnPath == enemyPath)
			{
				reuseReadyEnemy = true;
				break;
			}
		}
		if (reuseReadyEnemy)
		{
			// A matching enemy is moved to the spawner, revived and given the current wave
			// multipliers.
			levelControl.enemiesOnSector[enemyNumberForReviveIfMatch].position = spawners[randomSpawner].position;
			levelControl.enemiesOnSector[enemyNumberForReviveIfMatch].rotation = spawners[randomSpawner].rotation;
			levelControl.enemiesOnSector[enemyNumberForReviveIfMatch].SendMessage("MainRevive");
			levelControl.enemiesOnSector[enemyNumberForReviveIfMatch].SendMessage("ApplyMultiplyers", ArenaStatus.GetMultiplyers());
		}
		else
		{
			Transform _newEnemy = GenerateNewEnemy(enemyPath);
			// An entry that names no enemy (an empty line) spawns nothing and leaves the slot as it is.
			if (!_newEnemy) return;
			_newEnemy.gameObject.SendMessage("ApplyMultiplyers", ArenaStatus.GetMultiplyers());
			// The replaced slot is destroyed before the array is updated.
			UnityEngine.Object.Destroy(levelControl.enemiesOnSector[enemyNumberForReviveIfMatch].gameObject);
			levelControl.enemiesOnSector[enemyNumberForReviveIfMatch] = _newEnemy;
		}
	}

	public virtual Transform GenerateNewEnemy(string type)
	{
		// The object pool is tried first, then Resources. If neither has the type, null is
		// returned.
		enemyPrefab = NetObjectPools.GetEnemyByType(type);
		if (enemyPrefab)
		{
			GameObject newEnemy = UnityEngine.Object.Instantiate(enemyPrefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
			NavMeshAgent agent = newEnemy.GetComponent<NavMeshAgent>();
			// The agent is off while the position is set, so the enemy starts exactly at the
			// spawner.
			agent.enabled = false;
			newEnemy.transform.position = spawners[randomSpawner].position;
			agent.enabled = true;
			return newEnemy.transform;
		}
		enemyPrefab = (GameObject)Resources.Load("Prefabs/Enemies/" + type, typeof(GameObject));
		Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
		if (!enemyPrefab)
		{
			Debug.LogWarning("Can't spawn enemy. Check spawn list");
			return null;
		}
		GameObject newEnemy2 = UnityEngine.Object.Instantiate(enemyPrefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
		NavMeshAgent agent2 = newEnemy2.GetComponent<NavMeshAgent>();
		agent2.enabled = false;
		newEnemy2.transform.position = spawners[randomSpawner].position;
		agent2.enabled = true;
		return newEnemy2.transform;
	}

	public virtual bool AllEnemiesAreDead()
	{
		// An empty enemy array counts as all dead.
		bool allDead = true;
		for (int i = 0; i < levelControl.enemiesOnSector.Length; i++)
		{
			damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
			if (!damRec.dead)
			{
				allDead = false;
				break;
			}
		}
		return allDead;
	}

	public virtual void NextSpawnerId()
	{
		lastSpawnerId++;
		// The index wraps around; with 3 spawners it runs 0, 1, 2, 0.
		if (lastSpawnerId == spawners.Length)
		{
			lastSpawnerId = 0;
		}
	}

	public virtual void OpenAllDoors()
	{
		for (int i = 0; i < sectorDoors.Length; i++)
		{
			sectorDoors[i].SendMessage("OpenPortalDoor");
		}
	}

	public virtual void CloseAllDoors()
	{
		for (int i = 0; i < sectorDoors.Length; i++)
		{
			sectorDoors[i].SendMessage("ClosePortalDoor");
			sectorDoors[i].SendMessage("CloseExitPortalDoor");
		}
		for (int j = 0; j < doors.Length; j++)
		{
			doors[j].SendMessage("CloseDoor");
		}
	}

	public static void UpdateEnemyCount()
	{
		NetGameGui.enemyLeftText.text = enemiesOnWave + string.Empty;
	}

	public virtual void EndWave()
	{
		// Experience is saved in both branches.
		if (finalWave)
		{
			InitiateEndSequence();
		}
		else
		{
			ArenaStatus.waveInProgress = false;
			OpenAllDoors();
			// The sector must be recorded before the next sector is looked up below, because
			// GetNextSector reads lastSectorCleared.
			ArenaStatus.SectorCleared(levelControl.currentSector);
			sectorLabels.SetActive(true);
			OpenCellDoor();
			ArenaStatus.arenaCurrentWave++;
			NetGameGui.MakeWaveMessage(GetTranslate.ByCode("GOTOSECTOR") + " " + ArenaStatus.GetNextSector(ArenaStatus.lastSectorCleared, levelControl.currentSector), 0);
		}
		Exp.SaveExp();
	}

	public virtual void OpenCellDoor()
	{
		// Only the first door whose destination matches the next sector is opened.
		int newSectorPlay = ArenaStatus.GetNextSector(ArenaStatus.lastSectorCleared, levelControl.currentSector);
		for (int i = 0; i < doors.Length; i++)
		{
			CellDoor cell = doors[i].GetComponent<CellDoor>();
			if (cell.destinationSector == newSectorPlay)
			{
				cell.OpenDoor();
				break;
			}
		}
	}

	public virtual void InitiateEndSequence()
	{
		StartCoroutine(NetLevelControl.gameGui.SetWinScreen());
	}

	public static void EnemyKilled()
	{
		// The label is refreshed on every kill.
		enemiesOnWave--;
		UpdateEnemyCount();
	}
}
