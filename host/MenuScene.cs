/*
 * Builds scene 0's menu canvas: one support button per line of "Settings/ArenaSupport", two
 * sliders for the aim button offset, and a Play button that loads scene index 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// Scene 0, the arena menu: support choice, aim button offsets, and the way into the level.
public static class MenuScene
{
	public static void Build()
	{
		Transform canvas = Prefabs.Ui("Menu Canvas", null).transform;
		Prefabs.Label("Title", canvas, "ARENA");

		Transform supports = Prefabs.Ui("Supports", canvas).transform;
		string[] lines = Prefabs.Lines("Settings/ArenaSupport");
		for (int i = 0; i < lines.Length; i++)
		{
			// Field 0 of each colon-separated line is a translation code for the button's name,
			// and the line index becomes the button's id.
			string supportName = GetTranslate.ByCode(lines[i].Split(':')[0]);
			GameObject b = Prefabs.Ui("SupportButton" + i, supports, typeof(Image), typeof(Button), typeof(ArenaSupportButtonMenu));
			ArenaSupportButtonMenu menu = b.GetComponent<ArenaSupportButtonMenu>();
			menu.id = i;
			menu.lvlText = Prefabs.Label("Lvl", b.transform, "LVL");
			menu.lvlPic = Prefabs.Ui("LvlPic", b.transform, typeof(Image)).GetComponent<Image>();
			Prefabs.Label("Name", b.transform, supportName);
		}

		AimSlider(canvas, "X", "Aim button offset X");
		AimSlider(canvas, "Y", "Aim button offset Y");

		GameObject play = Prefabs.Ui("PlayButton", canvas, typeof(Image), typeof(Button));
		Prefabs.Label("Text", play.transform, "Play");
		// Loads by build index 1, the level scene.
		play.GetComponent<Button>().onClick.AddListener(() => Application.LoadLevel(1));
	}

	static void AimSlider(Transform canvas, string axis, string label)
	{
		// Each offset ranges from -0.25 to 0.25, and the loader is told its axis, "X" or "Y".
		GameObject s = Prefabs.Ui("AimOffset" + axis, canvas, typeof(Slider), typeof(AimOffsetLoader));
		Slider slider = s.GetComponent<Slider>();
		slider.minValue = -0.25f;
		slider.maxValue = 0.25f;
		AimOffsetLoader loader = s.GetComponent<AimOffsetLoader>();
		loader.axis = axis;
		Prefabs.Label("Label", s.transform, label);
		Text value = Prefabs.Label("Value", s.transform, "0.00");
		// Listeners run in the order added, so the loader gets the value before the readout
		// updates; for example, -0.2 shows as "-0.20".
		slider.onValueChanged.AddListener(loader.SetNewValue);
		slider.onValueChanged.AddListener(v => value.text = v.ToString("0.00"));
	}
}
