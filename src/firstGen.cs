using System;

/// <summary>
/// The enemy kind a spawner makes first: the prefab "Prefabs/Enemies/" + generation type + "/" +
/// this name, e.g. Arena/ArenaShieldGuy.
/// </summary>
[Serializable]
public enum firstGen
{
	None,
	ArenaShieldGuy,
	ArenaHitGuy
}
