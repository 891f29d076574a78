/*
 * Plays the arena level through typed input and checks what the player can do, each test starting
 * from the level's fixed layout and walking to the pickups and objects by timed key presses. The
 * helpers read live state on every call: Player, State and Camera resolve their objects by path,
 * Hud reads an on-screen text, and Enemies gathers every active object with a MainDamageReciever.
 * Most checks follow a timed input with a position range, a HUD string or a state flag, so the
 * timings and the layout together decide where the player ends up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The player's jobs: movement and camera, weapons, pickups and actions, grenades, stab, health.
/// The level puts a shotgun at (0,-3), a double gun at (0,-6), SMG ammo at (-3,-3), a grenade at
/// (3,-3), a health pack at (3,-6), the elevator button at (-4,0) and stairs up to a 10 m ledge
/// at x 6-18; two hit guys come from the front.
public class PlayerTests : GameTest
{
	static Transform Player => Obj("Player").transform;
	static NetPlayerStateMachine State => Comp<NetPlayerStateMachine>("Player");
	static Transform Camera => Obj("CameraHolder/PlayerCamera").transform;

	static MainDamageReciever[] Enemies()
	{
		// Only active-in-hierarchy objects with a MainDamageReciever are kept; dead enemies that
		// stay active are still counted, so tests can check their dead flag.
		return Engine.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<MainDamageReciever>()).Where(e => e != null).ToArray();
	}

	static string Hud(string name)
	{
		// Weapon texts read "magazine/reserve", for example "12/12".
		return Comp<GUIText>("_global/Gui/Onscreen/" + name).text;
	}

	static float Moved(Vector3 from)
	{
		return Vector3.Distance(from, Player.position);
	}

	[Fact]
	public void KeysMouseGamepadAndStickMoveThePlayerAndTurnTheCamera()
	{
		EnterLevel();
		Play("key w 0.5");
		// Half a second of W moves the player 1.5 to 2.5 m forward, with the camera 2.5 to 3.2 m
		// behind.
		Assert.InRange(Player.position.z, 1.5f, 2.5f);
		Assert.InRange(Camera.position.z, Player.position.z - 3.2f, Player.position.z - 2.5f);
		Play("mouse 10 0");
		// Ten mouse units turn the camera holder to about 20 degrees.
		Assert.InRange(MotorMotionInput.cameraHolder.eulerAngles.y, 19f, 21f);
		Vector3 from = Player.position;
		Play("down left shift", "key s 1", "up left shift");
		// One second backwards with shift held covers 1.2 to 1.8 m.
		Assert.InRange(Moved(from), 1.2f, 1.8f);
		from = Player.position;
		Play("axis Horizontal -1", "wait 0.5", "axis Horizontal 0");
		Assert.InRange(Moved(from), 1.5f, 3f);
		Play("axis Look X 1", "wait 0.1", "axis Look X 0");
		// The Look X axis at full for 0.1 s adds about 40 degrees, bringing the yaw to 55 to 65.
		Assert.InRange(MotorMotionInput.cameraHolder.eulerAngles.y, 55f, 65f);
		from = Player.position;
		// A touch dragged 100 pixels moves the player, and after release the joystick frame is
		// hidden.
		Play("touch 0 200 200", "drag 0 200 300", "wait 0.5", "release 0", "wait 0.2");
		Assert.InRange(Moved(from), 1.5f, 4f);
		Assert.False(Obj("_global/Gui/Joystick/JoystickFrame").GetComponent<GUITexture>().enabled);
		NoErrors();
	}

	[Fact]
	public void CameraModesAndShake()
	{
		EnterLevel();
		Play("key c", "wait 0.5");
		Transform head = Obj("Player/metarig/Hips/Spine/Spine1/Spine2/Neck/Head").transform;
		Assert.True(State.motion.fpsMode);
		// In FPS mode the camera sits within 0.1 m of the head bone and the cross is shown.
		Assert.True(Vector3.Distance(Camera.position, head.position) < 0.1f);
		Assert.True(Comp<GUITexture>("_global/Gui/Onscreen/Cross").enabled);
		// Back to TPS from FPS the close camera stays.
		Play("key x", "wait 0.5");
		Assert.False(State.motion.fpsMode);
		Assert.InRange(Camera.localPosition.z, -1.7f, -1.5f);
		Play("down s", "wait 0.3", "key l", "wait 0.5", "up s");
		// Pressing L while walking leaves the camera's pitch off 0.
		Assert.NotEqual(0f, Camera.localEulerAngles.x);
		// A camera tilted down 10 degrees shakes around its tilt.
		Comp<CameraShaker>("CameraHolder/PlayerCamera").defaultRotation = Quaternion.Euler(10, 0, 0);
		Play("down s", "wait 0.3", "key l", "wait 1", "up s");
		// The shake settles back near defaultRotation's 10 degrees instead of near 0.
		Assert.InRange(Camera.localEulerAngles.x, 9f, 11f);
		NoErrors();
	}

	[Fact]
	public void WeaponsFireReloadSwitchWithAmmoOnTheHud()
	{
		EnterLevel();
		// Trigger mode: the held button fires once an enemy is under the cross, with recoil.
		Play("down mouse 0", "wait 0.5");
		Assert.Equal("12/12", Hud("WeaponIconText"));
		// Polls until the first shot changes the count; one more step lets the recoil show in
		// shakeOffset.
		while (Hud("WeaponIconText") == "12/12")
			Play("wait 0.05");
		Play("wait 0.05");
		Assert.True(State.motion.shakeOffset.x < 0);
		Play("wait 1", "up mouse 0");
		Assert.Contains(Enemies(), e => e.dead);
		string mag = Hud("WeaponIconText");
		// One to eleven rounds left of 12, depending on how many shots fired before the enemy
		// died.
		Assert.Matches("^([1-9]|1[01])/12$", mag);
		// The reserve counts the loaded rounds: 24 at the start.
		Assert.Contains("WeaponIconText: 12/" + mag.Split('/')[0], Play("key r", "wait 2"));
		// PX4 in slot 1: its reserve stays 87 of a fixed 99 however much it fires.
		Assert.Contains("WeaponIconText: 12/87", Play("key q"));
		Play("key a 0.2", "down mouse 0", "wait 1.5", "up mouse 0");
		Assert.Matches("^([1-9]|1[01])/87$", Hud("WeaponIconText"));
		NoErrors();
	}

	[Fact]
	public void ShotsPassThePlayersOwnCapsuleAndTheWaveTrigger()
	{
		EnterLevel();
		// At 340 degrees the ray from the pivot passes by the player's capsule, then crosses the
		// wave trigger at z 8 towards an enemy 14 m out.
		Play("key q", "mouse -10 0");
		NetLevelControl level = GlobalVar.levelControl;
		level.enemiesOnSector[1].gameObject.SetActive(false);
		MainDamageReciever enemy = level.enemiesOnSector[0].GetComponent<MainDamageReciever>();
		Vector3 pivot = MotorMotionInput.cameraHolder.position;
		// The -10 mouse units turned the holder to 340 degrees (two degrees per unit), and the
		// enemy is put on the ground 14 m out along that heading from the pivot.
		enemy.transform.position = new Vector3(pivot.x, 0, pivot.z) + Quaternion.Euler(0, 340, 0) * Vector3.forward * 14;
		Play("down mouse 1");
		// Up to eight aimed shots; the health drop shows a hit, and z above 8.5 shows the enemy
		// stood past the trigger.
		for (int i = 0; i < 8 && enemy.health == 100; i++)
			Play("click", "wait 0.3");
		Assert.True(enemy.health < 100);
		Assert.True(enemy.transform.position.z > 8.5f);
		NoErrors();
	}

	[Fact]
	public void ShotgunPelletsKillAHitGuyInOneShot()
	{
		EnterLevel();
		// Walking back 0.7 s reaches the shotgun, F picks it up at 6/10, and one shot leaves 5/10
		// and kills a hit guy.
		Play("key s 0.7", "key f", "wait 0.5", "down mouse 0", "wait 0.5", "up mouse 0");
		Assert.Equal("5/10", Hud("WeaponIconText"));
		Assert.Contains(Enemies(), e => e.dead);
		NoErrors();
	}

	[Fact]
	public void WeaponPickupAndReplaceLeaveTheDroppedWeaponWhereTheNewOneLay()
	{
		EnterLevel();
		string screen = Play("key s 0.7");
		Assert.Contains("Message: Pick up Shotgun", screen);
		Assert.Contains("LogMessage: Picked up 8 shells", screen);
		Assert.Contains("WeaponIconText: 6/10", Play("key f"));
		// A further 0.6 s back reaches the double gun; replacing leaves the shotgun unparented at
		// the double gun's spot (0,0,-6), and slot 3 holds the Doublegun.
		Assert.Contains("Message: Replace Shotgun for Double-barrel gun", Play("key s 0.6", "wait 0.3"));
		Assert.Contains("WeaponIconText: 2/22", Play("key f"));
		Transform shotgun = Obj("Shotgun").transform;
		Assert.Null(shotgun.parent);
		Assert.Equal(new Vector3(0, 0, -6), shotgun.position);
		Assert.Equal("Doublegun", State.weaponCont.weapons[3].name);
		NoErrors();
	}

	[Fact]
	public void AmmoGrenadeAndHealthPackArePickedUpOnTheWay()
	{
		EnterLevel();
		// Left then back reaches the SMG ammo, raising the bullet count to 38.
		Assert.Contains("LogMessage: Picked up 8 SMG bullets", Play("key a 0.7", "key s 0.7"));
		Assert.Equal(38, State.weaponCont.bullets);
		// From there, 1.3 s right passes the grenade at (3,-3).
		Assert.Contains("GrenadeIconText: 1", Play("key d 1.3"));
		Assert.Contains("LogMessage: Picked up a health pack", Play("key s 0.6"));
		Assert.Equal(1, State.weaponCont.gotHealthPack);
		NoErrors();
	}

	[Fact]
	public void ActionObjectShowsItsDescriptionAndStartsItsAction()
	{
		EnterLevel();
		// Left for 0.85 s reaches the elevator button; F and 2.2 s later the player stands about 4
		// m up.
		Assert.Contains("Message: Ride the elevator", Play("key a 0.85"));
		Play("key f", "wait 2.2");
		Assert.InRange(Player.position.y, 3.9f, 4.2f);
		NoErrors();
	}

	[Fact]
	public void GrenadeIsAimedThrownAndExplodesOnTheEnemies()
	{
		EnterLevel();
		// After picking up the grenade, the player looks down 20 units; holding G shows the
		// grenade in the right hand.
		Play("key d 0.7", "key s 0.7", "mouse 0 -20", "down g", "wait 0.3");
		Assert.True(Obj("Player/metarig/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand/Bone/Grenade").activeSelf);
		// Releasing G throws it: the count is 0 and no enemy is dead until it explodes within 3 s,
		// after which every active enemy is dead and the grenade is gone.
		Play("up g", "wait 0.5");
		Assert.Equal(0, State.weaponCont.grenades);
		Assert.NotNull(Obj("Grenade(Clone)"));
		Assert.DoesNotContain(Enemies(), e => e.dead);
		Play("wait 3");
		Assert.All(Enemies(), e => Assert.True(e.dead));
		Assert.Null(Obj("Grenade(Clone)"));
		NoErrors();
	}

	[Fact]
	public void AimButtonNearAnEnemyStabsItFromTheFront()
	{
		EnterLevel();
		// After 1.6 s an enemy is close, so the aim button stabs: the state locks without aiming.
		Play("wait 1.6", "click 1");
		Assert.True(State.lockedState);
		Assert.False(State.aimed);
		// The hit guy is put facing the player; a front stab only staggers it.
		MainDamageReciever stabbed = Enemies().OrderBy(e => Vector3.Distance(e.transform.position, Player.position)).First();
		Assert.True(Vector3.Angle(stabbed.transform.forward, Player.position - stabbed.transform.position) < 10);
		Play("wait 2");
		Assert.False(stabbed.dead);
		Assert.False(State.lockedState);
		NoErrors();
	}

	[Fact]
	public void AStabFromBehindKillsTheHitGuy()
	{
		EnterLevel();
		Play("wait 1.6");
		MainDamageReciever enemy = Enemies().OrderBy(e => Vector3.Distance(e.transform.position, Player.position)).First();
		// The enemy is turned to face away from the player, so the stab comes from behind.
		enemy.transform.rotation = Quaternion.LookRotation(enemy.transform.position - Player.position);
		Play("click 1", "wait 2");
		Assert.True(enemy.dead);
		NoErrors();
	}

	[Fact]
	public void HitsCriticalHealthRegenerationAndTheHealthPack()
	{
		EnterLevel();
		// Waits for the first hit, then the damage ring and the screen blood must both be showing.
		while (State.damage.health == 100)
			Play("wait 0.05");
		Assert.True(Comp<Image>("_global/Gui/Onscreen/DamageRingCanvas/DamageRing").color.a > 0.5f);
		Assert.True(Comp<GUITexture>("_global/Gui/Onscreen/ScreenBlood").color.a > 0.3f);
		// Grenade and health pack picked, the grenade thrown at the feet: the lethal blast leaves 5.
		Play("key d 0.7", "key s 0.7", "key s 0.6", "mouse 0 -20", "key g 0.3", "wait 3.5");
		Assert.All(Enemies(), e => Assert.True(e.dead));
		Assert.Equal("hp: 5", Hud("HealthText"));
		Assert.True(State.damage.criticalDamageMode);
		GUIText hp = Comp<GUIText>("_global/Gui/Onscreen/HealthText");
		float alpha = hp.color.a;
		Play("wait 0.2");
		// In critical mode the health text's alpha changes within 0.2 s.
		Assert.NotEqual(alpha, hp.color.a);
		// One heartbeat a clip's length (a second).
		var played = State.aniCont.soundManager.audioSrc.playedClips;
		int beats = played.Count(c => c.name == "OneHeartBeat");
		Play("wait 3");
		// Two to four heartbeats in 3 s.
		Assert.InRange(played.Count(c => c.name == "OneHeartBeat") - beats, 2, 4);
		// Regeneration climbs to 20, then the heal key injects the pack.
		Play("wait 9");
		Assert.Equal("hp: 20", Hud("HealthText"));
		// H injects the pack: health is back to 100 after 2 s and the pack count is 0.
		Assert.Contains("HealthText: hp: 100", Play("key h", "wait 2"));
		Assert.Equal(0, State.weaponCont.gotHealthPack);
		NoErrors();
	}

	[Fact]
	public void AFallFromTheLedgeHurts()
	{
		EnterLevel();
		// 3.4 s to the right climbs the stairs onto the ledge; 0.3 s more walks off its edge.
		Play("key d 3.4");
		Assert.InRange(Player.position.y, 9.9f, 10.1f);
		Play("key d 0.3");
		while (State.damage.health == 100)
			Play("wait 0.05");
		Assert.True(Player.position.y < 2.1f);
		// The fall costs 20 to 50 health.
		Assert.InRange(State.damage.health, 50f, 80f);
		// Control comes back once the half-second landing clip has played.
		Play("wait 0.3");
		// Control is still off 0.3 s after landing and back on 0.3 s later.
		Assert.False(State.charMot.canControl);
		Play("wait 0.3");
		Assert.True(State.charMot.canControl);
		NoErrors();
	}

	[Fact]
	public void UnhealedHitsKillAndShowTheDeathPanel()
	{
		EnterLevel();
		// Fifteen seconds of unanswered hits are enough to kill the player.
		string screen = Play("wait 15");
		Assert.True(State.damage.dead);
		Assert.Contains("DeathPanel/Title: You are dead", screen);
		Assert.False(State.charMot.canControl);
		NoErrors();
	}

	[Fact]
	public void LettingGoOfShiftWhileAimingKeepsTheAim()
	{
		EnterLevel();
		// Tapping shift while aiming keeps the aim; after the button is released the cross is
		// hidden and forward speed is capped at 5.
		Play("down mouse 1", "key left shift");
		Assert.True(State.aimed);
		Play("up mouse 1");
		Assert.False(Comp<GUITexture>("_global/Gui/Onscreen/Cross").enabled);
		Play("key s 0.5");
		Assert.Equal(5f, State.charMot.movement.maxForwardSpeed);
		NoErrors();
	}

	[Fact]
	public void WithoutAnEnemyInSightTriggerModeHoldsFireAndAFullMagazineIsNotReloaded()
	{
		EnterLevel();
		// Ninety mouse units turn the player 180 degrees away from the enemies, so trigger mode
		// never fires, and R on the full magazine changes nothing.
		Play("mouse 90 0", "down mouse 0", "wait 1", "key r", "up mouse 0");
		Assert.Equal("12/12", Hud("WeaponIconText"));
		Assert.False(State.lockedState);
		Assert.False(State.aimed);
		NoErrors();
	}
}
