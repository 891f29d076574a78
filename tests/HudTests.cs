/*
 * Drives the menus and the on-screen gui through typed input: language tables, starting from a
 * sector, save and load, pause settings, menu buttons, notes and the diary, the log bar, the boss
 * bar, fades and the damage ring. Screen output is read as "path: text" lines, with "(hidden)" for
 * elements that are not shown, so most checks are substring matches on what Play returned. The
 * constants build those paths; DebugPanel is already a complete input line, so it can be passed to
 * Play as a step of its own. Some checks read prefs, Time or QualitySettings directly to confirm
 * that a control stored its value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
	const string M = "_global/Menu Canvas/MainPanel";
	/// <summary>
	/// A complete "button" input line, used as a single Play step to open the debug panel from the
	/// pause menu.
	/// </summary>
	const string DebugPanel = "button " + M + "/DebugButton";
	const string Store = "_global/Menu Canvas/ArenaTerminal(Clone)";
	/// <summary>
	/// Container of the note items; its childCount is how the tests see that every note was
	/// removed.
	/// </summary>
	const string Sms = M + "/MenuDescription/SMS/ObjectivesPanel/ScrollContent";

	static string PlayerLine(string where)
	{
		// First line of "where" output that starts with "Player at", or null when there is none.
		return Array.Find(where.Split('\n'), l => l.StartsWith("Player at"));
	}

	[Fact]
	public void LevelStartsInTheChosenLanguageWithEnglishFallbackAndTheLevelTable()
	{
		// Set before pressing Play, so even the loading text comes out in German.
		PlayerPrefs.SetString("Language", "German");
		Assert.Contains("NetScreenCanvas/Black/Text: Laden...", Play("button Menu Canvas/PlayButton"));
		string screen = Play("wait 3", "key escape");
		Assert.Contains(M + "/Title: Pause", screen);
		Assert.Contains(M + "/ResumeButton/Text: Weiter", screen);
		Assert.Contains(M + "/LevelDescription: Arena. Ueberlebe drei Wellen in drei Sektoren.", screen);
		Assert.Contains(M + "/SettingsButton/Text: Einstellungen", screen);
		screen = Play("key escape", "key o");
		Assert.Contains(Store + "/WeaponTab/Text: Waffen", screen);
		Assert.Contains(Store + "/WeaponStore/Weapon4/Name: Doppelflinte", screen);
		Assert.Equal("Die Welle beginnt!", GetTranslate.ByCode("WAVESTARTS"));
		// A code missing from the table is returned unchanged.
		Assert.Equal("NOSUCHCODE", GetTranslate.ByCode("NOSUCHCODE"));
		// German holds every code of English; a language without a table falls back to English.
		TextManager german = new TextManager("German");
		// Every code of the English table must have non-null German text.
		Assert.All(new TextManager("English").table.Keys, code => Assert.NotNull(german.GetText(code)));
		PlayerPrefs.SetString("Language", "French");
		// SetUP reads the Language pref again; French has no table, so the lookup falls back to
		// the English line.
		GetTranslate.SetUP();
		Assert.Equal("The wave starts!", GetTranslate.ByCode("WAVESTARTS"));
		NoErrors();
	}

	[Fact]
	public void StartingFromASectorRevealsItAndTheSavedSessionComesBackWithAutoload()
	{
		EnterLevel();
		Assert.True(Obj("Sector0").activeSelf);
		// The debug Sector1 button restarts the level in sector 1: the player stands at Spawn1,
		// sector 1 is shown and sector 0 is hidden.
		Play("key escape", DebugPanel, "button " + M + "/MenuDescription/Debug/ScrollContent/Sector1Button");
		string where = Play("wait 4", "where");
		Assert.Contains("Player at " + Obj("PlayerSpawners/Spawn1").transform.position, where);
		Assert.Contains("ArenaHitGuy(Clone) no 1", where);
		Assert.True(Obj("Sector1").activeSelf);
		Assert.False(Obj("Sector0").activeSelf);
		// A grenade and a health pack from the store, and some health lost to the enemies.
		Play("key o", "button " + Store + "/AmmoTab", "button " + Store + "/AmmoStore/Ammo3", "button " + Store + "/AmmoStore/Ammo4", "key p");
		GUIText hp = Comp<GUIText>("_global/Gui/Onscreen/HealthText");
		// Waits up to 10 s (20 × 0.5) for an enemy hit to change the HUD health, then keeps that
		// text to compare after the reload.
		for (int i = 0; i < 20 && hp.text == "hp: 100"; i++)
			Play("wait 0.5");
		string health = hp.text;
		Play("key escape", DebugPanel, "button " + M + "/MenuDescription/Debug/ScrollContent/SaveButton");
		// Only a fixed run inside the saved data is checked, not the whole string.
		Assert.Contains(log, l => l.StartsWith("game saved with data ") && l.Contains(":1:1:0:2:1:8:24:30:"));
		where = Play("where");
		Assert.Contains("NetScreenCanvas/Black/Text: Loading...", Play("button " + M + "/RestartButton"));
		// After the restart, grenade count, health, position, sector, health pack and primary
		// weapon all come back from the save.
		string screen = Play("wait 1.2", "screen");
		Assert.Contains("_global/Gui/Onscreen/GrenadeIconText: 1", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: " + health, screen);
		Assert.Contains(PlayerLine(where), Play("where"));
		Assert.True(Obj("Sector1").activeSelf);
		Assert.Equal(1, NetLevelControl.playerWeapon.gotHealthPack);
		Assert.Equal(1, NetLevelControl.playerWeapon.weapons[2].GetComponent<NetWeapon>().id);
		NoErrors();
	}

	[Fact]
	public void ForceLoadRestoresTheSaveAndAutoloadOffStartsFromTheSceneParamsOnce()
	{
		EnterLevel();
		Play("key w 0.5", "key escape", DebugPanel, "button " + M + "/MenuDescription/Debug/ScrollContent/SaveButton");
		string saved = PlayerLine(Play("where"));
		GameObject enemy = GameObject.Find("ArenaHitGuy(Clone) no 0");
		Play("key escape", "key w 0.5", "key escape", DebugPanel);
		Assert.DoesNotContain(saved, Play("where"));
		Play("button " + M + "/MenuDescription/Debug/ScrollContent/ForceLoadButton");
		Assert.Contains(saved, Play("where"));
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see; the force load replaced the enemy with a new one of the same name.
		Assert.True(enemy == null);
		Assert.NotNull(GameObject.Find("ArenaHitGuy(Clone) no 0"));
		// Autoload off: the next start ignores the save, and the switch is stored.
		Play("toggle " + M + "/MenuDescription/Debug/ScrollContent/ALToggle off");
		Assert.Equal(0, PlayerPrefs.GetInt("Autoload"));
		Play("button " + M + "/RestartButton", "wait 1.2");
		// With autoload off the restart puts the player at the origin and leaves loadAtStart set.
		Assert.Contains("Player at (0.0, 0.0, 0.0)", Play("where"));
		Assert.True(NetLevelControl.loadAtStart);
		NoErrors();
	}

	[Fact]
	public void SavingWithoutAPrimaryWeaponSavesNoWeapons()
	{
		EnterLevel();
		// Clearing the primary slot makes the save log "player have no weapon" and write data with
		// no weapon fields filled.
		NetLevelControl.playerWeapon.weapons[2] = null;
		Play("key escape", DebugPanel, "button " + M + "/MenuDescription/Debug/ScrollContent/SaveButton");
		Assert.Contains("player have no weapon", log);
		Assert.Contains(log, l => l.StartsWith("game saved with data 0:0:0:0:0:0:1:0:0:0:"));
		NoErrors();
	}

	[Fact]
	public void PauseMenuOpensWhenAllowedAndItsSettingsAreKept()
	{
		// Not during the splash, nor while aiming.
		Assert.DoesNotContain(M + "/Title", Play("button Menu Canvas/PlayButton", "key escape"));
		// Escape also does nothing while the aim button is held.
		Assert.DoesNotContain(M + "/Title", Play("wait 3", "down mouse 1", "wait 0.5", "key escape"));
		string screen = Play("up mouse 1", "wait 1", "key escape");
		Assert.Contains(M + "/Title: Pause", screen);
		// The pause menu hides the HUD and slows time to 0.01 rather than stopping it.
		Assert.Contains("_global/Gui/Onscreen/HealthText: (hidden)", screen);
		Assert.Equal(0.01f, Time.timeScale);
		string settings = "/MenuDescription/Settings/ScrollContent/";
		Assert.Contains(M + settings + "LookLabel: Look sensitivity", Play("button " + M + "/SettingsButton"));
		// Each settings control writes its own pref: the slider values, quality level 2 for High,
		// a 60 fps limit also applied to targetFrameRate, triggermode 0 and fpsmode 1.
		Play("slider " + M + settings + "LookSlider 4", "slider " + M + settings + "AimSlider 2",
			"button " + M + settings + "QualityHigh", "button " + M + settings + "FPS60",
			"toggle " + M + settings + "TriggerToggle off", "toggle " + M + settings + "FPSToggle on");
		Assert.Equal(4f, PlayerPrefs.GetFloat("LookSens"));
		Assert.Equal(2f, PlayerPrefs.GetFloat("AimSens"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(60, PlayerPrefs.GetInt("LimFPS"));
		Assert.Equal(0, PlayerPrefs.GetInt("triggermode"));
		Assert.Equal(1, PlayerPrefs.GetInt("fpsmode"));
		// Button 10 of the pad closes it as Escape does.
		Assert.Contains("_global/Gui/Onscreen/HealthText: hp: 100", Play("key joystick 1 button 10"));
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void MenuButtonsTurnOnVrGoToTheNextLevelAndQuit()
	{
		EnterLevel();
		// The VR button stores vr 1, and after 3 s the right-eye camera is active.
		Play("key escape", "button " + M + "/SettingsButton", "button " + M + "/MenuDescription/Settings/ScrollContent/VRButton", "wait 3");
		Assert.Equal(1, PlayerPrefs.GetInt("vr"));
		Assert.True(Obj("CameraHolder/PlayerCamera/PlayerCameraRigth").activeSelf);
		// Right after the button the loaded level is 1, and 1.5 s later it is back to 0.
		Assert.Contains("NetScreenCanvas/Black/Text: Loading...", Play("key escape", "button " + M + "/NextLevelButton"));
		Assert.Equal(1, Application.loadedLevel);
		Play("wait 1.5");
		Assert.Equal(0, Application.loadedLevel);
		Play("button Menu Canvas/PlayButton", "wait 3", "key escape");
		// Quit from the pause menu shows the main menu's Play button while level 0 stays loaded.
		Assert.Contains("Menu Canvas/PlayButton/Text: Play", Play("button " + M + "/QuitButton"));
		Assert.Equal(0, Application.loadedLevel);
		NoErrors();
	}

	[Fact]
	public void MessagesNotesAndTheDiaryReachTheScreen()
	{
		EnterLevel();
		NetGameGui gui = NetLevelControl.gameGui;
		GUITexture icon = Comp<GUITexture>("_global/Gui/Onscreen/MenuIcon");
		NoteHelper.AddNoteSMS("ARENASMS1");
		// A new SMS shows "New message" on the log bar and switches the menu icon to the SMS
		// texture.
		Assert.Contains("_global/Gui/Onscreen/LogMessage: New message", Play("wait 0.5"));
		Assert.Same(gui.menuSmsTexture, icon.texture);
		bool hidden = false;
		// Sampled four times 0.2 s apart; the icon must be off at least once, which shows it
		// blinks.
		for (int i = 0; i < 4; i++)
		{
			Play("wait 0.2");
			hidden |= !icon.enabled;
		}
		Assert.True(hidden);
		// Opening the pause menu lists the SMS with its unread icon, stops the blinking and turns
		// the icon to the notes texture.
		string screen = Play("key escape");
		Assert.Contains(Sms + "/SimpleSMS(Clone)/Text: Welcome to the arena. | Buy weapons at the terminal.", screen);
		Assert.True(Obj(Sms + "/SimpleSMS(Clone)/NoteIcon").activeSelf);
		Assert.True(icon.enabled);
		Assert.Same(gui.menuNotesTexture, icon.texture);
		Play("key escape");
		NoteHelper.RemoveNote("ARENASMS1");
		Sprite pic = Resources.Load<Sprite>("Textures/Gui/Arena/MmsPicture");
		NoteHelper.AddMMS("ARENAMMS1", pic);
		screen = Play("wait 0.2", "key escape");
		Assert.DoesNotContain("SimpleSMS", screen);
		Assert.Contains(Sms + "/SimpleMMS(Clone)/Text: Look at this picture.", screen);
		Assert.Same(pic, Comp<Image>(Sms + "/SimpleMMS(Clone)/Pic").sprite);
		// The clear button hides the MMS text while the icon keeps the notes texture.
		Assert.Contains(Sms + "/SimpleMMS(Clone)/Text: (hidden)", Play("button " + M + "/MenuDescription/SMS/ClearButton"));
		Assert.Same(gui.menuNotesTexture, icon.texture);
		// A code the table lacks gives an empty SMS, with its notice.
		NoteHelper.AddSMS("NOSUCHCODE");
		// An unknown code still adds an SMS, with empty text, and switches the icon to the SMS
		// texture.
		Assert.Equal("", Text(Sms + "/SimpleSMS(Clone)/Text"));
		Assert.Same(gui.menuSmsTexture, icon.texture);
		NoteHelper.RemoveAllNotes();
		// After a 0.1 s wait the list must have no children left.
		Play("wait 0.1");
		Assert.Equal(0, Obj(Sms).transform.childCount);
		// The sector pass door without a pass opens its diary note.
		screen = Play("key escape", "mouse 225 0", "key w 0.75", "key f");
		string note = "_global/Menu Canvas/DiaryPanel/Scroll View/Viewport/Content/StandartNote(Clone)";
		Assert.Contains(note + "/Text: The door is locked. Buy a sector pass at the store terminal to open it.", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: (hidden)", screen);
		screen = Play("button " + note + "/CloseButton");
		Assert.Contains(note + "/Text: (hidden)", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: hp: 100", screen);
		NoErrors();
	}

	[Fact]
	public void LogBarSlidesInHoldsAndOutAndOnlyAnImportantMessageStays()
	{
		EnterLevel();
		NetGameGui gui = NetLevelControl.gameGui;
		GUITexture bar = Comp<GUITexture>("_global/Gui/Onscreen/LogBar");
		gui.LogMessage("first", 2, false);
		Assert.Contains("LogMessage: first", Play("wait 0.5"));
		// Half a second in, the bar has passed the midpoint between its hidden and showing
		// heights.
		Assert.InRange(bar.pixelInset.y, (gui.logHiddenPosY + gui.logShowingPosY) / 2, gui.logShowingPosY);
		gui.LogMessage("second", 2, false);
		Assert.Contains("LogMessage: second", Play("wait 0.5"));
		NoteHelper.AddSMS("ARENASMS1");
		gui.LogMessage("third", 2, false);
		// With an SMS added, the bar shows "New message" instead of "third", and that SMS's unread
		// icon is off.
		Assert.Contains("LogMessage: New message", Play("wait 0.5"));
		Assert.False(Obj(Sms + "/SimpleSMS(Clone)/NoteIcon").activeSelf);
		// After 6.5 s more the updating stops, the bar is back at its hidden height within
		// rounding, and a new message can show again.
		Play("wait 6.5");
		Assert.False(gui.logIsUpdating);
		Assert.Equal(gui.logHiddenPosY, bar.pixelInset.y, 0);
		gui.LogMessage("fourth", 2, false);
		Assert.Contains("LogMessage: fourth", Play("wait 0.5"));
		NoErrors();
	}

	[Fact]
	public void BossBarFadesCoverTextAndDamageRing()
	{
		EnterLevel();
		NetGameGui gui = NetLevelControl.gameGui;
		// A hit from the right turns the ring to the right, then it fades.
		Transform cam = GameObject.Find("PlayerCamera").transform;
		// A hit point 5 m to the camera's right turns the ring to 270 degrees, and after 2.1 s its
		// alpha is 0.
		gui.ShowDamageRing(cam.position + cam.right * 5);
		Play("wait 0.1");
		Assert.Equal(270f, gui.damageRing.rectTransform.eulerAngles.z, 0);
		Play("wait 2.1");
		Assert.Equal(0f, gui.damageRing.color.a);

		// A null target with just a name still shows the bar and the name.
		gui.SetBossHealthBar(null, "Big Guy");
		Assert.Contains("_global/Menu Canvas/BossHealth/Panel/BossName: Big Guy", Play("wait 0.1"));
		gui.UpdateBossHealth(0.25f);
		Assert.Equal(0.25f, Comp<Image>("_global/Menu Canvas/BossHealth/Panel/HealthBar").fillAmount);
		gui.HideBossHealthBar();
		Assert.Contains("BossName: (hidden)", Play("wait 0.1"));

		GUITexture black = Comp<GUITexture>("_global/BlackScreen");
		// A one-second fade in is partway (alpha 0.3 to 0.7) at 0.5 s and near 1 at 1.2 s; the
		// fade out brings it back near 0.
		gui.ScreenFadeIn(1);
		Play("wait 0.5");
		Assert.InRange(black.color.a, 0.3f, 0.7f);
		Play("wait 0.7");
		Assert.Equal(1f, black.color.a, 1);
		gui.ScreenFadeOut(1);
		Play("wait 1.2");
		Assert.Equal(0f, black.color.a, 1);

		GUIText hp = Comp<GUIText>("_global/Gui/Onscreen/HealthText");
		// Blinking drives the health text's alpha to 0 by 0.3 s, and stopping puts it back to 1.
		gui.BlinkFindCoverText();
		Play("wait 0.3");
		Assert.Equal(0f, hp.color.a);
		gui.StopBlinkingText();
		Play("wait 0.3");
		Assert.Equal(1f, hp.color.a);

		NoErrors();
	}
}
