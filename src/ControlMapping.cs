/*
 * Serializable binding of one control to a keyboard key string, a joystick key and a GUI texture.
 */
using UnityEngine;
[System.Serializable]
public class ControlMapping
{
	public string keyboardKey;

	public KeyCode joystickKey;

	public GUITexture buttonRect;
}
