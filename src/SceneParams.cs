using System;
using UnityEngine;

/// <summary>
/// The level's settings, read by NetLevelControl from the "_SceneParameters" object.
/// </summary>
[Serializable]
public class SceneParams : MonoBehaviour
{
	public string sceneName = "Unknown";
	public GameObject[] sectorModules;
	public Transform[] playerSpawners;
	public Transform levelPatrolPoints;

	[Header("Respawn")]
	public spawnTypes respawnType = spawnTypes.random;
	public float respawnTime = 10;
	public bool spawnByFurtherSpawner = true;

	[Header("Ammo")]
	public int maxBullets;
	public int maxMm42;
	public int maxShells;
	public int maxGrenades = 2;
	public int startshells;
	public int startmm42;
	public int startbullets;
	public int startArrows;
	public int startSubGrenades;
	public int givePrimaryWeapon;
	public int giveSecondaryWeapon;

	[Header("Arena")]
	public bool arena;
	public string arenaName;
	public int[] arenaOpenableSectors;

	[NonSerialized]
	public static bool arenaStatus;

	/// <summary>
	/// Must run before NetGameGui.Awake, which reads arenaStatus. An arena level starts from its
	/// first wave with the sector matrix "Settings/ArenaMatrix" + arenaName.
	/// </summary>
	public virtual void Awake()
	{
		arenaStatus = arena;
		// The arena files read the scene params here; the store's sector pass buttons already do while
		// NetGameGui wakes, before NetLevelControl loads its own reference.
		NetLevelControl.staticParams = this;
		if (arenaStatus)
		{
			ArenaStatus.arenaMatrix = (TextAsset)Resources.Load("Settings/ArenaMatrix" + arenaName, typeof(TextAsset));
			ArenaStatus.SplitArenaMatrix();
		}
	}

	/// <summary>
	/// After every Awake, so the player is known: chosenSupport is one based, 0 means no support.
	/// </summary>
	public virtual void Start()
	{
		if (arenaStatus && ArenaStore.chosenSupport > 0)
			ArenaStore.GetSupport(ArenaStore.chosenSupport - 1);
	}
}
