/*
 * Holds static references to the network root, GUI, level control and the local player's
 * components, so any script can reach them through the class instead of searching the scene.
 */
using UnityEngine;

[System.Serializable]
public class GlobalVar : MonoBehaviour
{
	/// <summary>
	/// Each field is static, so every GlobalVar instance shares one value.
	/// </summary>
	[System.NonSerialized]
	public static GameObject netGlobal;
	[System.NonSerialized]
	public static NetGameGui gameGui;
	[System.NonSerialized]
	public static Transform guiHolder;
	[System.NonSerialized]
	public static NetLevelControl levelControl;
	[System.NonSerialized]
	public static GameObject playerGO;
	[System.NonSerialized]
	public static MotorMotionInput motionInput;
	[System.NonSerialized]
	public static NetPlayerStateMachine playerState;
	[System.NonSerialized]
	public static NetWeaponController playerWeapon;
	[System.NonSerialized]
	public static NetPlayerDamageReciever playerDamage;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
