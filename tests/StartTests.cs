/*
 * Presses the menu's Play button and checks that level 1 loads with the HUD values filled in and
 * the loading overlay later hidden.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void MenuLeadsIntoTheLevelWithTheSplashFadingAndTheHud()
	{
		Assert.Contains("Menu Canvas/PlayButton/Text: Play", Play("screen"));
		string screen = Play("button Menu Canvas/PlayButton");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("NetScreenCanvas/Black/Text: Loading...", screen);
		Assert.Contains("_global/Gui/Onscreen/HealthText: hp: 100", screen);
		Assert.Contains("_global/Gui/Onscreen/WeaponIconText: 12/12", screen);
		Assert.Contains("_global/Menu Canvas/ArenaStats/Cache: $200", screen);
		// Three simulated seconds are enough for the black loading overlay to be hidden.
		Assert.Contains("NetScreenCanvas/Black/Text: (hidden)", Play("wait 3"));
		NoErrors();
	}
}
