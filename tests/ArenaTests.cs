using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The arena: the store, waves, doors and lift, difficulty and experience.
public class ArenaTests : GameTest
{
	const string Store = "_global/Menu Canvas/ArenaTerminal(Clone)";

	/// Walks up to the store terminal and uses it.
	string OpenTerminal()
	{
		EnterLevel();
		return Play("key w 0.45", "key f", "wait 0.02");
	}

	/// Aims and fires until the text shows, for at most 40 seconds.
	string FightUntil(string text)
	{
		string screen = Play("down mouse 1");
		for (int i = 0; i < 130 && !screen.Contains(text); i++)
			screen += Play("click", "wait 0.3");
		return screen + Play("up mouse 1");
	}

	[Fact]
	public void StoreSellsWeaponsIntoSlotsAndAmmoUnderItsCapsThenCloses()
	{
		string screen = OpenTerminal();
		Assert.Contains(Store + "/MoneyNCache/D: $200", screen);
		Assert.Contains(Store + "/WeaponStore/Slot1/Text: Pistol", screen);
		Assert.Equal(0.01f, Time.timeScale);

		screen = Play("button " + Store + "/WeaponStore/Slot2", "button " + Store + "/WeaponStore/Weapon2");
		Assert.Contains(Store + "/MoneyNCache/D: $80", screen);
		Assert.Contains(Store + "/WeaponStore/Slot2/Text: SMG", screen);
		NetWeaponController weapon = Comp<NetWeaponController>("Player");
		Assert.IsType<NetPWSmg>(weapon.weapons[3].GetComponent<NetWeapon>());

		// A weapon held in a slot is refused; an owned one comes back without charge.
		Play("button " + Store + "/WeaponStore/Weapon1");
		Assert.Contains("already have this weapon", log);
		Play("button " + Store + "/WeaponStore/Weapon0");
		Assert.Equal("PX4 Storm", Text(Store + "/WeaponStore/Slot2/Text"));
		Play("button " + Store + "/WeaponStore/Weapon2");
		Assert.Equal("SMG", Text(Store + "/WeaponStore/Slot2/Text"));
		Assert.Equal("$80", Text(Store + "/MoneyNCache/D"));

		screen = Play("button " + Store + "/AmmoTab", "button " + Store + "/AmmoStore/Ammo0");
		Assert.Contains(Store + "/AmmoStore/CurrentStats/PB/Count/BulletText: 36/60", screen);
		Assert.Contains(Store + "/MoneyNCache/D: $60", screen);
		// The health pack's cap is one.
		Play("button " + Store + "/AmmoStore/Ammo4", "button " + Store + "/AmmoStore/Ammo4");
		Assert.Equal("1/1", Text(Store + "/AmmoStore/CurrentStats/HP/Count/BulletText"));
		Assert.Equal("$10", Text(Store + "/MoneyNCache/D"));

		screen = Play("key p");
		Assert.False(Obj(Store).activeSelf);
		Assert.Contains("_global/Menu Canvas/ArenaStats/Cache: $10", screen);
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Fact]
	public void StoreOffersLockByLevelAndByMoneyUntilAKillPaysForThem()
	{
		OpenTerminal();
		Assert.Contains("Weapon3: button not active or not interactable", Play("button " + Store + "/WeaponStore/Weapon3"));
		Play("button " + Store + "/WeaponStore/Slot2", "button " + Store + "/WeaponStore/Weapon2");
		Play("button " + Store + "/AmmoTab", "button " + Store + "/AmmoStore/Ammo4");
		Assert.Contains("Ammo3: button not active or not interactable", Play("button " + Store + "/AmmoStore/Ammo3"));
		Assert.Equal("$30", Text(Store + "/MoneyNCache/D"));
		// A kill pays $10: the grenade's $40 is there.
		Play("key p");
		FightUntil("Cache: $40");
		Play("key f", "wait 0.02", "button " + Store + "/AmmoTab");
		Assert.Contains(Store + "/AmmoStore/CurrentStats/GREN/Count/BulletText: 1/2", Play("button " + Store + "/AmmoStore/Ammo3"));
		Assert.Equal("$0", Text(Store + "/MoneyNCache/D"));
		NoErrors();
	}

	[Fact]
	public void StoreSellsASectorPassAndASupportUnitWhileTheLevelLocksTheRest()
	{
		OpenTerminal();
		string screen = Play("button " + Store + "/SupportTab", "button " + Store + "/SupportStore/SectorPass3");
		Assert.Contains("SectorPass3: button not active or not interactable", screen);

		screen = Play("button " + Store + "/SupportStore/SectorPass2");
		Assert.Contains(Store + "/SupportStore/SectorPass2/Name: Pass to sector 2 is opened", screen);
		Assert.Contains(Store + "/MoneyNCache/D: $100", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("sectorArena12"));
		Assert.Contains("not interactable", Play("button " + Store + "/SupportStore/SectorPass2"));

		// The support unit stands beside the terminal and fights on the player's side.
		screen = Play("button " + Store + "/SupportStore/Support0");
		Assert.Contains(Store + "/MoneyNCache/D: $0", screen);
		ArenaBot bot = Comp<ArenaBot>("ArenaSupportBot(Clone)");
		Assert.True(bot.arenaMode);
		Assert.Equal("Player", bot.tag);
		Assert.Equal(new Vector3(-1, 0, 2.2f), bot.transform.position);
		// With no money left the pass to sector 2 stays locked after a refresh.
		Assert.False(Comp<UnityEngine.UI.Button>(Store + "/SupportStore/SectorPass3").interactable);
		NoErrors();
	}

	[Fact]
	public void WaveClosesDoorsPaysForKillsThenOpensTheNextSector()
	{
		PlayerPrefs.SetInt("Difficulty", 0);
		Play("button Menu Canvas/Supports/SupportButton0");
		EnterLevel();
		Assert.True(Comp<ArenaBot>("ArenaSupportBot(Clone)").arenaMode);

		string screen = Play("key w 1.8");
		Assert.Contains("_global/Menu Canvas/MessagePanel/WaveMessage: The wave starts!", screen);
		Assert.Contains("_global/Menu Canvas/ArenaStats/Enemies: 3", screen);
		Assert.True(ArenaStatus.waveInProgress);
		// A wave list ending in an empty line: that entry spawns nothing and the wave still ends.
		AssaultWaveGenerator wave = Comp<AssaultWaveGenerator>("Sector0/WaveTrigger");
		wave.spawnList = wave.spawnList.Concat(new[] { "" }).ToArray();
		// A roaming enemy killed before the wave's own come leaves the wave's count.
		GlobalVar.levelControl.enemiesOnSector.Select(e => e.GetComponent<MainDamageReciever>()).First(e => !e.dead).Kill();
		Assert.Equal("3", Comp<UnityEngine.UI.Text>("_global/Menu Canvas/ArenaStats/Enemies").text);
		Assert.Equal("ArenaAction", Comp<AudioSource>("_global/MusicPlayer").clip.name);
		Play("key w 0.5", "wait 2.5");
		Assert.False(Comp<SectorDoor>("Sector0/EntranceDoor").opened);

		screen = FightUntil("Wave cleared!");
		Assert.Contains(": +8$", screen);
		Assert.Contains("_global/Menu Canvas/ArenaStats/Enemies: 2", screen);
		Assert.Contains("_global/Menu Canvas/MessagePanel/WaveMessage: Wave cleared! Go to sector 1", screen);
		Assert.True(Comp<SectorDoor>("Sector0/EntranceDoor").opened);
		Assert.False(Comp<SectorDoor>("Sector0/ExitDoor").opened);
		Assert.True(Comp<CellDoor>("Sector0/CellDoor1").opened);
		Assert.Equal(2, ArenaStatus.arenaCurrentWave);
		Assert.True(PlayerPrefs.GetFloat("ExpExpW4") > 0);

		// Through the cell door into sector 1, whose wave names sector 2 next.
		screen = Play("key s 0.6", "key w 1.5");
		Assert.True(Obj("Sector1").activeSelf);
		Assert.False(Obj("Sector0").activeSelf);
		Assert.Contains("_global/Menu Canvas/ArenaStats/Enemies: 4", screen);
		Assert.Equal(1, GlobalVar.levelControl.currentSector);
		NoErrors();
	}

	[Fact]
	public void FinalWaveShowsTheWinScreen()
	{
		PlayerPrefs.SetInt("Difficulty", 0);
		Play("button Menu Canvas/Supports/SupportButton0");
		EnterLevel();
		// Left along x to -14, then ahead to the final wave's trigger.
		string screen = Play("mouse -45 0", "key w 2.8", "mouse 45 0", "key w 2.6");
		Assert.Contains("The wave starts!", screen);
		FightUntil("ArenaStats/Enemies: 0");
		Assert.False(Obj("_global/Menu Canvas/ArenaEndPanel").activeSelf);
		// The wave ends at the next check, every five seconds; the panel follows the blackout.
		Play("wait 8");
		Assert.True(Obj("_global/Menu Canvas/ArenaEndPanel").activeSelf);
		NoErrors();
	}

	[Fact]
	public void LevelUpPastTheThresholdRaisesTheCapsAndIsKeptAcrossRestarts()
	{
		string prefs = Path.GetTempFileName();
		try
		{
			File.WriteAllText(prefs, "Difficulty\t0\nExpExpW4\t99.5\n");
			Engine.PrefsFile = prefs;
			Launch();
			Play("button Menu Canvas/Supports/SupportButton0");
			EnterLevel();
			string screen = Play("key w 1.8", "wait 2.5") + FightUntil("Level up!");
			Assert.Contains("_global/Menu Canvas/MessagePanel/WaveMessage: Level up!", screen);
			Assert.Equal(80, Comp<NetWeaponController>("Player").maximumBullets.pistolBullets);
			Assert.Contains("ExpLvlW4\t1", File.ReadAllText(prefs));

			// A new start of the game reads the saved level.
			Launch();
			Assert.Equal(1, Exp.currentLvl);
			Assert.Contains(Store + "/MoneyNCache/Lvl: LVL:1", OpenTerminal());
		}
		finally
		{
			Engine.PrefsFile = null;
			File.Delete(prefs);
		}
	}

	[Fact]
	public void DifficultyScalesPlayerDamageRegenerationAndWaveMultipliers()
	{
		PlayerPrefs.SetInt("Difficulty", 2);
		// On a machine whose numbers take a decimal comma the files' points still read as points.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			EnterLevel();
			NetPlayerDamageReciever player = Comp<NetPlayerDamageReciever>("Player");
			Assert.Equal(1.5f, player.damageMultiplyer);
			Assert.Equal(15f, player.restoreHealthUpon);
			Assert.Equal(new Vector2(1.5f, 1.3f), ArenaStatus.GetMultiplyers());
			// Wave 1's multipliers scale its enemies' health.
			string where = Play("key w 1.8", "wait 3", "where");
			Assert.Contains("ArenaHitGuy(Clone) at", where);
			Assert.Contains("health 150", where);
			Exp.currentLvl = 1;
			Exp.UpdateExpData();
			Assert.Equal(1.1f, Exp.cacheM);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		NoErrors();
	}

	[Fact]
	public void SectorPassDoorShowsTheNoteWithoutAPassAndOpensWithOneAfterARestartMidWave()
	{
		EnterLevel();
		Play("key w 1.8", "key escape", "button _global/Menu Canvas/MainPanel/RestartButton", "wait 3");
		Assert.Equal("0", Text("_global/Menu Canvas/ArenaStats/Enemies"));
		Play("mouse 45 0", "key w 0.75", "key f", "wait 0.5");
		Assert.True(Obj("_global/Menu Canvas/DiaryPanel").activeSelf);
		Assert.False(Comp<CellDoor>("SectorPassDoor/CellDoor").opened);
		// The door takes no second use until its one-second clip has played.
		Assert.False(Comp<BoxCollider>("SectorPassDoor").enabled);
		Assert.False(Comp<NetPlayerStateMachine>("Player").charMot.canControl);
		Play("wait 0.6");
		Assert.True(Comp<BoxCollider>("SectorPassDoor").enabled);

		PlayerPrefs.SetInt("sectorArena12", 1);
		Play("button _global/Menu Canvas/DiaryPanel/Scroll View/Viewport/Content/StandartNote(Clone)/CloseButton", "wait 1.5", "key f", "wait 1.5");
		Assert.True(Comp<CellDoor>("SectorPassDoor/CellDoor").opened);
		NoErrors();
	}

	[Fact]
	public void ElevatorRidesToItsEndWaitsAndReturns()
	{
		EnterLevel();
		Play("mouse -45 0", "key w 0.75", "key f", "wait 1");
		Transform platform = Obj("Elevator/Platform").transform;
		Assert.InRange(platform.position.y, 1f, 3f);
		Play("wait 2");
		Assert.InRange(platform.position.y, 3.8f, 4f);
		Play("wait 4");
		Assert.InRange(platform.position.y, 0f, 0.2f);
		Assert.True(Comp<BoxCollider>("Elevator").enabled);
		NoErrors();
	}
}
