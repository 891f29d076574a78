/*
 * Plays the arena level through typed input and checks how enemies spawn, chase, die, pay out and
 * come back under each spawn method, plus the object pools for weapon drops and bullet holes. The
 * base class resets the game's statics and relaunches before every test, so each test enters the
 * level from a fresh start. Bot and ToPlayer index the level controller's enemiesOnSector array,
 * so an index means something only until ManualPlaceEnemies or DestroyAllEnemies rebuilds it.
 * ShootDead and WaitFor poll with bounded loops and then assert, so a condition that never holds
 * fails the test instead of stalling it. Every test ends with NoErrors, which rejects any logged
 * line starting with "Error".
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	/// <summary>
	/// Looked up again on each access, so it always follows the controller of the level loaded at
	/// that moment.
	/// </summary>
	static NetLevelControl Level => Comp<NetLevelControl>("_global");

	/// <summary>
	/// GetComponent gives null when that enemy has no MainDamageReciever; an index past the array's
	/// end throws.
	/// </summary>
	static MainDamageReciever Bot(int i) => Level.enemiesOnSector[i].GetComponent<MainDamageReciever>();

	/// <summary>
	/// Straight-line distance, height included, from enemy i to the player; the chase checks
	/// compare it before and after a wait.
	/// </summary>
	static float ToPlayer(int i) => Vector3.Distance(Level.enemiesOnSector[i].position, NetLevelControl.player.transform.position);

	/// Aims (right mouse held) and fires until the enemy is dead; returns what the screen showed.
	string ShootDead(MainDamageReciever enemy)
	{
		// Right mouse goes down once before the clicks and up after them, so every click is made
		// while aiming.
		string screen = Play("down mouse 1");
		// At most 12 shots 0.3 s apart (3.6 s of play); the loop stops early once the enemy is
		// dead, and the assert below fails the test if 12 were not enough.
		for (int i = 0; i < 12 && !enemy.dead; i++)
			screen += Play("click", "wait 0.3");
		screen += Play("up mouse 1");
		Assert.True(enemy.dead);
		return screen;
	}

	void WaitFor(Func<bool> condition)
	{
		// Polls in 0.1 s steps up to 100 times (10 s of game time); the condition is asked once
		// more afterwards, so a success on the last step still passes.
		for (int i = 0; i < 100 && !condition(); i++)
			Play("wait 0.1");
		Assert.True(condition());
	}

	/// A saved game on easy in sector 2, whose spawners make shield guys.
	void EnterSector2()
	{
		// Prefs set before EnterLevel are already in place when the level starts.
		PlayerPrefs.SetInt("Difficulty", 0);
		PlayerPrefs.SetString("Arena1SavedData", "0:0:17:0:0:0:1:2:0:0:1:0:8:24:30:100:0:0:0");
		EnterLevel();
	}

	[Fact]
	public void EnemiesAreGeneratedAtTheSpawnersAndChaseAndHitThePlayer()
	{
		EnterLevel();
		// The "where" output names each clone with its number and position, so both hit guys must
		// have been created.
		string where = Play("where");
		Assert.Contains("ArenaHitGuy(Clone) no 0 at", where);
		Assert.Contains("ArenaHitGuy(Clone) no 1 at", where);
		Assert.Equal(2, Level.enemiesOnSector.Length);
		Assert.Equal("Arena/ArenaHitGuy", Bot(0).respawnPath);
		Assert.DoesNotContain(log, l => l.Contains("Loading enemy from Resources"));
		float before = ToPlayer(0);
		// The first bot starts 3 to 17 m away; after 3 s it must be within 1.5 m and the player's
		// health below 100, so it both chased and hit.
		Assert.InRange(before, 3, 17);
		Play("wait 3");
		Assert.True(ToPlayer(0) < 1.5f);
		Assert.True(NetLevelControl.playerDamage.health < 100);
		NoErrors();
	}

	[Fact]
	public void AKillPaysAndQueuesTheEnemyButTheArenaNeverRevivesItOnItsOwn()
	{
		EnterLevel();
		MainDamageReciever enemy = Bot(1);
		Assert.Contains(": +10$", ShootDead(enemy));
		// A kill marks the enemy ready to respawn and raises the waiting count to one.
		Assert.True(enemy.readyToRespawn);
		Assert.Equal(1, NetLevelControl.enemiesWaitingForRespawn);
		// No wave runs, so the wave's enemy count stays.
		Assert.Equal("0", Text("_global/Menu Canvas/ArenaStats/Enemies"));
		Assert.False(enemy.transform.Find("Body").GetComponent<Collider>().enabled);
		// Eleven seconds later it is still dead, because the default spawning set up here revives
		// nothing.
		Play("wait 11");
		Assert.True(enemy.dead);
		NoErrors();
	}

	[Fact]
	public void RandomModeRevivesADeadEnemyOnlyOffScreenAtTheFarthestSpawner()
	{
		EnterLevel();
		// Random spawning is switched on before any kill.
		Level.ConfigureSpawnMethod(spawnTypes.random, 2, true);
		// A step right makes the left spawner the farther one.
		Play("key d 0.3");
		MainDamageReciever enemy = Bot(1);
		ShootDead(enemy);
		// Three seconds after the kill it is still dead while the spawners are in view.
		Play("wait 3");
		Assert.True(enemy.dead);
		// Turning 450 mouse units and walking forward takes the spawners off screen; the enemy
		// must then come back at the left spawner (-6,0,18) with full health, and the waiting
		// count drops back to 0.
		Play("mouse 450 0", "key w 1.5", "wait 1");
		Assert.False(enemy.dead);
		Assert.Equal(100, enemy.health);
		Assert.True(Vector3.Distance(new Vector3(-6, 0, 18), enemy.transform.position) < 1.5f);
		Assert.Equal(0, NetLevelControl.enemiesWaitingForRespawn);
		NoErrors();
	}

	[Fact]
	public void TheShieldGuyShootsItsMagazineOfTwoReloadsDiesToABackStabAndComesBackWithItsShield()
	{
		EnterSector2();
		// Half a second forward in sector 2 starts the wave.
		Assert.Contains("WaveMessage: The wave starts!", Play("key w 0.5", "wait 2.5"));
		ArenaShieldGuy guy = Level.enemiesOnSector[0].GetComponent<ArenaShieldGuy>();
		// The shield guy starts at 120 health, not the hit guy's 100.
		Assert.Equal(120, guy.mainDamageRec.health);
		// One clip per shot: after the first, one round remains and the player has been hurt;
		// after the second, the reload animation plays and the magazine is back at 2.
		WaitFor(() => guy.sound.playedClips.Count == 1);
		Assert.Equal(1, guy.bulletsInMag);
		Assert.True(NetLevelControl.playerDamage.health < 100);
		WaitFor(() => guy.sound.playedClips.Count == 2);
		Assert.True(guy.thisAnimation.IsPlaying(guy.reloadAnimation.name));
		Assert.Equal(2, guy.bulletsInMag);
		// Past its side while it reloads: the stab comes from behind and kills; the wave brings it
		// back at once at its first spawner, shield on, its dropped one left on the floor.
		Play("key w 0.8", "click 1");
		// The stab target is read from the player's weapon controller, so the check follows
		// whichever enemy was actually stabbed.
		ArenaShieldGuy stabbed = NetLevelControl.playerWeapon.enemy.GetComponent<ArenaShieldGuy>();
		Assert.True(stabbed.thisAnimation.IsPlaying(stabbed.backStabAnimation.name));
		// Within 1.6 s the kill pays "+12$" and leaves a FallenShield clone, while the guy itself
		// is already back alive at (-6,0,30) with 120 health and its shield on.
		Assert.Contains(": +12$", Play("wait 1.6"));
		Assert.NotNull(Obj("FallenShield(Clone)"));
		Assert.False(stabbed.mainDamageRec.dead);
		Assert.True(stabbed.shieldRef.activeSelf);
		Assert.Equal(120, stabbed.mainDamageRec.health);
		Assert.True(Vector3.Distance(new Vector3(-6, 0, 30), stabbed.transform.position) < 1.5f);
		NoErrors();
	}

	[Fact]
	public void BurstModeRevivesAllTheDeadAtOnceRoundRobinWhenItsTimeIsUp()
	{
		EnterSector2();
		Level.ConfigureSpawnMethod(spawnTypes.burst, 20, false);
		// Setting the burst method logs the warning about a short respawn time.
		Assert.Contains(log, l => l.StartsWith("Warning: seem like respawn time too short for burst mode"));
		// Eight mouse units right aims at the second guy; turning back and stepping left lines up
		// the first.
		Play("wait 2", "mouse 8 0");
		ShootDead(Bot(1));
		Play("mouse -8 0", "key a 0.4");
		ShootDead(Bot(0));
		Assert.True(Level.respawnTimer.Seconds() < 20);
		// Once the first revives, the second must be alive too: both return in the same burst,
		// each at its own spawner, (-6,0,30) and (6,0,30).
		WaitFor(() => !Bot(0).dead);
		Assert.False(Bot(1).dead);
		Assert.True(Vector3.Distance(new Vector3(-6, 0, 30), Bot(0).transform.position) < 1);
		Assert.True(Vector3.Distance(new Vector3(6, 0, 30), Bot(1).transform.position) < 1);
		NoErrors();
	}

	[Fact]
	public void TheHitGuyOnlyStaggersUnderAFrontStabAndChasesAgain()
	{
		EnterLevel();
		// After 1.5 s the chasing hit guy is close enough for the aim button to stab it.
		Play("wait 1.5", "click 1");
		ArenaHitGuy guy = NetLevelControl.playerWeapon.enemy.GetComponent<ArenaHitGuy>();
		Assert.True(guy.thisAnimation.IsPlaying(guy.frontStabAnimation.name));
		// The three-argument Assert.Equal rounds both values to one decimal, so the guy is pulled
		// to stabDistance from the player within rounding.
		Assert.Equal(guy.stabDistance, Vector3.Distance(guy.transform.position, NetLevelControl.player.transform.position), 1);
		Play("wait 1.6");
		// After the stagger it keeps full health, its nav agent is on again and it stays alerted.
		Assert.False(guy.mainDamageRec.dead);
		Assert.Equal(100, guy.mainDamageRec.health);
		Assert.True(guy.navAgent.enabled);
		Assert.True(guy.alerted);
		NoErrors();
	}

	[Fact]
	public void ManualPlacingPutsOneEnemyAtEachSpawnerGeneratingThemWhenNoneFits()
	{
		EnterLevel();
		Transform[] spawners = Level.spawners;
		// Placing at the whole spawner array keeps the two existing enemies at indexes 0 and 1 and
		// appends one new enemy per spawner, at indexes 2 and 3.
		Level.ManualPlaceEnemies(spawners);
		Assert.Equal(4, Level.enemiesOnSector.Length);
		for (int i = 0; i < 2; i++)
			Assert.Equal(spawners[i].position, Level.enemiesOnSector[i + 2].position);
		Level.DestroyAllEnemies();
		// After clearing, the single-spawner call gives exactly one enemy at that spawner, which
		// must close in by more than 2 m within 1 s.
		Level.ManualPlaceEnemies(spawners[1]);
		Assert.Single(Level.enemiesOnSector);
		Assert.Equal(spawners[1].position, Level.enemiesOnSector[0].position);
		float before = ToPlayer(0);
		Play("wait 1");
		Assert.True(ToPlayer(0) < before - 2);
		NoErrors();
	}

	[Fact]
	public void PoolsRingWeaponDropsAndBulletHolesAndLookUpEnemyPrefabs()
	{
		EnterLevel();
		NetObjectPools pools = Comp<NetObjectPools>("_global");
		// The enemy lookup returns the same object Resources.Load gives for the prefab path; an
		// unknown type gives null and logs a warning.
		Assert.Same(Resources.Load("Prefabs/Enemies/Arena/ArenaShieldGuy"), NetObjectPools.GetEnemyByType("Arena/ArenaShieldGuy"));
		Assert.Null(NetObjectPools.GetEnemyByType("Arena/Nobody"));
		Assert.Contains("Warning: Enemy type is not found in pool", log);

		pools.mp5s = pools.PrepareWeaponPool(new GameObject[2], "Smg");
		// Prepared copies wait at y -100.
		Assert.Equal(-100, pools.mp5s[1].transform.position.y);
		// Ids are one-based, so ReturnWeapon takes the id while DropWeapon takes id - 1; "Mp5"
		// maps into the Smg pool prepared above.
		int id = pools.GetWeaponId("Mp5");
		Assert.Same(pools.mp5s[0].transform, pools.ReturnWeapon(id));
		pools.DropWeapon(id - 1, new Vector3(1, 0, 1));
		// A drop lands 0.1 above the given point with its ammo icon shown.
		Assert.Equal(new Vector3(1, 0.1f, 1), pools.mp5s[0].transform.position);
		Assert.True(pools.mp5s[0].transform.Find("AmmoIcon").gameObject.activeSelf);
		// A copy in the player's hands is skipped: the ring comes round to the first one again.
		pools.mp5s[1].transform.parent = NetLevelControl.player.transform;
		pools.DropWeapon(id - 1, new Vector3(2, 0, 2));
		Assert.Equal(new Vector3(2, 0.1f, 2), pools.mp5s[0].transform.position);
		// With both copies held nothing is dropped.
		pools.mp5s[0].transform.parent = NetLevelControl.player.transform;
		pools.DropWeapon(id - 1, new Vector3(3, 0, 3));
		Assert.Equal(new Vector3(2, 0.1f, 2), pools.mp5s[0].transform.position);
		// The double gun and the shotgun drop from their own pools.
		pools.doubleGuns = pools.PrepareWeaponPool(new GameObject[1], "Doublegun");
		pools.spas12s = pools.PrepareWeaponPool(new GameObject[1], "Shotgun");
		id = pools.GetWeaponId("DoubleGun");
		Assert.Same(pools.doubleGuns[0].transform, pools.ReturnWeapon(id));
		pools.DropWeapon(id - 1, new Vector3(4, 0, 4));
		Assert.Equal(new Vector3(4, 0.1f, 4), pools.doubleGuns[0].transform.position);
		pools.DropWeapon(pools.GetWeaponId("Spas 12") - 1, new Vector3(5, 0, 5));
		Assert.Equal(new Vector3(5, 0.1f, 5), pools.spas12s[0].transform.position);
		// An unknown name gives id 0 and logs a line naming it.
		Assert.Equal(0, pools.GetWeaponId("Bazooka"));
		Assert.Contains("there is no such weapon as Bazooka", log);

		// The holes form a ring: the fourth hole reuses slot 0, while slot 1 still holds the
		// second.
		for (int i = 1; i <= 4; i++)
			pools.PlaceNewHole(new Vector3(i, 1, 5), Quaternion.identity);
		Assert.Equal(new Vector3(4, 1, 5), pools.wallHoles[0].transform.position);
		Assert.Equal(new Vector3(2, 1, 5), pools.wallHoles[1].transform.position);
		NoErrors();
	}
}
