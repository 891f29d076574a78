/*
 * Builds the level's HUD, on-screen controls and menus under the "_global" object, and binds each
 * menu control straight to a method of its NetGameGui or NetLevelControl. BuildGui runs the parts
 * in a fixed order. The "Gui/Onscreen" textures come first, because BuildJoystick finds
 * "Onscreen/MenuIcon" for its menu key. The joystick comes next, because BuildMenu finds the
 * UniversalJoystick under the GUI object to bind the sensitivity sliders. The HUD is laid out in
 * pixel insets for a 1280x800 screen, and the helpers at the end make the GUITexture, GUIText,
 * button, slider and toggle objects.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Prefabs;

/// The level's "_global" GUI: the legacy HUD under "Gui", the on-screen joystick, the black screen
/// and the "Menu Canvas" panels, with the menu events wired as the scene wires them.
public static partial class LevelScene
{
	/// <summary>
	/// Expects global to already carry NetGameGui, NetLevelControl and the GUI textures, which
	/// BuildGlobal sets before it calls this.
	/// </summary>
	static void BuildGui(GameObject global)
	{
		NetGameGui gui = global.GetComponent<NetGameGui>();
		NetLevelControl level = global.GetComponent<NetLevelControl>();
		Transform g = global.transform;

		Transform hud = Make.Obj("Gui", g).transform;
		Transform onscreen = Make.Obj("Onscreen", hud).transform;
		// The cross is 40 px wide at 620,380, so its centre is 640,400, the middle of the 1280x800
		// layout.
		Tex("Cross", onscreen, new Rect(620, 380, 40, 40), Color.white);
		// The blood and heal overlays cover the whole layout but start with alpha 0, so they are
		// invisible until their color changes.
		Tex("ScreenBlood", onscreen, new Rect(0, 0, 1280, 800), new Color(1, 0, 0, 0));
		Tex("ScreenHeal", onscreen, new Rect(0, 0, 1280, 800), new Color(0, 1, 0, 0));
		Transform ringCanvas = Ui("DamageRingCanvas", onscreen).transform;
		Ui("DamageRing", ringCanvas, typeof(Image)).GetComponent<Image>().color = new Color(1, 0, 0, 0);
		Label("CoverText", ringCanvas, "FINDCOVER").gameObject.SetActive(false);
		Tex("WeaponIcon", onscreen, new Rect(1080, 690, 160, 80), Color.white);
		HudText("WeaponIconText", onscreen, new Vector2(1100, 680), "");
		// Tex first loads "Textures/Gui/MenuIcon"; this icon and the health bar then replace that
		// texture with the one already set on NetGameGui.
		Tex("MenuIcon", onscreen, new Rect(20, 720, 60, 60), Color.white).texture = gui.menuNotesTexture;
		Tex("GrenadeIcon", onscreen, new Rect(1080, 610, 60, 60), Color.white);
		HudText("GrenadeIconText", onscreen, new Vector2(1150, 640), "");
		Tex("HealthBar", onscreen, new Rect(20, 20, 200, 40), Color.white).texture = gui.healthSimpleTexture;
		HudText("HealthText", onscreen, new Vector2(40, 50), "");
		// The message bar starts hidden, and the log bar and log text start fully transparent.
		Tex("MessageBar", onscreen, new Rect(340, 150, 600, 50), new Color(0, 0, 0, 0.5f)).gameObject.SetActive(false);
		HudText("Message", onscreen, new Vector2(360, 185), "");
		Tex("LogBar", onscreen, new Rect(340, 700, 600, 50), new Color(0, 0, 0, 0));
		HudText("LogMessage", onscreen, new Vector2(360, 735), "").color = new Color(1, 1, 1, 0);

		BuildJoystick(hud);

		// The black screen sits directly under "_global", outside "Gui"; it covers the whole
		// layout and starts both transparent and inactive.
		GameObject black = Tex("BlackScreen", g, new Rect(0, 0, 1280, 800), new Color(0, 0, 0, 0)).gameObject;
		black.SetActive(false);

		// Must come after BuildJoystick, since BuildMenu reads the joystick built just above.
		BuildMenu(g, gui, level);
	}

	/// "Gui/Joystick": the on-screen stick and buttons (pixel insets as laid out for 1280x800).
	static void BuildJoystick(Transform g)
	{
		GameObject joy = Make.Obj("Joystick", g, typeof(UniversalJoystick));
		Transform j = joy.transform;
		// The stick's touch area takes the left 560x500 pixels and the aim area the right half
		// from x 640; both are invisible with alpha 0.
		Tex("JoystickArea", j, new Rect(0, 0, 560, 500), new Color(1, 1, 1, 0));
		// Frame and knob start disabled; the knob, 80 wide at 120,120, centres at 160,160, the
		// same point as the 200-wide frame at 60,60.
		Tex("JoystickFrame", j, new Rect(60, 60, 200, 200), Color.white).enabled = false;
		Tex("JoystickButton", j, new Rect(120, 120, 80, 80), Color.white).enabled = false;
		Tex("AimArea", j, new Rect(640, 0, 640, 800), new Color(1, 1, 1, 0));
		Tex("AimButton", j, new Rect(1100, 140, 130, 130), Color.white);
		Tex("ActionArea", j, new Rect(930, 20, 160, 160), new Color(1, 1, 1, 0));
		// The 120-wide action button at 950,40 centres at 1010,100, inside its invisible 160-wide
		// area at 930,20.
		Tex("ActionButton", j, new Rect(950, 40, 120, 120), Color.white);
		Tex("GrenadeButton", j, new Rect(1120, 300, 100, 100), Color.white);

		UniversalJoystick u = joy.GetComponent<UniversalJoystick>();
		u.controlKeys = new ControlKeys();
		// Each mapping pairs a keyboard key name, a gamepad button and an on-screen texture; heal
		// and reset view get new buttons at the bottom left.
		u.controlKeys.healKey = Mapping("h", KeyCode.Joystick1Button5, Tex("HealButton", j, new Rect(20, 620, 90, 90), Color.white));
		// The menu key reuses the HUD's MenuIcon as its button, so g must be "Gui" with "Onscreen"
		// already built under it.
		u.controlKeys.menuKey = Mapping("escape", KeyCode.Joystick1Button10, g.Find("Onscreen/MenuIcon").GetComponent<GUITexture>());
		u.controlKeys.resetView = Mapping("t", KeyCode.Joystick1Button8, Tex("ResetViewButton", j, new Rect(130, 620, 90, 90), Color.white));
	}

	/// <summary>
	/// Only fills the three fields of one control; how they are read is up to UniversalJoystick.
	/// </summary>
	static ControlMapping Mapping(string key, KeyCode pad, GUITexture button)
	{
		ControlMapping m = new ControlMapping();
		m.keyboardKey = key;
		m.joystickKey = pad;
		m.buttonRect = button;
		return m;
	}

	/// "Menu Canvas": diary, skip button, pause menu, death and win panels, boss bar and the arena
	/// stats and messages.
	static void BuildMenu(Transform g, NetGameGui gui, NetLevelControl level)
	{
		Transform canvas = Ui("Menu Canvas", g).transform;

		// The diary holds an empty Scroll View/Viewport/Content chain and starts hidden.
		GameObject diary = Ui("DiaryPanel", canvas, typeof(Image));
		Ui("Content", Ui("Viewport", Ui("Scroll View", diary.transform).transform).transform);
		diary.SetActive(false);

		// The skip button calls gui.SkipCutscene and starts hidden.
		MenuButton("SkipButton", canvas, "SKIP", gui.SkipCutscene).SetActive(false);

		GameObject main = Ui("MainPanel", canvas);
		Transform m = main.transform;
		Label("Title", m, "PAUSE");
		Label("LevelDescription", m, "LEVELDESCR");
		MenuButton("ResumeButton", m, "RESUME", gui.CloseMenu);
		MenuButton("SMSButton", m, "MESSAGES", gui.ShowSMSPanel);
		MenuButton("SettingsButton", m, "SETTINGS", gui.ShowSettingsPanel);
		MenuButton("DebugButton", m, "DEBUG", gui.ShowDebugPanel);
		MenuButton("RestartButton", m, "RESTART", gui.RestartLevel);
		// Calls that need an argument are wrapped in lambdas, since onClick takes a parameterless
		// action; the next level button always passes 0.
		MenuButton("NextLevelButton", m, "NEXTLEVEL", () => gui.LoadNextLevel(0));
		MenuButton("QuitButton", m, "QUITTOMENU", gui.Quit);

		Transform descr = Ui("MenuDescription", m).transform;
		Transform settings = Ui("ScrollContent", Ui("Settings", descr).transform).transform;
		Label("LookLabel", settings, "LOOKSENS");
		// GetComponentInChildren searches the GUI object and its children, which reaches
		// "Gui/Joystick"; it finds nothing unless BuildJoystick has already run.
		UniversalJoystick joy = gui.GetComponentInChildren<UniversalJoystick>();
		// Look sensitivity ranges from 0.1 to 10, aim sensitivity from 0.1 to 5.
		MenuSlider("LookSlider", settings, 10, joy.SetLookSensivity);
		Label("AimLabel", settings, "AIMSENS");
		MenuSlider("AimSlider", settings, 5, joy.SetAimSensivity);
		Label("QualityLabel", settings, "QUALITY");
		// The quality buttons pass levels 0, 1 and 2, and the FPS buttons 30 and 60.
		MenuButton("QualityLow", settings, "0", () => gui.SetQualityTo(0));
		MenuButton("QualityMedium", settings, "1", () => gui.SetQualityTo(1));
		MenuButton("QualityHigh", settings, "2", () => gui.SetQualityTo(2));
		Label("FPSLabel", settings, "FPSLIMIT");
		MenuButton("FPS30", settings, "30", () => gui.SetNewFPS(30));
		MenuButton("FPS60", settings, "60", () => gui.SetNewFPS(60));
		MenuButton("VRButton", settings, "VRMODE", gui.TurnVR);
		// Trigger mode starts on and FPS mode off; MenuToggle sets the state before adding the
		// listener, so these defaults call neither method.
		MenuToggle("TriggerToggle", settings, "TRIGGERMODE", true, gui.TurnTriggerMode);
		MenuToggle("FPSToggle", settings, "FPSMODE", false, gui.TurnFPSMode);

		// The notes and SMS pages each hold an ObjectivesPanel with an empty ScrollContent; the
		// SMS page adds a clear button.
		Transform notes = Ui("Notes", descr).transform;
		Ui("ScrollContent", Ui("ObjectivesPanel", notes).transform);
		Transform sms = Ui("SMS", descr).transform;
		Ui("ScrollContent", Ui("ObjectivesPanel", sms).transform);
		MenuButton("ClearButton", sms, "CLEAR", gui.RemoveAllMessages);

		Transform debug = Ui("ScrollContent", Ui("Debug", descr).transform).transform;
		// The debug page binds straight to NetLevelControl: the autoload switch, save, forced
		// load, and starting sector 1 or 2.
		MenuToggle("ALToggle", debug, "AUTOLOAD", true, level.AutoloadSwitch);
		MenuButton("SaveButton", debug, "SAVE", level.SaveLevelData);
		MenuButton("ForceLoadButton", debug, "LOAD", level.ForceLoad);
		MenuButton("Sector1Button", debug, "1", () => level.SetStartingSector(1));
		MenuButton("Sector2Button", debug, "2", () => level.SetStartingSector(2));
		// The four pages under MenuDescription (Settings, Notes, SMS, Debug) are hidden, then the
		// whole pause panel.
		for (int i = 0; i < descr.childCount; i++)
			descr.GetChild(i).gameObject.SetActive(false);
		main.SetActive(false);

		// The death and arena win panels reuse the pause menu's restart and quit calls.
		GameObject death = Ui("DeathPanel", canvas, typeof(Image));
		Label("Title", death.transform, "YOUAREDEAD");
		MenuButton("RestartButton", death.transform, "RESTART", gui.RestartLevel);
		MenuButton("QuitButton", death.transform, "QUITTOMENU", gui.Quit);
		death.SetActive(false);

		GameObject end = Ui("ArenaEndPanel", canvas, typeof(Image));
		Label("Title", end.transform, "ARENAWIN");
		MenuButton("RestartButton", end.transform, "RESTART", gui.RestartLevel);
		MenuButton("QuitButton", end.transform, "QUITTOMENU", gui.Quit);
		end.SetActive(false);

		// Only the inner "Panel" is hidden; "BossHealth" itself stays active.
		GameObject boss = Ui("Panel", Ui("BossHealth", canvas).transform);
		Ui("BossFace", boss.transform, typeof(Image));
		Label("BossName", boss.transform, "");
		Ui("HealthBar", boss.transform, typeof(Image));
		boss.SetActive(false);

		Transform messages = Ui("Messages", canvas).transform;
		// Three message labels, each with its own 2 s TextFade clip set as default and also added
		// under that name so it can be played by name; each starts hidden.
		for (int i = 1; i <= 3; i++)
		{
			GameObject mes = Label("Message" + i, messages, "").gameObject;
			Animation ani = mes.AddComponent<Animation>();
			ani.clip = Clip("TextFade", 2f);
			ani.AddClip(ani.clip, "TextFade");
			mes.SetActive(false);
		}

		// The Cache, Enemies and Wave labels start empty, and the whole stats group starts hidden.
		GameObject stats = Ui("ArenaStats", canvas);
		Label("Cache", stats.transform, "");
		Label("Enemies", stats.transform, "");
		Label("Wave", stats.transform, "");
		Ui("ExpBar", stats.transform, typeof(Image));
		stats.SetActive(false);

		// The message panel holds two 3 s clips, each under its own name, and starts hidden.
		GameObject panel = Ui("MessagePanel", canvas, typeof(Animation));
		Animation panelAni = panel.GetComponent<Animation>();
		panelAni.AddClip(Clip("ArenaMessageNextwave", 3f), "ArenaMessageNextwave");
		panelAni.AddClip(Clip("ArenaMessageLevelup", 3f), "ArenaMessageLevelup");
		Label("WaveMessage", panel.transform, "");
		panel.SetActive(false);
	}

	/// <summary>
	/// Returns the button object so callers can hide it; the label goes on a child named "Text".
	/// </summary>
	static GameObject MenuButton(string name, Transform parent, string label, UnityAction call)
	{
		GameObject b = Ui(name, parent, typeof(Image), typeof(Button));
		b.GetComponent<Button>().onClick.AddListener(call);
		Label("Text", b.transform, label);
		return b;
	}

	/// <summary>
	/// The listener is added after the range is set, so setting the range cannot reach call.
	/// </summary>
	static void MenuSlider(string name, Transform parent, float max, UnityAction<float> call)
	{
		Slider slider = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
		slider.minValue = 0.1f;
		slider.maxValue = max;
		slider.onValueChanged.AddListener(call);
	}

	/// <summary>
	/// isOn is set before the listener is added, so the starting state does not invoke call.
	/// </summary>
	static void MenuToggle(string name, Transform parent, string label, bool on, UnityAction<bool> call)
	{
		GameObject t = Ui(name, parent, typeof(Toggle));
		t.GetComponent<Toggle>().isOn = on;
		t.GetComponent<Toggle>().onValueChanged.AddListener(call);
		Label("Label", t.transform, label);
	}

	/// <summary>
	/// The texture is loaded by the object's own name from "Textures/Gui"; Resources.Load gives
	/// null for a missing asset, which leaves the texture empty.
	/// </summary>
	static GUITexture Tex(string name, Transform parent, Rect inset, Color color)
	{
		GUITexture tex = Make.Obj(name, parent, typeof(GUITexture)).GetComponent<GUITexture>();
		tex.texture = Resources.Load<Texture2D>("Textures/Gui/" + name);
		tex.pixelInset = inset;
		tex.color = color;
		return tex;
	}

	/// <summary>
	/// Every HUD text uses font size 20 and is placed only by its pixel offset.
	/// </summary>
	static GUIText HudText(string name, Transform parent, Vector2 offset, string text)
	{
		GUIText t = Make.Obj(name, parent, typeof(GUIText)).GetComponent<GUIText>();
		t.pixelOffset = offset;
		t.fontSize = 20;
		t.text = text;
		return t;
	}
}
