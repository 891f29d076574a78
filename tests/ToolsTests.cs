/*
 * Exercises in-game helper tools through the GameTest harness: screenshots, aim-offset settings,
 * GUI scaling and VR, camera flights, scripted player placement, carrying objects, external
 * actions and cutscenes. Most tests enter the level and drive input with Play commands such as
 * keys, waits and button clicks. They then read positions and flags from the shared player state
 * machine. Helpers here build target transforms, compare rects with a tolerance and count
 * EndAction messages. Most tests end with NoErrors.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Counts the EndAction messages the player's external actions send to their caller.
public class EndActionProbe : MonoBehaviour
{
	/// <summary>
	/// Starts at zero, so the external-action test can check exact counts to see which caller got
	/// EndAction and how many times.
	/// </summary>
	public int ended;

	public void EndAction()
	{
		ended++;
	}
}

public class ToolsTests : GameTest
{
	/// <summary>
	/// Read anew on every access, so it returns whatever instance the static field holds at that
	/// moment.
	/// </summary>
	static NetPlayerStateMachine State { get { return NetPlayerStateMachine.stateMachine; } }

	/// <summary>
	/// Looked up by path each time; tests compare it before and after a held key to see whether
	/// movement was allowed.
	/// </summary>
	static Vector3 PlayerAt { get { return Obj("Player").transform.position; } }

	/// <summary>
	/// Builds a bare target transform at a position, turned only about the vertical axis, for the
	/// camera and placement tools to aim at.
	/// </summary>
	static Transform Mark(string name, Vector3 at, float yaw)
	{
		Transform t = new GameObject(name).transform;
		t.position = at;
		t.rotation = Quaternion.Euler(0, yaw, 0);
		return t;
	}

	static void Near(Rect expected, Rect actual)
	{
		// Sums the absolute differences of x, y, width and height, so a rect passes only when the
		// four together are off by less than 0.01.
		Assert.True(Mathf.Abs(expected.x - actual.x) + Mathf.Abs(expected.y - actual.y) + Mathf.Abs(expected.width - actual.width)
			+ Mathf.Abs(expected.height - actual.height) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void KeyBWritesAScreenshotIntoTheScreenshotsFolderBesideTheDataPath()
	{
		// A fresh temporary folder per run keeps an older screenshot from being counted, and
		// DataPath points at its Assets child so Screenshots sits beside it.
		string root = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
		Engine.DataPath = Path.Combine(root, "Assets");
		try
		{
			EnterLevel();
			Play("key b");
			string[] files = Directory.GetFiles(Path.Combine(root, "Screenshots"), "screenshot_*.png");
			Assert.Single(files);
			Assert.Contains(log, l => l == "file saved at " + root + "/Screenshots/" + Path.GetFileName(files[0]));
			byte[] png = File.ReadAllBytes(files[0]);
			// Screener's resolution plus one is the supersize factor: at resolution 1 the image
			// must be 2560 by 1600.
			int supersize = (int)Comp<Screener>("CameraHolder/PlayerCamera").resolution + 1;
			// In a PNG, bytes 16 to 19 and 20 to 23 hold the IHDR width and height as big-endian
			// integers.
			Assert.Equal(1280 * supersize, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
			Assert.Equal(800 * supersize, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
			Assert.True(png.Length > 100);
			NoErrors();
		}
		finally
		{
			// Cleared before the folder is deleted, so later tests do not write into a path that
			// no longer exists.
			Engine.DataPath = null;
			Directory.Delete(root, true);
		}
	}

	[Fact]
	public void AimOffsetSlidersSaveTheOffsetsThatMoveTheAimAndGrenadeButtons()
	{
		Assert.Equal(0f, Comp<Slider>("Menu Canvas/AimOffsetX").value);
		// The offsets are fractions of the 1280-pixel width: 0.1 adds 128 pixels on x, and -0.05
		// adds -64 on y to the buttons' base positions below.
		Play("slider Menu Canvas/AimOffsetX 0.1", "slider Menu Canvas/AimOffsetY -0.05");
		Assert.Equal(0.1f, PlayerPrefs.GetFloat("aimOffsetX"));
		EnterLevel();
		Rect aim = Comp<GUITexture>("_global/Gui/Joystick/AimButton").pixelInset;
		Rect grenade = Comp<GUITexture>("_global/Gui/Joystick/GrenadeButton").pixelInset;
		Near(new Rect(1100 + 128, 140 - 64, 130, 130), aim);
		Near(new Rect(1120 + 128, 300 - 64, 100, 100), grenade);

		// Back in the menu the sliders start at what was saved.
		Play("key escape", "button _global/Menu Canvas/MainPanel/QuitButton", "wait 3");
		// Level 0 is the menu, reached through the in-level Quit button and a three-second wait.
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(0.1f, Comp<Slider>("Menu Canvas/AimOffsetX").value);
		// The value label shows the saved float as text, so -0.05 reads back as "-0.05".
		Assert.Equal("-0.05", Text("Menu Canvas/AimOffsetY/Value"));
		NoErrors();
	}

	[Fact]
	public void QtestFollowsTheCameraAndOverNodeSetsThePhysicsStepToTheGameTime()
	{
		EnterLevel();
		// Two mouse moves turn the camera away from identity, so equality with Qtest.rot shows the
		// camera's live rotation was copied.
		Play("mouse 40 0", "mouse 40 0");
		Transform cam = Obj("CameraHolder/PlayerCamera").transform;
		Assert.NotEqual(Quaternion.identity, cam.rotation);
		Assert.Equal(cam.rotation, Comp<Qtest>("CameraHolder/PlayerCamera").rot);

		// Called right after entering the level, when game time is past three seconds; afterwards
		// the physics step equals Time.time.
		UpGui.OverNode();
		Assert.True(Time.time > 3);
		Assert.Equal(Time.time, Time.fixedDeltaTime);
	}

	[Fact]
	public void CutsceneHelperFindsTheLevelControlAndSwitchesObjects()
	{
		// Before any level is loaded there is no level control to find, and the call throws.
		Assert.Throws<NullReferenceException>(() => CutsceneHelper.FindLevelControl());
		EnterLevel();
		Assert.Same(Comp<NetLevelControl>("_global"), CutsceneHelper.FindLevelControl());
		Transform[] doors = { Obj("Sector0/CellDoor1").transform, Obj("Sector0/ExitDoor").transform };
		CutsceneHelper.SetActive(doors, false);
		Assert.False(doors[0].gameObject.activeSelf || doors[1].gameObject.activeSelf);
		// An empty array must pass without error, which NoErrors checks at the end.
		CutsceneHelper.SetActive(new Transform[0], true);
		CutsceneHelper.SetActive(doors, true);
		Assert.True(doors[0].gameObject.activeSelf && doors[1].gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void GuiScalesFromTheEditorLayoutToTheScreenAndHalvesInVr()
	{
		// At 1920 wide the width factor is 1.5, so the aim button's 1100, 140 and 130 become 1650,
		// 210 and 195.
		Screen.SetResolution(1920, 1080, true);
		EnterLevel();
		// Joystick: everything by the width; HUD textures: x by width, y by height.
		Near(new Rect(1650, 210, 195, 195), Comp<GUITexture>("_global/Gui/Joystick/AimButton").pixelInset);
		Near(new Rect(930, 513, 60, 54), Comp<GUITexture>("_global/Gui/Onscreen/Cross").pixelInset);
		GUIText hp = Comp<GUIText>("_global/Gui/Onscreen/HealthText");
		Assert.Equal(new Vector2(60, 67.5f), hp.pixelOffset);
		Assert.Equal(30, hp.fontSize);
		Transform cross = Obj("_global/Gui/Onscreen/Cross").transform;
		// Centering the cross again on the screen middle must give the same 60 by 54 rect it got
		// at load, centred on 960, 540.
		Resize.CenteredPosition(cross, new Vector2(960, 540));
		Near(new Rect(930, 513, 60, 54), cross.GetComponent<GUITexture>().pixelInset);

		// The settings' VR button reloads the level with each eye on half the width.
		Play("key escape", "button _global/Menu Canvas/MainPanel/SettingsButton",
			"button _global/Menu Canvas/MainPanel/MenuDescription/Settings/ScrollContent/VRButton", "wait 3");
		// In VR the joystick rect halves on x and width only: 1650 and 195 become 825 and 97.5,
		// while y and height stay the same.
		Assert.True(NetGameGui.vr);
		Near(new Rect(825, 210, 97.5f, 195), Comp<GUITexture>("_global/Gui/Joystick/AimButton").pixelInset);
		Near(new Rect(465, 513, 30, 54), Comp<GUITexture>("_global/Gui/Onscreen/Cross").pixelInset);
		Assert.Equal(new Vector2(30, 67.5f), Comp<GUIText>("_global/Gui/Onscreen/HealthText").pixelOffset);
		cross = Obj("_global/Gui/Onscreen/Cross").transform;
		Resize.CenteredPosition(cross, new Vector2(960, 540));
		// Recentering in VR gives x 472.5, not the 465 set at load, and the test pins both values.
		Near(new Rect(472.5f, 513, 30, 54), cross.GetComponent<GUITexture>().pixelInset);
		NoErrors();
	}

	[Fact]
	public void MoveCameraToFliesToThePointHoldsAndFliesBackWithControlLocked()
	{
		EnterLevel();
		Transform cam = Obj("CameraHolder/PlayerCamera").transform;
		Vector3 home = cam.position;
		Transform dest = Mark("CameraPoint", new Vector3(0, 10, 20), 180);
		NetPlayerStateMachine.MoveCameraTo(dest, 1, 1);
		Play("wait 0.5");
		// Half a second in, the camera must be at least one unit from both the start and the
		// point, so it is moving rather than jumping.
		Assert.InRange(Vector3.Distance(cam.position, dest.position), 1, Vector3.Distance(home, dest.position) - 1);
		Assert.False(Obj("_global/Gui").activeSelf);
		Assert.True(State.lockedState);
		Vector3 player = PlayerAt;
		Play("key w 1");
		// While the camera is away the state is locked, so a held W key must not move the player.
		Assert.Equal(player, PlayerAt);
		Assert.True(Vector3.Distance(dest.position, cam.position) < 0.6f);
		// The camera is unparented during the flight and goes back under CameraHolder once it has
		// returned.
		Assert.Null(cam.parent);
		Play("wait 2");
		Assert.Equal(Obj("CameraHolder").transform, cam.parent);
		Assert.True(Vector3.Distance(home, cam.position) < 0.1f);
		Assert.True(Obj("_global/Gui").activeSelf);
		Assert.False(State.lockedState);
		Play("key w 1");
		Assert.True(PlayerAt.z > player.z + 1);
		NoErrors();
	}

	[Fact]
	public void PlaceRelativeExternalEasesThePlayerOntoAPointUntilStopped()
	{
		EnterLevel();
		Transform spot = Mark("Spot", new Vector3(2, 0, -3), 90);
		// With both flags set, after two seconds the player is within 0.05 of the spot and faces
		// yaw 90.
		State.PlaceRelativeExternal(spot, true, true);
		Play("wait 2");
		Assert.True(Vector3.Distance(PlayerAt, spot.position) < 0.05f);
		Assert.InRange(Obj("Player").transform.eulerAngles.y, 89, 91);
		State.StopExternalPositionChange();
		Assert.Null(State.externalTransform);
		// Moving the spot after StopExternalPositionChange must leave the player where it was,
		// which shows the link was dropped.
		spot.position = new Vector3(-5, 0, -5);
		Play("wait 1");
		Assert.True(Vector3.Distance(PlayerAt, new Vector3(2, 0, -3)) < 0.05f);

		// Rotation only: the player turns but stays.
		Vector3 at = PlayerAt;
		spot.rotation = Quaternion.Euler(0, 270, 0);
		// With the first flag false, only the turn to 270 is applied and the position stays within
		// 0.05.
		State.PlaceRelativeExternal(spot, false, true);
		Play("wait 2");
		Assert.InRange(Obj("Player").transform.eulerAngles.y, 269, 271);
		Assert.True(Vector3.Distance(PlayerAt, at) < 0.05f);
		NoErrors();
	}

	[Fact]
	public void PickingUpCarriesSlowlyWithoutWeaponUntilPutDown()
	{
		EnterLevel();
		GameObject weapon = State.weaponCont.weapons[State.weaponCont.currentWeapon].gameObject;
		// During the one-second pick-up clip the weapon is hidden, both lock flags are set and
		// walking does nothing.
		State.StartPickObject(new AnimationClip { name = "RickPickBox", length = 1 });
		Assert.False(weapon.activeSelf);
		Assert.True(State.semiLockedState && State.lockedState);
		Vector3 at = PlayerAt;
		Play("key w 0.5");
		Assert.Equal(at, PlayerAt);

		// HoldObject after the clip: walking again, at speed 2.
		Play("wait 0.6", "key w 1");
		// Once the clip is over, one second of W at a max forward speed of 2 moves between 0.5 and
		// 2.2 units, which allows for acceleration.
		Assert.InRange(PlayerAt.z - at.z, 0.5f, 2.2f);
		Assert.Equal(2f, State.charMot.movement.maxForwardSpeed);
		Assert.True(State.lockedState);

		// Putting down removes control at once; after the 0.8-second clip, the weapon, flags and
		// run speed are all restored.
		State.StartPutDownObject(new AnimationClip { name = "RickPutBox", length = 0.8f });
		Assert.False(State.charMot.canControl);
		Play("wait 1");
		Assert.True(weapon.activeSelf);
		Assert.False(State.semiLockedState || State.lockedState);
		Assert.Equal(State.maxRunSpeed, State.charMot.movement.maxForwardSpeed);
		NoErrors();
	}

	[Fact]
	public void ExternalActionSendsEndActionToItsCallerAndForcedOneOverridesTheLock()
	{
		EnterLevel();
		EndActionProbe first = new GameObject("Lever").AddComponent<EndActionProbe>();
		EndActionProbe second = new GameObject("Switch").AddComponent<EndActionProbe>();
		GameObject weapon = State.weaponCont.weapons[State.weaponCont.currentWeapon].gameObject;
		AnimationClip pull = new AnimationClip { name = "RickPullLever", length = 1 };

		// The first caller takes the lock, hides the weapon and starts the named clip on the
		// Player's Animation.
		State.ExternalAction(pull, 1, first.gameObject, true);
		Assert.False(weapon.activeSelf);
		Assert.True(Comp<Animation>("Player").IsPlaying("RickPullLever"));
		// Locked: a second plain action is ignored, a forced one takes over the caller.
		State.ExternalAction(pull, 0.2f, 0.1f, second.gameObject, false);
		Assert.Same(first.gameObject, State.externalCaller);
		// The forced call replaces the caller and shows the weapon again at once; with its 0.5
		// length, only the second caller gets EndAction by 0.6 seconds.
		State.ExternalActionForced(pull, 0.5f, 0.1f, second.gameObject, false);
		Assert.True(weapon.activeSelf);
		Play("wait 0.6");
		Assert.Equal(1, second.ended);
		Assert.Equal(0, first.ended);
		Assert.False(State.lockedState);
		// The lock is released when the action ends, but movement stays off until
		// EndExternalAction(true) gives control back.
		Assert.False(State.charMot.canControl);

		State.EndExternalAction(true);
		Assert.True(State.charMot.canControl);
		Vector3 at = PlayerAt;
		Play("key w 1");
		Assert.True(PlayerAt.z > at.z + 1);
		NoErrors();
	}

	[Fact]
	public void ACutsceneLocksThePlayerAndSpaceSkipsIt()
	{
		EnterLevel();
		// Activating the Cutscene object is enough to start it, with no call into the state
		// machine.
		Obj("Cutscene").SetActive(true);
		string screen = Play("wait 0.5");
		Assert.Contains("_global/Menu Canvas/SkipButton/Text: Skip", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: (hidden)", screen);
		Assert.True(Obj("Cutscene/CutsceneCamera").activeSelf);
		Assert.True(Comp<Animation>("Cutscene/CutsceneCamera").IsPlaying("ArenaFlyOver"));
		Vector3 at = PlayerAt;
		Play("key w 1");
		Assert.Equal(at, PlayerAt);

		// Space ends the cutscene at once: it hides the skip button and the cutscene camera and
		// brings back the HUD text and movement.
		screen = Play("key space");
		Assert.Contains("_global/Menu Canvas/SkipButton/Text: (hidden)", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: hp: 100", screen);
		Assert.False(Obj("Cutscene").activeSelf || Obj("Cutscene/CutsceneCamera").activeSelf);
		Assert.False(State.lockedState);
		Play("key w 1");
		Assert.True(PlayerAt.z > at.z + 1);
		NoErrors();
	}

	/// <summary>
	/// Runs once for each skip input; pad button 1 and a click on the skip button must each end the
	/// cutscene and give back control.
	/// </summary>
	[Theory]
	[InlineData("key joystick 1 button 1")]
	[InlineData("button _global/Menu Canvas/SkipButton")]
	public void ThePadsButtonOneOrTheSkipButtonSkipsACutscene(string skip)
	{
		EnterLevel();
		Obj("Cutscene").SetActive(true);
		Play("wait 0.5", skip);
		Assert.False(Obj("_global/Menu Canvas/SkipButton").activeSelf || Obj("Cutscene").activeSelf);
		Assert.True(State.motion.enabled && State.charMot.canControl);
		NoErrors();
	}

	[Fact]
	public void ACutsceneEndsByItselfAtTheClipsEnd()
	{
		EnterLevel();
		Obj("Cutscene").SetActive(true);
		// At 5.5 seconds the fly-over is still running with motion off; one more second passes its
		// end, when the skip button and cutscene are gone and the GUI and motion return.
		Play("wait 5.5");
		Assert.True(Obj("_global/Menu Canvas/SkipButton").activeSelf);
		Assert.False(State.motion.enabled);
		Play("wait 1");
		Assert.False(Obj("_global/Menu Canvas/SkipButton").activeSelf || Obj("Cutscene").activeSelf);
		Assert.True(Obj("_global/Gui").activeSelf && State.motion.enabled);
		NoErrors();
	}
}
