/*
 * Drives the in-game heads-up display and pause menu of a level scene. Awake and Start find fixed
 * child paths under the global object, publish this component through GlobalVar, and restore
 * quality, frame-rate, VR, trigger and camera-mode settings from PlayerPrefs. Update then advances
 * several per-frame effects, each gated by its own bool flag: a Show or Set method raises the
 * flag, and most effects clear it when done, among them the sliding log bar, the screen blood and
 * heal flashes, the damage direction ring and the black-screen fades. Opening the menu slows time
 * and swaps the on-screen GUI for the menu canvas. Arena scenes also set up static stat and
 * message widgets that static methods update from anywhere.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;

[System.Serializable]
public class NetGameGui : MonoBehaviour
{
	/// <summary>
	/// Resolution recorded on the first launch and read back on later runs by
	/// StoreAndLoadScreenRes, so it keeps the first run's values even if the screen later changes.
	/// </summary>
	[System.NonSerialized]
	public Vector2 originalScreenSize;
	[System.NonSerialized]
	public GameObject player;
	[System.NonSerialized]
	public CutsceneManager currentCutscene;
	[System.NonSerialized]
	public Transform skipButton;
	[System.NonSerialized]
	public Transform cross;
	[System.NonSerialized]
	public GUITexture crossGui;
	[System.NonSerialized]
	public Transform screenBlood;
	[System.NonSerialized]
	public GUITexture screenBloodGui;
	[System.NonSerialized]
	public Transform deathPanel;
	[System.NonSerialized]
	public Transform arenaEndPanel;
	[System.NonSerialized]
	public GUITexture blackScreenGui;
	[System.NonSerialized]
	public bool blackout;
	[System.NonSerialized]
	public bool screenBloodIsUpdating;
	[System.NonSerialized]
	public bool lockScreenBlood;
	[System.NonSerialized]
	public Image damageRing;
	[System.NonSerialized]
	public Vector3 damageSourcePosition;
	[System.NonSerialized]
	public Transform playerCameraTransform;
	[System.NonSerialized]
	public bool updateDamageRing;
	/// <summary>
	/// Measures how long the damage ring has been fading; ShowDamageRing resets it and
	/// CalculateDamageRing compares it with damageRingShowTime.
	/// </summary>
	[System.NonSerialized]
	public Timer damageRingTimer;
	[System.NonSerialized]
	public float damageRingShowTime = 2.0f;
	[System.NonSerialized]
	public Transform weaponIcon;
	[System.NonSerialized]
	public Transform weaponIconText;
	[System.NonSerialized]
	public GUITexture weaponIconGui;
	[System.NonSerialized]
	public GUIText weaponIconTextGui;
	[System.NonSerialized]
	public Transform menuButton;
	[System.NonSerialized]
	public GUITexture menuButtonGui;
	/// <summary>
	/// Paces BlinkMenuButton, which toggles the menu icon each time this passes half a second; it
	/// is created and reset in SetupWeaponGui, so blinking needs that setup to have run.
	/// </summary>
	[System.NonSerialized]
	public Timer menuButtonBlinkTimer;
	public Texture2D menuNotesTexture;
	public Texture2D menuSmsTexture;
	[System.NonSerialized]
	public bool showSms;
	[System.NonSerialized]
	public bool blink;
	[System.NonSerialized]
	public Transform grenadeIcon;
	[System.NonSerialized]
	public Transform grenadeIconText;
	[System.NonSerialized]
	public GUITexture grenadeIconGui;
	[System.NonSerialized]
	public GUIText grenadeIconTextGui;
	[System.NonSerialized]
	public Transform messageBar;
	[System.NonSerialized]
	public Transform messageText;
	[System.NonSerialized]
	public GUIText messageTextGui;
	/// <summary>
	/// Starts true together with logAction pointing at HidingLog, so on the first frames the log
	/// runs HidingLog and slides the bar from its showing to its hidden position over 0.3 s before
	/// going idle.
	/// </summary>
	[System.NonSerialized]
	public bool logIsUpdating = true;
	[System.NonSerialized]
	public Transform logBar;
	[System.NonSerialized]
	public GUITexture logBarGui;
	/// <summary>
	/// Bar and message positions for the two ends of the log slide, computed once in SetupTextGui
	/// from the bar's own inset height.
	/// </summary>
	[System.NonSerialized]
	public float logHiddenPosY;
	[System.NonSerialized]
	public float logShowingPosY;
	[System.NonSerialized]
	public Transform logMessage;
	[System.NonSerialized]
	public GUIText logMessageGui;
	[System.NonSerialized]
	public float logMessageHiddenY;
	[System.NonSerialized]
	public float logMessageShowingY;
	/// <summary>
	/// Duration in seconds of the current log phase; each phase method sets it for the next phase
	/// (0.1 bar in, 0.2 message in, 0.1 message out, 0.3 bar out).
	/// </summary>
	[System.NonSerialized]
	public float logSpeed = 0.3f;
	/// <summary>
	/// Seconds the log message stays fully shown after it has slid in, as set by LogMessage.
	/// </summary>
	[System.NonSerialized]
	public float logTextTime = 1.0f;
	[System.NonSerialized]
	public Timer logTimer;
	/// <summary>
	/// While true, LogMessage drops new messages; it is cleared only when HidingMessage finishes,
	/// so an important message always plays through its full display time.
	/// </summary>
	[System.NonSerialized]
	public bool importantMessage;
	[System.NonSerialized]
	public UniversalJoystick joystick;
	[System.NonSerialized]
	public NetLevelControl levelControl;
	[System.NonSerialized]
	public Transform guiHolder;
	[System.NonSerialized]
	public bool pauseStatus;
	[System.NonSerialized]
	public Transform menuCanvas;
	[System.NonSerialized]
	public Transform mainPanel;
	[System.NonSerialized]
	public Transform settingsPanel;
	[System.NonSerialized]
	public Transform debugPanel;
	[System.NonSerialized]
	public Transform menuDescriptions;
	[System.NonSerialized]
	public Transform notesPanel;
	[System.NonSerialized]
	public Transform diaryPanel;
	[System.NonSerialized]
	public Transform diaryContent;
	[System.NonSerialized]
	public Image diaryPic;
	[System.NonSerialized]
	public Transform smsPanel;
	[System.NonSerialized]
	public Transform objectivesScroll;
	[System.NonSerialized]
	public Transform messagesScroll;
	[System.NonSerialized]
	public Slider lookSlider;
	[System.NonSerialized]
	public Slider aimSlider;
	[System.NonSerialized]
	public Toggle autoloadSwitch;
	[System.NonSerialized]
	public string chosenLanguage = "English";
	/// <summary>
	/// Timer and endpoints for FadingScreen: the black screen's alpha is lerped from 'from' to 'to'
	/// over fadeTime seconds.
	/// </summary>
	[System.NonSerialized]
	public Timer fadeTimer;
	[System.NonSerialized]
	public bool updateFading;
	[System.NonSerialized]
	public float from;
	[System.NonSerialized]
	public float to;
	[System.NonSerialized]
	public float fadeTime = 2f;
	[System.NonSerialized]
	public Text findCoverText;
	[System.NonSerialized]
	public bool updateTextBlink;
	[System.NonSerialized]
	public Timer blinkTextTimer;
	[System.NonSerialized]
	public Transform healthBack;
	[System.NonSerialized]
	public GUITexture healthBackGui;
	public Texture2D healthSimpleTexture;
	public Texture2D healthPackTexture;
	[System.NonSerialized]
	public Transform healthText;
	[System.NonSerialized]
	public GUIText healthTextGui;
	[System.NonSerialized]
	public Transform screenHeal;
	[System.NonSerialized]
	public GUITexture screenHealGui;
	[System.NonSerialized]
	public bool screenHealIsUpdating;
	[System.NonSerialized]
	public Image bossHealth;
	[System.NonSerialized]
	public Transform bossPanel;
	/// <summary>
	/// The current phase of the log bar animation, swapped between ShowingLog, ShowingMessage,
	/// HidingMessage and HidingLog; Update invokes it every frame while logIsUpdating is true.
	/// </summary>
	[System.NonSerialized]
	public System.Action logAction;
	[System.NonSerialized]
	public AudioSource audioSrc;
	public AudioClip notificationSound;
	public NetSplashScreen splash;
	public int nextLevel;
	[System.NonSerialized]
	public Transform messageHolder;
	[System.NonSerialized]
	public Transform[] messages;
	/// <summary>
	/// Static arena widgets shared across all instances; they are filled by SetUpArenaLog and
	/// SetUpArenaStats, and the static methods below use them without any instance.
	/// </summary>
	[System.NonSerialized]
	public static Animation[] mesAnimations;
	/// <summary>
	/// Index of the next arena message slot, cycled by ArenaMessage; being static, it keeps its
	/// value across scene reloads.
	/// </summary>
	[System.NonSerialized]
	public static int lastMessage;
	[System.NonSerialized]
	public static Transform arenaStats;
	[System.NonSerialized]
	public static Text cacheText;
	[System.NonSerialized]
	public static Text enemyLeftText;
	[System.NonSerialized]
	public static Text waveText;
	[System.NonSerialized]
	public static Image expBar;
	[System.NonSerialized]
	public static Text waveMessage;
	[System.NonSerialized]
	public static Animation waveMesAni;
	/// <summary>
	/// Set in the inspector or forced on by the stored "vr" preference; ConfigureVR copies the
	/// final choice into the static vr flag that TurnVR reads.
	/// </summary>
	public bool vrMode;
	[System.NonSerialized]
	public static bool vr;
	public Transform rightCameraTransform;
	public NetGameGui()
	{
		logAction = new System.Action(this.HidingLog);
	}
	[System.NonSerialized]
	public static int desiredFPS = 1;
	/// <summary>
	/// Publishes this object and its components through GlobalVar first, so the later steps and
	/// other scripts can reach them. Quality and resolution are applied before any GUI is resized,
	/// and arena widgets exist only when the scene is flagged as arena. Each Find below expects
	/// that exact child path; if one is missing, the GetComponent call that follows throws.
	/// </summary>
	public virtual void Awake()
	{
		GlobalVar.netGlobal = gameObject;
		GlobalVar.gameGui = gameObject.GetComponent<NetGameGui>();
		levelControl = gameObject.GetComponent<NetLevelControl>();
		GlobalVar.levelControl = levelControl;
		if (PlayerPrefs.HasKey("Language"))
		{
			chosenLanguage = PlayerPrefs.GetString("Language");
		}
		SetQualitySettings();
		if (SceneParams.arenaStatus)
		{
			SetUpArenaLog();
			SetUpArenaStats();
			ArenaStore.Configure();
		}
		audioSrc = gameObject.GetComponent<AudioSource>();
		joystick = gameObject.GetComponentInChildren<UniversalJoystick>();
		// Timers for the log and the fades are created here, after the constructor already chose
		// HidingLog, so Update cannot run the log before logTimer exists.
		logTimer = new Timer();
		fadeTimer = new Timer();
		logTimer.Reset();
		guiHolder = GlobalVar.netGlobal.transform.Find("Gui");
		GlobalVar.guiHolder = guiHolder;
		cross = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/Cross");
		crossGui = cross.GetComponent<GUITexture>();
		screenBlood = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/ScreenBlood");
		screenBloodGui = screenBlood.GetComponent<GUITexture>();
		screenHeal = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/ScreenHeal");
		screenHealGui = screenHeal.GetComponent<GUITexture>();
		blackScreenGui = GlobalVar.netGlobal.transform.Find("BlackScreen").gameObject.GetComponent<GUITexture>();
		damageRing = guiHolder.Find("Onscreen/DamageRingCanvas/DamageRing").gameObject.GetComponent<Image>();
		findCoverText = guiHolder.Find("Onscreen/DamageRingCanvas/CoverText").gameObject.GetComponent<Text>();
		damageRingTimer = new Timer();
		blinkTextTimer = new Timer();
		playerCameraTransform = GameObject.Find("PlayerCamera").transform;
		// VR setup runs after playerCameraTransform is found, because it splits that camera's
		// viewport.
		ConfigureVR();
		SetGuiToScreenSize();
	}
	
	/// <summary>
	/// If either the stored "vr" preference or the inspector flag asks for VR, the main camera is
	/// narrowed to the left half of the viewport (rect x 0, width 0.5) and the child
	/// "PlayerCameraRigth" camera is activated for the other eye; otherwise the static flag is
	/// cleared.
	/// </summary>
	public virtual void ConfigureVR()
	{
		if (PlayerPrefs.GetInt("vr") == 1)
		{
			vrMode = true;
		}
		if (vrMode)
		{
			vr = true;
			rightCameraTransform = playerCameraTransform.Find("PlayerCameraRigth");
			rightCameraTransform.gameObject.SetActive(true);
			Camera cameraOne = playerCameraTransform.gameObject.GetComponent<Camera>();
			cameraOne.rect = new Rect(0, 0, 0.5f, 1);
		}
		else
		{
			vr = false;
		}
	}
	
	/// <summary>
	/// The first run applies quality level 1 and a 40 FPS cap; SetQualityTo and SetNewFPS also
	/// write these values to PlayerPrefs, so later runs take the stored branches.
	/// </summary>
	public virtual void SetQualitySettings()
	{
		if (!PlayerPrefs.HasKey("Quality"))
		{
			SetQualityTo(1);
		}
		else
		{
			SetQualityTo(PlayerPrefs.GetInt("Quality"));
		}
		StoreAndLoadScreenRes();
		if (!PlayerPrefs.HasKey("LimFPS"))
		{
			SetNewFPS(40);
		}
		else
		{
			SetNewFPS(PlayerPrefs.GetInt("LimFPS"));
		}
	}
	
	/// <summary>
	/// Needs GlobalVar.playerDamage to be set by the time Start runs. SetPause(false) restores
	/// normal time scale and fixed step in case a paused state carried over into the newly loaded
	/// scene.
	/// </summary>
	public virtual void Start()
	{
		SetMenuVariables();
		TranslateAllMenus();
		SetPause(false);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		NetPlayerDamageReciever playerDamageReciever = GlobalVar.playerDamage;
		UpdateHealthText(playerDamageReciever.health);
		splash = GameObject.Find("NetScreenCanvas").GetComponent<NetSplashScreen>();
		if (SceneParams.arenaStatus)
		{
			LoadArenaStats();
		}
		// An absent "triggermode" key leaves the player's default mode untouched; only an explicit
		// stored 0 turns trigger mode off.
		if (PlayerPrefs.HasKey("triggermode") && PlayerPrefs.GetInt("triggermode") == 0)
		{
			TurnTriggerMode(false);
		}
		if (PlayerPrefs.HasKey("fpsmode") && PlayerPrefs.GetInt("fpsmode") == 1)
		{
			NetLevelControl.playerStateMachine.FPSMode();
		}
	}
	
	public virtual void SetGuiToScreenSize()
	{
		Resize.ScreenRelative(blackScreenGui.transform, true);
		Resize.ScreenRelative(cross, true);
		Resize.ScreenRelative(screenBlood, true);
		Resize.ScreenRelative(screenHeal, true);
		SetupWeaponGui();
		SetupTextGui();
	}
	
	/// <summary>
	/// Each effect runs only while its flag is set. The flags are independent, so several effects
	/// can animate in the same frame.
	/// </summary>
	public virtual void Update()
	{
		if (logIsUpdating)
		{
			logAction.Invoke();
		}
		if (screenBloodIsUpdating && !lockScreenBlood)
		{
			UpdateScreenBlood();
		}
		if (screenHealIsUpdating)
		{
			UpdateScreenHeal();
		}
		// Escape or joystick button 10 toggles the menu; OpenMenu may still refuse, for example
		// while aiming or during a blackout.
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button10))
		{
			if (!pauseStatus)
			{
				OpenMenu();
			}
			else
			{
				CloseMenu();
			}
		}
		if (blink)
		{
			BlinkMenuButton();
		}
		if (blackout)
		{
			BlackOutTheScreen();
		}
		if (updateDamageRing)
		{
			CalculateDamageRing();
		}
		if (updateFading)
		{
			FadingScreen();
		}
		if (updateTextBlink)
		{
			BlinkingText();
		}
		// Space or joystick button 1 skips the cutscene, but only while SetSkipCutsceneButton has
		// made the skip button visible.
		if (skipButton.gameObject.activeSelf && Input.GetKeyDown("space"))
		{
			SkipCutscene();
		}
		if (skipButton.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Joystick1Button1))
		{
			SkipCutscene();
		}
		// Opens or closes the arena store with the O and P keys in any scene.
		if (Input.GetKeyDown("o"))
		{
			ArenaStore.OpenStore();
		}
		if (Input.GetKeyDown("p"))
		{
			ArenaStore.CloseStore();
		}
	}
	
	public virtual void StoreAndLoadScreenRes()
	{
		if (!PlayerPrefs.HasKey("OrigSceenWidth"))
		{
			PlayerPrefs.SetInt("OrigSceenWidth", Screen.width);
			PlayerPrefs.SetInt("OrigSceenHeight", Screen.height);
			originalScreenSize = new Vector2(Screen.width, Screen.height);
		}
		else
		{
			originalScreenSize = new Vector2(PlayerPrefs.GetInt("OrigSceenWidth"), PlayerPrefs.GetInt("OrigSceenHeight"));
		}
	}
	
	/// <summary>
	/// Called every frame while blink is set; it toggles visibility once the timer passes 0.5 s,
	/// giving roughly one on/off flip per half second.
	/// </summary>
	public virtual void BlinkMenuButton()
	{
		if (menuButtonBlinkTimer.Seconds() > 0.5f)
		{
			menuButtonBlinkTimer.Reset();
			menuButtonGui.enabled = !menuButtonGui.enabled;
		}
	}
	
	public virtual void StopBlinkMenuButton()
	{
		menuButtonGui.enabled = true;
		blink = false;
	}
	
	/// <summary>
	/// Raises the black screen's alpha by 0.2 per second, so going from 0 to fully opaque takes
	/// about 5 seconds; the value is never lowered here.
	/// </summary>
	public virtual void BlackOutTheScreen()
	{
		Color blackScreenColor = blackScreenGui.color;
		blackScreenColor.a += 0.2f * Time.deltaTime;
		blackScreenGui.color = blackScreenColor;
	}
	
	public virtual void ShowCross()
	{
		crossGui.enabled = true;
	}
	
	public virtual void HideCross()
	{
		crossGui.enabled = false;
	}
	
	public virtual void SetupWeaponGui()
	{
		weaponIcon = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/WeaponIcon");
		weaponIconGui = weaponIcon.GetComponent<GUITexture>();
		Resize.ScreenRelative(weaponIcon, true);
		weaponIconText = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/WeaponIconText");
		weaponIconTextGui = weaponIconText.GetComponent<GUIText>();
		Resize.Text(weaponIconText);
		menuButton = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/MenuIcon");
		menuButtonGui = menuButton.GetComponent<GUITexture>();
		Resize.ScreenRelative(menuButton, true);
		menuButtonBlinkTimer = new Timer();
		menuButtonBlinkTimer.Reset();
		grenadeIcon = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/GrenadeIcon");
		grenadeIconGui = grenadeIcon.GetComponent<GUITexture>();
		Resize.ScreenRelative(grenadeIcon, true);
		grenadeIconText = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/GrenadeIconText");
		grenadeIconTextGui = grenadeIconText.GetComponent<GUIText>();
		Resize.Text(grenadeIconText);
		healthBack = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/HealthBar");
		healthBackGui = healthBack.GetComponent<GUITexture>();
		Resize.ScreenRelative(healthBack, true);
		healthText = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/HealthText");
		healthTextGui = healthText.GetComponent<GUIText>();
		Resize.Text(healthText);
	}
	
	public virtual void SetNewWeaponIcon(Texture2D newTexture)
	{
		weaponIconGui.texture = newTexture;
	}
	
	public virtual void SetWeaponBulletText(int mag, int all)
	{
		weaponIconTextGui.text = mag + "/" + all;
	}
	
	/// <summary>
	/// A count of 0 hides both icon and text. Any other count shows them again if hidden. The text
	/// is written either way, so it already reads "0" when it comes back.
	/// </summary>
	public virtual void SetGrenadeGui(int val)
	{
		if (val == 0)
		{
			grenadeIconGui.enabled = false;
			grenadeIconTextGui.enabled = false;
		}
		else if (!grenadeIconGui.enabled)
		{
			grenadeIconGui.enabled = true;
			grenadeIconTextGui.enabled = true;
		}
		grenadeIconTextGui.text = val + "";
	}
	
	public virtual void SetupTextGui()
	{
		messageBar = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/MessageBar");
		messageText = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/Message");
		messageTextGui = messageText.GetComponent<GUIText>();
		Resize.ScreenRelative(messageBar, true);
		Resize.Text(messageText);
		logBar = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/LogBar");
		Resize.ScreenRelative(logBar, true);
		logBarGui = logBar.GetComponent<GUITexture>();
		logMessage = GlobalVar.netGlobal.transform.Find("Gui/Onscreen/LogMessage");
		logMessageGui = logMessage.GetComponent<GUIText>();
		Resize.Text(logMessage);
		// The hidden position is the showing position lowered by the bar's height; for an inset y
		// of 20 and height 40, the bar is hidden at y -20. The message offset is shifted by the
		// same height, so text and bar move together.
		logHiddenPosY = logBarGui.pixelInset.y - logBarGui.pixelInset.height;
		logShowingPosY = logBarGui.pixelInset.y;
		logMessageHiddenY = logMessageGui.pixelOffset.y - logBarGui.pixelInset.height;
		logMessageShowingY = logMessageGui.pixelOffset.y;
	}
	
	public virtual void SetMessageText(string text)
	{
		messageBar.gameObject.SetActive(true);
		messageTextGui.text = text;
	}
	
	public virtual void DisableMessage()
	{
		messageBar.gameObject.SetActive(false);
		messageTextGui.text = string.Empty;
	}
	
	/// <summary>
	/// Three cases. If the log bar is idle, it slides in from scratch. If a non-important message
	/// is showing, it is replaced at once by jumping straight to ShowingMessage, with the bar
	/// already out; a bar still sliding in shows it next, and a bar sliding away comes out again
	/// first. If an important message is showing, the new message is dropped.
	/// </summary>
	public virtual void LogMessage(string message, float time, bool importance)
	{
		// Idle log: store the message and start the full slide-in.
		if (!logIsUpdating)
		{
			importantMessage = importance;
			logMessageGui.text = message;
			logTextTime = time;
			ShowLog();
		}
		else if (logIsUpdating && !importantMessage)
		{
			importantMessage = importance;
			logMessageGui.text = message;
			logTextTime = time;
			// Delegate equality compares target and method, so this matches the HidingLog delegate
			// even though a new one is created each time.
			if (logAction == (System.Action)this.HidingLog)
				ShowLog();
			else if (logAction != (System.Action)this.ShowingLog)
			{
				// While the message is showing or fading out, the phase restarts at ShowingMessage
				// with its 0.2 s slide, so the new text animates in over the bar already out.
				logSpeed = 0.2f;
				logTimer.Reset();
				logAction = new System.Action(this.ShowingMessage);
			}
		}
	}
	
	/// <summary>
	/// Starts the sequence ShowingLog, ShowingMessage, HidingMessage, HidingLog; each phase resets
	/// logTimer and sets logSpeed for the next phase.
	/// </summary>
	public virtual void ShowLog()
	{
		logTimer.Reset();
		logIsUpdating = true;
		logSpeed = 0.1f;
		logAction = new System.Action(this.ShowingLog);
	}
	
	public virtual void ShowingLog()
	{
		if (logTimer.Seconds() < logSpeed)
		{
			Rect logBarPos = logBarGui.pixelInset;
			// Slides the bar up over logSpeed seconds. The bar's alpha peaks at 0.5: with logSpeed
			// 0.1, at 0.05 s it is halfway up with alpha 0.25.
			float newY = Mathf.Lerp(logHiddenPosY, logShowingPosY, logTimer.Seconds() / logSpeed);
			logBarPos.y = newY;
			logBarGui.pixelInset = logBarPos;
			Color logBarAlpha = logBarGui.color;
			logBarAlpha.a = logTimer.Seconds() / logSpeed / 2;
			logBarGui.color = logBarAlpha;
		}
		else
		{
			logTimer.Reset();
			logSpeed = 0.2f;
			logAction = new System.Action(this.ShowingMessage);
		}
	}
	
	public virtual void ShowingMessage()
	{
		if (logTimer.Seconds() < logSpeed)
		{
			Vector2 logMessagePos = logMessageGui.pixelOffset;
			float newY = Mathf.Lerp(logMessageHiddenY, logMessageShowingY, logTimer.Seconds() / logSpeed);
			logMessagePos.y = newY;
			logMessageGui.pixelOffset = logMessagePos;
			Color logMessageAlpha = logMessageGui.color;
			// The message fades to full opacity while sliding, then holds until logSpeed plus
			// logTextTime has passed; for a 6 s message that is 0.2 + 6 = 6.2 s after this phase
			// began.
			logMessageAlpha.a = logTimer.Seconds() / logSpeed;
			logMessageGui.color = logMessageAlpha;
		}
		else if (logTimer.Seconds() > logSpeed + logTextTime)
		{
			logTimer.Reset();
			logSpeed = 0.1f;
			logAction = new System.Action(this.HidingMessage);
		}
	}
	
	public virtual void HidingMessage()
	{
		// Starts at alpha 0.5 and falls by 5 per second with logSpeed 0.1, reaching below 0 after
		// 0.1 s. The message therefore drops from full to half opacity at once when this phase
		// begins.
		float newA = 0.5f - logTimer.Seconds() / logSpeed / 2;
		Color logMessageAlpha = logMessageGui.color;
		logMessageAlpha.a = newA;
		logMessageGui.color = logMessageAlpha;
		if (newA < 0)
		{
			logTimer.Reset();
			logSpeed = 0.3f;
			logAction = new System.Action(this.HidingLog);
			// The important-message lock is released only now, so a new message can interrupt the
			// bar while it slides away.
			importantMessage = false;
		}
	}
	
	public virtual void HidingLog()
	{
		// Slides the bar back down over 0.3 s while its alpha falls from 0.5 to 0; once the time
		// is up, the log goes idle and Update stops invoking logAction.
		if (logTimer.Seconds() < logSpeed)
		{
			Rect logBarPos = logBarGui.pixelInset;
			float newY = Mathf.Lerp(logShowingPosY, logHiddenPosY, logTimer.Seconds() / logSpeed);
			logBarPos.y = newY;
			logBarGui.pixelInset = logBarPos;
			Color logBarAlpha = logBarGui.color;
			logBarAlpha.a = 0.5f - logTimer.Seconds() / logSpeed / 2;
			logBarGui.color = logBarAlpha;
		}
		else
		{
			logIsUpdating = false;
		}
	}
	
	public virtual void RestartLevel()
	{
		if (SceneParams.arenaStatus)
		{
			Exp.SaveExp();
		}
		splash.ShowRestartSplash();
		// The scene reload is delayed by the splash's fade time so the restart splash can finish
		// first. Invoke finds the target by name, so renaming ActualRestart silently stops the
		// restart.
		Invoke("ActualRestart", splash.fadeTime);
	}
	
	public virtual void ActualRestart()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual void LoadNextLevel(int next)
	{
		splash.ShowNextLevelSplash(next);
		nextLevel = next;
		// Stores the target index for ActualLoad, which Invoke calls by name after the splash
		// fade.
		Invoke("ActualLoad", splash.fadeTime);
	}
	
	public virtual void ActualLoad()
	{
		Application.LoadLevel(nextLevel);
	}
	
	public virtual void ShowScreenBlood()
	{
		Color screenBloodAlpha = screenBloodGui.color;
		screenBloodAlpha.a = 0.5f;
		screenBloodGui.color = screenBloodAlpha;
		screenBloodIsUpdating = true;
	}
	
	public virtual void UpdateScreenBlood()
	{
		Color screenBloodAlpha = screenBloodGui.color;
		// Fades at 0.5 alpha per second from the 0.5 set by ShowScreenBlood; after about 0.8 s the
		// alpha drops below 0.1 and is snapped to 0, ending the effect.
		screenBloodAlpha.a -= 0.5f * Time.deltaTime;
		screenBloodGui.color = screenBloodAlpha;
		if (screenBloodGui.color.a < 0.1f)
		{
			screenBloodIsUpdating = false;
			Color screenBloodAlpha1 = screenBloodGui.color;
			screenBloodAlpha1.a = 0;
			screenBloodGui.color = screenBloodAlpha1;
		}
	}
	
	public virtual void ShowScreenHeal()
	{
		Color screenHealAlpha = screenHealGui.color;
		screenHealAlpha.a = 0.5f;
		screenHealGui.color = screenHealAlpha;
		screenHealIsUpdating = true;
	}
	
	public virtual void UpdateScreenHeal()
	{
		Color screenHealAlpha = screenHealGui.color;
		// Same fade rate as the blood overlay but with a 0.01 cutoff, so the heal flash lasts
		// about 0.98 s.
		screenHealAlpha.a -= 0.5f * Time.deltaTime;
		screenHealGui.color = screenHealAlpha;
		if (screenHealGui.color.a < 0.01f)
		{
			screenHealIsUpdating = false;
			Color screenHealAlpha1 = screenHealGui.color;
			screenHealAlpha1.a = 0;
			screenHealGui.color = screenHealAlpha1;
		}
	}
	
	/// <summary>
	/// Each hit restarts the 2-second fade at full opacity and points the ring toward the newest
	/// source position.
	/// </summary>
	public virtual void ShowDamageRing(Vector3 sourcePos)
	{
		damageSourcePosition = sourcePos;
		Color damageRingAlpha = damageRing.color;
		damageRingAlpha.a = 1;
		damageRing.color = damageRingAlpha;
		updateDamageRing = true;
		damageRingTimer.Reset();
	}
	
	public virtual void CalculateDamageRing()
	{
		Vector3 subPos;
		Vector3 forw;
		Vector3 right;
		float angleF;
		float angleR;
		if (damageRingTimer.Seconds() < damageRingShowTime)
		{
			// Alpha falls linearly from 1 to 0 over damageRingShowTime; at 0.5 s of 2 s it is
			// 0.75.
			float newA = Mathf.Lerp(1, 0, damageRingTimer.Seconds() / damageRingShowTime);
			Color damageRingAlpha = damageRing.color;
			damageRingAlpha.a = newA;
			damageRing.color = damageRingAlpha;
			subPos = damageSourcePosition - playerCameraTransform.position;
			// Direction vectors are flattened onto the XZ plane so that height differences do not
			// change the angle.
			subPos = new Vector3(subPos.x, 0, subPos.z);
			forw = new Vector3(playerCameraTransform.forward.x, 0, playerCameraTransform.forward.z);
			right = new Vector3(playerCameraTransform.right.x, 0, playerCameraTransform.right.z);
			angleF = Vector3.Angle(forw, subPos);
			angleR = Vector3.Angle(right, subPos);
			// Vector3.Angle is unsigned (0 to 180), so the angle to the camera's right vector
			// decides the side. A source to the right (angleR below 90) rotates the ring clockwise
			// by -angleF; one to the left rotates it counter-clockwise. A source directly right
			// gives angleF 90 and angleR 0, so z is -90.
			if (angleR < 90)
			{
				Quaternion ringTransform = damageRing.rectTransform.rotation;
				Vector3 ringEuler = ringTransform.eulerAngles;
				ringEuler.z = -angleF;
				ringTransform.eulerAngles = ringEuler;
				damageRing.rectTransform.rotation = ringTransform;
			}
			else
			{
				Quaternion ringTransformPos = damageRing.rectTransform.rotation;
				Vector3 ringEulerPos = ringTransformPos.eulerAngles;
				ringEulerPos.z = angleF;
				ringTransformPos.eulerAngles = ringEulerPos;
				damageRing.rectTransform.rotation = ringTransformPos;
			}
		}
		else
		{
			updateDamageRing = false;
			Color damageRingAlpha1 = damageRing.color;
			damageRingAlpha1.a = 0;
			damageRing.color = damageRingAlpha1;
		}
	}
	
	public virtual void Quit()
	{
		if (SceneParams.arenaStatus)
		{
			Exp.SaveExp();
		}
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Pausing slows game time to 1% rather than stopping it and shrinks the physics step from 0.02
	/// to 0.001; both values are restored together when unpausing.
	/// </summary>
	public virtual void SetPause(bool val)
	{
		if (val)
		{
			Time.timeScale = 0.01f;
			Time.fixedDeltaTime = 0.001f;
			pauseStatus = true;
		}
		else
		{
			pauseStatus = false;
			Time.fixedDeltaTime = 0.02f;
			Time.timeScale = 1;
		}
	}
	
	public virtual void SetMenuVariables()
	{
		menuCanvas = GlobalVar.netGlobal.transform.Find("Menu Canvas");
		diaryPanel = menuCanvas.Find("DiaryPanel");
		diaryContent = menuCanvas.Find("DiaryPanel/Scroll View/Viewport/Content");
		diaryPic = menuCanvas.Find("DiaryPanel").GetComponent<Image>();
		skipButton = menuCanvas.Find("SkipButton");
		mainPanel = menuCanvas.Find("MainPanel");
		deathPanel = menuCanvas.Find("DeathPanel");
		arenaEndPanel = menuCanvas.Find("ArenaEndPanel");
		menuDescriptions = mainPanel.Find("MenuDescription");
		settingsPanel = menuCanvas.Find("MainPanel/MenuDescription/Settings");
		notesPanel = menuCanvas.Find("MainPanel/MenuDescription/Notes");
		smsPanel = menuCanvas.Find("MainPanel/MenuDescription/SMS");
		debugPanel = menuCanvas.Find("MainPanel/MenuDescription/Debug");
		objectivesScroll = menuCanvas.Find("MainPanel/MenuDescription/Notes/ObjectivesPanel/ScrollContent");
		messagesScroll = smsPanel.Find("ObjectivesPanel/ScrollContent");
		lookSlider = menuDescriptions.Find("Settings/ScrollContent/LookSlider").gameObject.GetComponent<Slider>();
		aimSlider = menuDescriptions.Find("Settings/ScrollContent/AimSlider").gameObject.GetComponent<Slider>();
		autoloadSwitch = menuDescriptions.Find("Debug/ScrollContent/ALToggle").gameObject.GetComponent<Toggle>();
		// Syncs the sliders and toggle with the current joystick sensitivities and autoload flag;
		// OpenMenu repeats this each time the menu opens.
		UpdateValues();
	}
	
	public virtual void UpdateValues()
	{
		lookSlider.value = joystick.viewSensivity;
		aimSlider.value = joystick.aimSensivity;
		autoloadSwitch.isOn = NetLevelControl.loadAtStart;
	}
	
	/// <summary>
	/// Showing the messages panel counts as reading them, so the menu icon goes back to the notes
	/// texture and the new-message flag clears.
	/// </summary>
	public virtual void ShowSMSPanel()
	{
		HideAllPanels();
		smsPanel.gameObject.SetActive(true);
		menuButtonGui.texture = menuNotesTexture;
		showSms = false;
	}
	
	public virtual void ShowSettingsPanel()
	{
		HideAllPanels();
		settingsPanel.gameObject.SetActive(true);
	}
	
	public virtual void ShowDebugPanel()
	{
		HideAllPanels();
		debugPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides every child of the description area, including any panel without its own Show method,
	/// before one panel is activated.
	/// </summary>
	public virtual void HideAllPanels()
	{
		int size = menuDescriptions.childCount;
		for (int i = 0; i < size; i++)
		{
			menuDescriptions.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	public virtual void RemoveObjectiveByCode(string code)
	{
		// Only the first matching message is destroyed. Scanning ends at the first child without
		// an SmsItem, so matches after such a child are not reached.
		for (int i = 0; i < messagesScroll.childCount; i++)
		{
			SmsItem itemSms = messagesScroll.GetChild(i).gameObject.GetComponent<SmsItem>();
			if (!itemSms)
			{
				return;
			}
			if (itemSms.objectiveCode == code)
			{
				UnityEngine.Object.Destroy(messagesScroll.GetChild(i).gameObject);
				break;
			}
		}
	}
	
	public virtual void RemoveAllObjectives()
	{
		RemoveAllMessages();
	}
	
	/// <summary>
	/// The stored text uses "***" as a line-break marker. Because SetAsFirstSibling puts the item
	/// first, the newest message is on top. The scale is reset to 1 after reparenting so the item
	/// keeps its designed size under the scroll content.
	/// </summary>
	public virtual void AddNewSMS(string code, bool note)
	{
		GameObject newSms = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Gui/GameMenu/SimpleSMS"));
		SmsItem smsItem = newSms.GetComponent<SmsItem>();
		smsItem.FindComponents();
		if (note)
		{
			smsItem.SetNoteIcon();
		}
		smsItem.objectiveCode = code;
		smsItem.objectiveText.text = GetTranslatedStringByLevel(code);
		smsItem.objectiveText.text = smsItem.objectiveText.text.Replace("***", "\n");
		newSms.transform.SetParent(messagesScroll);
		newSms.transform.SetAsFirstSibling();
		newSms.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		// Announces the message as important for 6 s, then switches the menu icon to the SMS
		// texture and starts it blinking until the menu is opened.
		LogMessage(GetMenuTranslatedString("ADDNEWSMS"), 6, true);
		menuButtonGui.texture = menuSmsTexture;
		showSms = true;
		blink = true;
	}
	
	public virtual void AddNewMMS(string code, Sprite pic)
	{
		GameObject newMms = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Gui/GameMenu/SimpleMMS"));
		MmsItem mmsItem = newMms.GetComponent<MmsItem>();
		mmsItem.FindComponents();
		mmsItem.objectiveCode = code;
		mmsItem.objectiveText.text = GetTranslatedStringByLevel(code);
		mmsItem.objectiveText.text = mmsItem.objectiveText.text.Replace("***", "\n");
		mmsItem.mmsPic.sprite = pic;
		newMms.transform.SetParent(messagesScroll);
		newMms.transform.SetAsFirstSibling();
		newMms.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
		audioSrc.PlayOneShot(notificationSound, 0.2f);
		LogMessage(GetMenuTranslatedString("ADDNEWSMS"), 6, true);
		menuButtonGui.texture = menuSmsTexture;
		showSms = true;
		blink = true;
	}
	
	public virtual void RemoveAllMessages()
	{
		// Unity's Destroy takes effect at the end of the frame, so childCount stays constant and
		// every child is visited. The icon and flag are reset only if at least one message
		// existed.
		for (int i = 0; i < messagesScroll.childCount; i++)
		{
			UnityEngine.Object.Destroy(messagesScroll.GetChild(i).gameObject);
			menuButtonGui.texture = menuNotesTexture;
			showSms = false;
		}
	}
	
	public virtual void OpenMenu()
	{
		if (!NetLevelControl.allowPause)
		{
			return;
		}
		if (GlobalVar.playerState.aimed)
		{
			return;
		}
		// During a blackout from the death or win screen the menu stays closed.
		if (!blackout)
		{
			SetPause(true);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.Confined;
			guiHolder.gameObject.SetActive(false);
			mainPanel.gameObject.SetActive(true);
			UpdateValues();
			ShowSMSPanel();
			StopBlinkMenuButton();
		}
	}
	
	public virtual void CloseMenu()
	{
		SetPause(false);
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		guiHolder.gameObject.SetActive(true);
		mainPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Run as a coroutine: the screen starts darkening at once, and after 2 seconds (alpha about
	/// 0.4 if it started at 0) the death panel appears and any boss bar is hidden.
	/// </summary>
	public virtual IEnumerator SetDeathScreen()
	{
        blackout = true;
        guiHolder.gameObject.SetActive(false);
        blackScreenGui.transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        deathPanel.gameObject.SetActive(true);
        HideBossHealthBar();
    }
	
	public virtual IEnumerator SetWinScreen()
	{
        blackout = true;
        guiHolder.gameObject.SetActive(false);
        blackScreenGui.transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        arenaEndPanel.gameObject.SetActive(true);
        HideBossHealthBar();
    }
	
	public virtual string GetTranslatedStringByLevel(string code)
	{
		// Level texts come from a table named by the level codename followed by the language, for
		// example codename "Level1" with "English" gives "Level1English".
		TextManager textManager = new TextManager(levelControl.currentLevelCodename + chosenLanguage);
		return textManager.GetText(code);
	}
	
	public virtual string GetMenuTranslatedString(string code)
	{
		TextManager textManager = new TextManager(chosenLanguage);
		string foundString = textManager.GetText(code);
		// A missing or empty translation falls back to the code itself, so untranslated keys still
		// show as readable text.
		return string.IsNullOrEmpty(foundString) ? code : foundString;
	}
	
	public virtual void TranslateAllMenus()
	{
		// The true argument includes inactive children, so hidden panels are translated too. Each
		// Text's current content is treated as its translation key.
		Text[] componentsInChildren = gameObject.GetComponentsInChildren<Text>(true);
		foreach (Text textComponent in componentsInChildren)
		{
			string textOnComponent = textComponent.text;
			string foundString = GetMenuTranslatedString(textOnComponent);
			// Keys containing "LEVELDESCR" are looked up in the per-level table instead of the
			// menu table.
			if (textOnComponent.Contains("LEVELDESCR"))
			{
				foundString = GetTranslatedStringByLevel(textOnComponent);
			}
			if (foundString != null)
			{
				textComponent.text = foundString;
			}
			else
			{
				print(textOnComponent + " not found in translation");
			}
		}
	}
	
	public virtual void SetQualityTo(int level)
	{
		QualitySettings.SetQualityLevel(level, true);
		PlayerPrefs.SetInt("Quality", level);
	}
	
	public virtual void SetSkipCutsceneButton(CutsceneManager cutsceneManager)
	{
		currentCutscene = cutsceneManager;
		skipButton.gameObject.SetActive(true);
	}
	
	public virtual void SkipCutscene()
	{
		skipButton.gameObject.SetActive(false);
		currentCutscene.StopCutscene();
	}
	
	public virtual void ScreenFadeIn(float time)
	{
		// Fades in from the current black alpha, so a fade that starts partway through continues
		// smoothly; ScreenFadeOut always starts from fully black.
		fadeTime = time;
		fadeTimer.Reset();
		from = blackScreenGui.color.a;
		to = 1;
		updateFading = true;
	}
	
	public virtual void ScreenFadeOut(float time)
	{
		fadeTime = time;
		fadeTimer.Reset();
		from = 1;
		to = 0;
		updateFading = true;
	}
	
	public virtual void FadingScreen()
	{
		// Alpha is lerped by elapsed fraction; with from 1, to 0 and a fade time of 2 s, the alpha
		// at 0.5 s is 0.75.
		if (fadeTimer.Seconds() < fadeTime)
		{
			float newA = Mathf.Lerp(from, to, fadeTimer.Seconds() / fadeTime);
			Color blackScreenAlpha = blackScreenGui.color;
			blackScreenAlpha.a = newA;
			blackScreenGui.color = blackScreenAlpha;
		}
		else
		{
			updateFading = false;
		}
	}
	
	public virtual void BlinkFindCoverText()
	{
		Color alpha = healthTextGui.color;
		alpha.a = 1;
		healthTextGui.color = alpha;
		blinkTextTimer.Reset();
		updateTextBlink = true;
	}
	
	public virtual void BlinkingText()
	{
		// Flips the health text between fully opaque and fully transparent every 0.2 s; the exact
		// comparison with 1 works because only 0 and 1 are ever written here.
		if (blinkTextTimer.Seconds() > 0.2f)
		{
			blinkTextTimer.Reset();
			if (healthTextGui.color.a == 1)
			{
				Color alpha = healthTextGui.color;
				alpha.a = 0;
				healthTextGui.color = alpha;
			}
			else
			{
				Color alphaB = healthTextGui.color;
				alphaB.a = 1;
				healthTextGui.color = alphaB;
			}
		}
	}
	
	public virtual void StopBlinkingText()
	{
		updateTextBlink = false;
		Color alpha = healthTextGui.color;
		alpha.a = 1;
		healthTextGui.color = alpha;
	}
	
	public virtual void SetBossHealthBar(Sprite face, string bName)
	{
		// Searches from the scene root ("/_global/...") rather than from this object. The health
		// image is cached so that UpdateBossHealth can set its fill.
		bossPanel = transform.Find("/_global/Menu Canvas/BossHealth/Panel");
		bossPanel.gameObject.SetActive(true);
		Image bossFace = bossPanel.Find("BossFace").GetComponent<Image>();
		bossFace.sprite = face;
		Text bossName = bossPanel.Find("BossName").GetComponent<Text>();
		bossName.text = bName;
		bossHealth = bossPanel.Find("HealthBar").gameObject.GetComponent<Image>();
	}
	
	public virtual void UpdateBossHealth(object bHealth)
	{
		// The boxed value is unboxed as a float through the Boo runtime and used as a 0 to 1 fill
		// fraction.
		bossHealth.fillAmount = Boo.Lang.Runtime.RuntimeServices.UnboxSingle(bHealth);
	}
	
	public virtual void HideBossHealthBar()
	{
		// Only hides the panel if SetBossHealthBar ran before; otherwise bossPanel is still null
		// and nothing happens.
		if (bossPanel)
		{
			bossPanel.gameObject.SetActive(false);
		}
	}
	
	public virtual void SetNewFPS(int val)
	{
		Application.targetFrameRate = val;
		PlayerPrefs.SetInt("LimFPS", val);
	}
	
	public virtual void SetHealthPack(bool val)
	{
		if (val)
		{
			healthBackGui.texture = healthPackTexture;
		}
		else
		{
			healthBackGui.texture = healthSimpleTexture;
		}
	}
	
	public virtual void UpdateHealthText(float val)
	{
		// Rounds to a whole number for display; a health of 72.4 shows "hp: 72".
		int roundHealth = Mathf.RoundToInt(val);
		healthTextGui.text = "hp: " + roundHealth;
	}
	
	public virtual void SetUpArenaLog()
	{
		messageHolder = gameObject.transform.Find("/_global/Menu Canvas/Messages");
		// One Animation per child of the Messages holder, kept in child order; ArenaMessage cycles
		// through them.
		mesAnimations = new Animation[messageHolder.childCount];
		for (int i = 0; i < messageHolder.childCount; i++)
		{
			mesAnimations[i] = messageHolder.GetChild(i).GetComponent<Animation>();
		}
	}
	
	public static void ArenaMessage(string message)
	{
		// Round-robin slot choice: with three slots, successive messages use 0, 1, 2, 0 and so on.
		// All slots are hidden first so only the newest message shows, and its "TextFade" clip is
		// rewound to the start before playing.
		if (lastMessage == mesAnimations.Length)
		{
			lastMessage = 0;
		}
		Text mesText = mesAnimations[lastMessage].gameObject.GetComponent<Text>();
		mesText.text = message;
		for (int i = 0; i < mesAnimations.Length; i++)
		{
			mesAnimations[i].gameObject.SetActive(false);
		}
		mesAnimations[lastMessage].gameObject.SetActive(true);
		mesAnimations[lastMessage]["TextFade"].normalizedTime = 0;
		mesAnimations[lastMessage].Play();
		lastMessage++;
	}
	
	public virtual void SetUpArenaStats()
	{
		arenaStats = gameObject.transform.Find("/_global/Menu Canvas/ArenaStats");
		arenaStats.gameObject.SetActive(true);
		cacheText = arenaStats.Find("Cache").GetComponent<Text>();
		enemyLeftText = arenaStats.Find("Enemies").GetComponent<Text>();
		waveText = arenaStats.Find("Wave").GetComponent<Text>();
		expBar = arenaStats.Find("ExpBar").GetComponent<Image>();
		waveMessage = gameObject.transform.Find("/_global/Menu Canvas/MessagePanel/WaveMessage").GetComponent<Text>();
		waveMesAni = waveMessage.transform.parent.GetComponent<Animation>();
	}
	
	public virtual void LoadArenaStats()
	{
		cacheText.text = ("$" + Exp.cache);
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
		// Initial arena display: the wave counter starts at "1/10" and the enemy count at 0; only
		// the cache and experience bar come from saved Exp values.
		waveText.text = "wave" + "\n" + "1/10";
		enemyLeftText.text = "0";
	}
	
	public static void UpdateArenaStats()
	{
		cacheText.text = "$" + Exp.cache;
		expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
	}
	
	public static void MakeWaveMessage(string mes, int type)
	{
		waveMesAni.gameObject.SetActive(true);
		waveMessage.text = mes;
		// Type 0 plays the next-wave animation and type 1 the level-up animation, both rewound to
		// their start; any other type only sets the text and activates the panel.
		if (type == 0)
		{
			waveMesAni ["ArenaMessageNextwave"].normalizedTime = 0;
			waveMesAni.CrossFade("ArenaMessageNextwave", 0);
		} else if (type == 1)
		{
			waveMesAni ["ArenaMessageLevelup"].normalizedTime = 0;
			waveMesAni.CrossFade("ArenaMessageLevelup", 0);
		}
	}
	
	public virtual void TurnVR()
	{
		// Flips the stored preference based on the current static vr flag, then reloads the scene
		// so Awake and ConfigureVR apply the new setting.
		if (!vr)
		{
			PlayerPrefs.SetInt("vr", 1);
		}
		else
		{
			PlayerPrefs.SetInt("vr", 0);
		}
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public virtual void TurnTriggerMode(bool val)
	{
		// Turning trigger mode on moves to the far camera unless first-person mode is active;
		// turning it off always switches to the close camera. Either way the choice is stored for
		// Start to restore next time.
		if (val)
		{
			PlayerPrefs.SetInt("triggermode", 1);
			if (!NetLevelControl.playerStateMachine.motion.fpsMode)
			{
				NetLevelControl.playerStateMachine.FarCameraMode();
			}
			NetLevelControl.playerStateMachine.TriggerMode(val);
		}
		else
		{
			PlayerPrefs.SetInt("triggermode", 0);
			NetLevelControl.playerStateMachine.CloseCameraMode();
			NetLevelControl.playerStateMachine.TriggerMode(val);
		}
	}
	
	public virtual void TurnFPSMode(bool val)
	{
		// Stores the choice so that Start re-enters FPS mode after a reload.
		if (val)
		{
			PlayerPrefs.SetInt("fpsmode", 1);
			NetLevelControl.playerStateMachine.FPSMode();
		}
		else
		{
			PlayerPrefs.SetInt("fpsmode", 0);
			NetLevelControl.playerStateMachine.TPSMode();
		}
	}
	
	public virtual void Main()
	{
	}
}
