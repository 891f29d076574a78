using System;
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

/// Scene 1, the arena level "Arena1": the objects its scripts find, laid out as a small arena with
/// the player at the origin, the store terminal in front, the wave trigger further on and the
/// spawners 15-20 m away.
public static partial class LevelScene
{
	const int PlayerLayer = 8;
	const int GroundLayer = 9;

	/// Script Execution Order: the scene parameters and the player's camera rig first; the GUI sets
	/// GlobalVar before the player reads it; the player publishes itself before NetLevelControl
	/// takes it; the animation controller starts before any weapon swaps clips; the default
	/// weapons go into slots 0 and 1 before NetLevelControl loads the saved or given ones.
	public static Type[] ScriptOrder =
	{
		typeof(SceneParams),
		typeof(MotorMotionInput),
		typeof(CharacterMotor),
		typeof(NetAnimationController),
		typeof(NetGameGui),
		typeof(NetPlayerStateMachine),
		typeof(NetPlayerDamageReciever),
		typeof(UniversalJoystick),
		typeof(NetWeaponController),
		typeof(NetLevelControl),
	};

	public static void Build()
	{
		GameObject ground = Make.Obj("Ground", null, new Vector3(0, -0.5f, 0), typeof(BoxCollider));
		ground.GetComponent<BoxCollider>().size = new Vector3(80, 1, 80);
		ground.layer = GroundLayer;

		Transform holder = Make.Obj("CameraHolder", null, new Vector3(0.5f, 1.6f, 0)).transform;
		GameObject cam = Make.Obj("PlayerCamera", holder, new Vector3(0, 0, -3), typeof(Camera), typeof(CameraShaker), typeof(Screener), typeof(Qtest));
		Make.Obj("PlayerCameraRigth", cam.transform, typeof(Camera)).SetActive(false);

		BuildPlayer();
		GameObject[] sectors = BuildSectors();
		BuildParams(sectors);
		BuildGlobal();
		BuildSplash();
		BuildActions();
		BuildItems();
		BuildCutscene();
	}

	static void BuildPlayer()
	{
		GameObject p = Make.Obj("Player", null, typeof(CharacterController), typeof(CharacterMotor), typeof(MotorMotionInput),
			typeof(NetPlayerStateMachine), typeof(NetWeaponController), typeof(NetAnimationController),
			typeof(NetPlayerDamageReciever), typeof(SoundManager), typeof(AudioSource));
		p.tag = "Player";
		p.layer = PlayerLayer;
		CharacterController cc = p.GetComponent<CharacterController>();
		cc.center = new Vector3(0, 1, 0);
		cc.height = 2;
		cc.radius = 0.4f;

		Transform hips = Make.Obj("Hips", Make.Obj("metarig", p.transform).transform, new Vector3(0, 1, 0)).transform;
		Make.Obj("PistolHolder", Make.Obj("RightUpLeg", hips).transform);
		Make.Obj("DefaultPistolHolder", Make.Obj("LeftUpLeg", hips).transform);
		// Spine1's axes are turned -90 degrees about Z from the body's, as NetAnimationController expects.
		Transform spine1 = Make.Obj("Spine1", Make.Obj("Spine", hips).transform).transform;
		spine1.localRotation = Quaternion.Euler(0, 0, -90);
		Transform spine2 = Make.Obj("Spine2", spine1, new Vector3(-0.4f, 0, 0)).transform;
		spine2.localRotation = Quaternion.Euler(0, 0, 90);
		Make.Obj("Head", Make.Obj("Neck", spine2, new Vector3(0, 0.3f, 0)).transform, new Vector3(0, 0.2f, 0));
		Make.Obj("LeftShoulder", spine2);
		Transform hand = Make.Obj("RightHand", Make.Obj("RightForeArm", Make.Obj("RightArm", Make.Obj("RightShoulder", spine2).transform).transform).transform).transform;
		Transform bone = Make.Obj("Bone", hand).transform;
		Make.Obj("Grenade", bone);
		Transform knife = Make.Obj("Knife", bone, typeof(NetPWMelee)).transform;

		NetWeaponController w = p.GetComponent<NetWeaponController>();
		w.melee = knife;
		// The slots are left empty in the inspector; the engine deserializes that as an empty array.
		w.weapons = new Transform[0];
		w.backHolders = new Transform[] { Make.Obj("BackHolder1", spine2).transform, Make.Obj("BackHolder2", spine2).transform };
		w.maximumBullets = new MaxBullets();
		w.ammoPickSound = Sound("Player/AmmoPick");
		w.medpackSound = Sound("Player/Medpack");

		NetPlayerDamageReciever d = p.GetComponent<NetPlayerDamageReciever>();
		d.healSound = Sound("Player/Heal");
		d.heartbeatSound = Sound("Player/HeartBeat");

		SoundManager s = p.GetComponent<SoundManager>();
		s.steps = new AudioClip[] { Sound("Player/Step1"), Sound("Player/Step2") };
		s.knifeSounds = new AudioClip[] { Sound("Player/Knife") };
		s.playerHurtSounds = new AudioClip[] { Sound("Player/Hurt") };
		s.punchSounds = new AudioClip[] { Sound("Player/Punch") };
		s.playerDeathSounds = new AudioClip[] { Sound("Player/Death") };

		p.GetComponent<NetPlayerStateMachine>().cameraMoveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		// The heal clip injects the pack a little after its middle.
		AnimationClip heal = Clip("RickUseHealthpackInj", 2f);
		AnimationEvent inject = new AnimationEvent();
		inject.time = 1.2f;
		inject.functionName = "InjectHealthPack";
		heal.AddEvent(inject);
		NetAnimationController a = p.GetComponent<NetAnimationController>();
		a.weaponStayAnimation = Clip("RickWeaponStay", 2f);
		a.weaponWalkAnimation = Clip("RickWeaponWalk", 1.2f);
		a.weaponRunAnimation = Clip("RickWeaponRun", 0.8f);
		a.stepSoundSync = new AnimationCurve(new Keyframe(0, 0.6f), new Keyframe(2, 0.5f), new Keyframe(6, 0.3f));
		Clips(p, a.weaponStayAnimation, a.weaponWalkAnimation, a.weaponRunAnimation, heal,
			Clip("RickDefaultStay", 2f), Clip("RickDefaultRun", 0.8f), Clip("RickDefaultWalk", 1.2f),
			Clip("RickBackwards", 1.2f), Clip("RickStrafe", 1f), Clip("RickPickUp", 1f), Clip("RickGetHit", 0.4f),
			Clip("TiltRight", 1f), Clip("TiltLeft", 1f), Clip("RickAimGrenade", 0.5f), Clip("RickThrowGrenade", 0.8f),
			Clip("Falling", 1f), Clip("FallEnd", 0.5f), Clip("FallingToDeath", 1.5f));
	}

	/// Sector modules 0-2 along +z, each with its "Spawners", wave trigger, sector doors and a
	/// closed cell door to the next sector just past its trigger. In sector 0 the final wave waits
	/// behind cell door 1.
	static GameObject[] BuildSectors()
	{
		GameObject s0 = Sector("Sector0", Vector3.zero, firstGen.ArenaHitGuy, 1, false);
		AssaultWaveGenerator first = s0.transform.Find("WaveTrigger").GetComponent<AssaultWaveGenerator>();
		AssaultWaveGenerator last = Trigger("FinalWaveTrigger", s0.transform, new Vector3(-14, 1, 12), first.spawners, first.sectorLabels);
		last.sectorDoors = first.sectorDoors;
		last.finalWave = true;
		GameObject s1 = Sector("Sector1", new Vector3(0, 0, 6), firstGen.ArenaHitGuy, 2, false);
		GameObject s2 = Sector("Sector2", new Vector3(0, 0, 12), firstGen.ArenaShieldGuy, 3, true);
		s1.SetActive(false);
		s2.SetActive(false);
		return new GameObject[] { s0, s1, s2 };
	}

	/// A module: two spawners of the kind 18 m ahead, the wave trigger 8 m ahead behind the
	/// entrance door, the exit door beyond the spawners and the cell door to sector next.
	static GameObject Sector(string name, Vector3 origin, firstGen kind, int next, bool final)
	{
		GameObject sector = Make.Obj(name, null, origin);
		Transform t = sector.transform;
		Transform spawners = Make.Obj("Spawners", t).transform;
		Transform[] list = new Transform[2];
		for (int i = 0; i < list.Length; i++)
		{
			GameObject s = Make.Obj("Spawner" + (i + 1), spawners, new Vector3(i * 12 - 6, 0, 18), typeof(MeshRenderer), typeof(NetEnemySpawner));
			s.transform.rotation = Quaternion.Euler(0, 180, 0);
			NetEnemySpawner e = s.GetComponent<NetEnemySpawner>();
			e.generationType = gType.Arena;
			e.firstGeneration = kind;
			e.generationLimit = 1;
			list[i] = s.transform;
		}
		GameObject labels = Make.Obj("SectorLabels", t, new Vector3(0, 3, 12));
		Make.Obj("Label" + next, labels.transform, new Vector3(-10, 0, 0));
		Transform entrance = Door("EntranceDoor", t, new Vector3(0, 0, 6), 0, typeof(SectorDoor)).transform;
		Transform exit = Door("ExitDoor", t, new Vector3(0, 0, 23), 0, typeof(SectorDoor)).transform;
		exit.GetComponent<SectorDoor>().exitDoor = true;
		CellDoor cell = Door("CellDoor" + next, t, new Vector3(0, 0, 12), next, typeof(CellDoor), typeof(BoxCollider)).GetComponent<CellDoor>();
		cell.opened = false;
		BoxCollider pass = cell.GetComponent<BoxCollider>();
		pass.isTrigger = true;
		pass.size = new Vector3(6, 2, 1);
		cell.gameObject.layer = ItemsLayer;
		AssaultWaveGenerator wave = Trigger("WaveTrigger", t, new Vector3(0, 1, 8), list, labels);
		wave.finalWave = final;
		wave.doors = new Transform[] { cell.transform };
		wave.sectorDoors = new Transform[] { entrance, exit };
		return sector;
	}

	static AssaultWaveGenerator Trigger(string name, Transform parent, Vector3 pos, Transform[] spawners, GameObject labels)
	{
		GameObject go = Make.Obj(name, parent, pos, typeof(BoxCollider), typeof(AssaultWaveGenerator));
		// Trigger volumes lie on the items layer, which the weapons' rays leave out.
		go.layer = ItemsLayer;
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(6, 2, 1);
		AssaultWaveGenerator wave = go.GetComponent<AssaultWaveGenerator>();
		wave.spawners = spawners;
		wave.spawnListName = "Wave1";
		wave.doors = new Transform[0];
		wave.sectorDoors = new Transform[0];
		wave.sectorLabels = labels;
		return wave;
	}

	/// A door frame with its sliding leaf "Door"; it starts open.
	static GameObject Door(string name, Transform parent, Vector3 pos, int destination, params Type[] kind)
	{
		GameObject go = Make.Obj(name, parent, pos, kind);
		CellDoor door = (CellDoor)go.GetComponent(kind[0]);
		door.door = Make.Obj("Door", go.transform, new Vector3(0, 1.5f, 0)).transform;
		door.destinationSector = destination;
		door.opened = true;
		return go;
	}

	static void BuildParams(GameObject[] sectors)
	{
		SceneParams p = Make.Obj("_SceneParameters", null, typeof(SceneParams)).GetComponent<SceneParams>();
		p.sceneName = "Arena1";
		p.sectorModules = sectors;
		Transform spawns = Make.Obj("PlayerSpawners", null).transform;
		p.playerSpawners = new Transform[sectors.Length - 1];
		for (int i = 1; i < sectors.Length; i++)
		{
			// Spawners are authored lying on their back: NetLevelControl turns them 90 degrees up.
			Transform s = Make.Obj("Spawn" + i, spawns, sectors[i].transform.position).transform;
			s.rotation = Quaternion.Euler(-90, 0, 0);
			p.playerSpawners[i - 1] = s;
		}
		p.levelPatrolPoints = Make.Obj("PatrolPoints", null).transform;
		for (int i = 0; i < sectors.Length; i++)
		{
			Transform group = Make.Obj(i + "", p.levelPatrolPoints, sectors[i].transform.position).transform;
			Make.Obj("Point1", group, new Vector3(-6, 0, 14));
			Make.Obj("Point2", group, new Vector3(6, 0, 14));
		}
		p.respawnType = spawnTypes.manual;
		p.respawnTime = 10;
		p.spawnByFurtherSpawner = true;
		p.maxBullets = 120;
		p.maxMm42 = 60;
		p.maxShells = 24;
		p.maxGrenades = 2;
		p.startmm42 = 24;
		p.startbullets = 30;
		p.startshells = 8;
		p.startArrows = 0;
		p.startSubGrenades = 0;
		p.givePrimaryWeapon = 1;
		p.giveSecondaryWeapon = 0;
		p.arena = true;
		p.arenaName = "Arena1";
		p.arenaOpenableSectors = new int[] { 2, 3 };
	}

	static void BuildGlobal()
	{
		GameObject global = Make.Obj("_global", null, typeof(GlobalVar), typeof(AudioSource), typeof(NetObjectPools),
			typeof(NetLevelControl), typeof(NetGameGui));
		NetGameGui gui = global.GetComponent<NetGameGui>();
		gui.menuNotesTexture = Resources.Load<Texture2D>("Textures/Gui/MenuNotes");
		gui.menuSmsTexture = Resources.Load<Texture2D>("Textures/Gui/MenuSms");
		gui.healthSimpleTexture = Resources.Load<Texture2D>("Textures/Gui/HealthSimple");
		gui.healthPackTexture = Resources.Load<Texture2D>("Textures/Gui/HealthPack");
		gui.notificationSound = Sound("Gui/Notification");
		// As the inspector saves it: an empty list until the first enemies are made.
		global.GetComponent<NetLevelControl>().enemiesOnSector = new Transform[0];
		NetObjectPools pools = global.GetComponent<NetObjectPools>();
		// The bullet hole decals, parked out of sight until placed.
		Transform holes = Make.Obj("BulletHoles", global.transform, new Vector3(0, -100, 0)).transform;
		pools.wallHoles = new GameObject[3];
		for (int i = 0; i < pools.wallHoles.Length; i++)
			pools.wallHoles[i] = Make.Obj("Hole" + i, holes);
		pools.scnParams = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();

		MusicPlayer music = Make.Obj("MusicPlayer", global.transform, typeof(AudioSource), typeof(MusicPlayer)).GetComponent<MusicPlayer>();
		music.ambientMusic = Sound("Music/ArenaAmbient");
		music.actionMusic = Sound("Music/ArenaAction");

		BuildGui(global);
	}

	/// "NetScreenCanvas": the loading splash over everything, one picture per scene index.
	static void BuildSplash()
	{
		GameObject canvas = Ui("NetScreenCanvas", null, typeof(NetSplashScreen));
		NetSplashScreen splash = canvas.GetComponent<NetSplashScreen>();
		GameObject black = Ui("Black", canvas.transform, typeof(Image));
		splash.blackImg = black.GetComponent<Image>();
		splash.blackImg.color = Color.black;
		splash.picture = Ui("Picture", black.transform, typeof(Image)).GetComponent<Image>();
		splash.text = Label("Text", black.transform, "LOADSCREEN");
		splash.levelSplashes = new Sprite[] { Resources.Load<Sprite>("Textures/Splash/Menu"), Resources.Load<Sprite>("Textures/Splash/Arena1") };
	}

	/// The objects the player uses with the action key: the store terminal, the sector pass door
	/// and the elevator (items layer, tagged Action, with their Description code).
	static void BuildActions()
	{
		Make.Get<ArenaStoreTerminal>(ActionObject("StoreTerminal", new Vector3(0, 0, 2.2f), "STORE"));

		GameObject pass = ActionObject("SectorPassDoor", new Vector3(4, 0, 0), "SECTORPASS");
		ARENASectorPassOpener opener = Make.Get<ARENASectorPassOpener>(pass);
		opener.door = Door("CellDoor", pass.transform, new Vector3(1, 0, 0), 2, typeof(CellDoor)).GetComponent<CellDoor>();
		opener.door.opened = false;
		opener.actionAnimation = Clip("RickOpenDoor", 1f);
		opener.thisCollider = pass.GetComponent<BoxCollider>();
		opener.actionMark = pass.transform.Find("ActionMark").gameObject;
		opener.sectorId = 2;
		opener.diaryPic = diaryPicType.normal;
		opener.diaryCode = "ArenaSectorPassNeeded";

		GameObject lift = ActionObject("Elevator", new Vector3(-4, 0, 0), "ELEVATOR");
		ARENAelevator elevator = Make.Get<ARENAelevator>(lift);
		// The button stands on the edge of the platform, so whoever presses it rides along.
		GameObject platform = Make.Obj("Platform", lift.transform, new Vector3(-1, 0, 0), typeof(BoxCollider));
		platform.GetComponent<BoxCollider>().size = new Vector3(3, 0.2f, 3);
		platform.layer = GroundLayer;
		elevator.elevator = platform.transform;
		elevator.startPos = Make.Obj("StartPos", lift.transform, new Vector3(-1, 0, 0)).transform;
		elevator.endPos = Make.Obj("EndPos", lift.transform, new Vector3(-1, 4, 0)).transform;
		elevator.actionAnimation = Clip("RickPushButton", 1f);
		elevator.thisCollider = lift.GetComponent<BoxCollider>();
		elevator.actionMark = lift.transform.Find("ActionMark").gameObject;
		elevator.moveTime = 2;
		elevator.waitTime = 2;
	}

	/// The arena's fly-over: inactive until a level script turns it on; its camera plays the clip.
	static void BuildCutscene()
	{
		CutsceneManager c = Make.Obj("Cutscene", null, typeof(CutsceneManager)).GetComponent<CutsceneManager>();
		GameObject cam = Make.Obj("CutsceneCamera", c.transform, new Vector3(0, 8, -10), typeof(Camera));
		c.cutsceneAnimation = Clips(cam, Clip("ArenaFlyOver", 6f));
		c.clipName = "ArenaFlyOver";
		cam.SetActive(false);
		c.gameObject.SetActive(false);
	}

	/// Things lying behind the player's start: a shotgun and a double gun (weapon pickup and
	/// replace), a SMG magazine (ammo), a grenade and a health pack; to the right, stairs up to a
	/// 10 m ledge to fall from.
	static void BuildItems()
	{
		Item(Weapon("Shotgun"), "Weapon", new Vector3(0, 0, -3));
		Item(Weapon("Doublegun"), "Weapon", new Vector3(0, 0, -6));
		Item(Weapon("Smg"), "Ammo", new Vector3(-3, 0, -3));
		Item(Make.Obj("GrenadeItem", null, typeof(BoxCollider)), "Grenade", new Vector3(3, 0, -3));
		Item(Make.Obj("HealthPackItem", null, typeof(BoxCollider)), "HealthPack", new Vector3(3, 0, -6));
		for (int i = 1; i <= 40; i++)
		{
			float top = i * 0.25f, length = i < 40 ? 0.25f : 2;
			GameObject step = Make.Obj("Ledge" + i, null, new Vector3(5.875f + i * 0.25f + length / 2, top / 2, 0), typeof(BoxCollider));
			step.GetComponent<BoxCollider>().size = new Vector3(length, top, 4);
			step.layer = GroundLayer;
		}
	}

	static GameObject Weapon(string name)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Net/Weapons/" + name));
		go.name = name;
		return go;
	}

	static void Item(GameObject go, string tag, Vector3 pos)
	{
		go.tag = tag;
		go.layer = ItemsLayer;
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.transform.position = pos;
	}

	static GameObject ActionObject(string name, Vector3 pos, string code)
	{
		GameObject go = Make.Obj(name, null, pos, typeof(BoxCollider), typeof(Description));
		go.tag = "Action";
		go.layer = ItemsLayer;
		BoxCollider box = go.GetComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(1, 2, 0.4f);
		go.GetComponent<Description>().actionCode = code;
		Make.Obj("ActionMark", go.transform, new Vector3(0, 2.2f, 0));
		return go;
	}

	static AudioClip Sound(string path)
	{
		return Resources.Load<AudioClip>("Sounds/" + path);
	}
}
