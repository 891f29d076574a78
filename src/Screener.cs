/*
 * Saves a PNG screenshot, named with the current time, whenever the hotkey is pressed, into a
 * Screenshots folder whose path Start builds from the data path.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Screener : MonoBehaviour {
	public string hotkey = "b";

	private string path;

	public resol resolution = resol.original;

	public virtual void Start() {
		path = Application.dataPath;
		// Removing the last six characters turns a path like /game/Assets into /game/, so the
		// Screenshots folder sits beside that folder.
		path = path.Substring(0, path.Length - 6);
		path = path + "Screenshots/";
	}

	public virtual void Update() {
		if (Input.GetKeyDown(hotkey))
		{
			string file = "screenshot_" + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".png";
			print("file saved at " + path + file);
			// The enum's integer value plus one is the supersize factor, so a value of 0 captures
			// at screen size.
			ScreenCapture.CaptureScreenshot(path + file, (int) resolution + 1);
		}
	}

	public void Main() {
	}

}
