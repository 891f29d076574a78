/*
 * Places an enemy at the marker's position. Awake hides the marker mesh, caches the level control
 * and maps the generation type to a tag. GenerateNewEnemy takes the prefab from the object pool or
 * falls back to Resources, instantiates it, then applies the respawn flag and start behaviour.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class NetEnemySpawner : MonoBehaviour
{
	public bool generateOnly;
	public int generationLimit = 2;
	public bool dontSetToRespawn;
	public gType generationType = gType.Spec;
	[System.NonSerialized]
	public string generationTag;
	public firstGen firstGeneration = firstGen.None;
	public startAction enemyStartsFrom = startAction.Idle;
	[System.NonSerialized]
	public NetLevelControl levelControl;

	public virtual void Awake()
	{
		levelControl = GlobalVar.levelControl;
		MeshRenderer markerRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		markerRenderer.enabled = false;
		// Types other than these three leave generationTag null.
		if (generationType == gType.Spec)
		{
			generationTag = "Swat";
		}
		else if (generationType == gType.Thug)
		{
			generationTag = "Gangster";
		}
		else if (generationType == gType.Neutral)
		{
			generationTag = "EveryonesEnemyInactive";
		}
	}

	public virtual void Update()
	{
	}

	public virtual Transform GenerateNewEnemy()
	{
		// None means this spawner produces nothing, so callers get null.
		if (firstGeneration == firstGen.None)
		{
			return null;
		}
		// The key joins both enum names, so Thug and a firstGen value X give "Thug/X"; the
		// Resources path reuses that pair.
		GameObject enemyByType = NetObjectPools.GetEnemyByType(generationType + "/" + firstGeneration);
		if (!enemyByType)
		{
			enemyByType = (GameObject)Resources.Load("Prefabs/Enemies/" + generationType + "/" + firstGeneration, typeof(GameObject));
			Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
		}
		GameObject enemy = (GameObject)Instantiate(enemyByType, transform.position, transform.rotation);
		// The prefab must carry a MainDamageReciever for this flag to be set.
		if (dontSetToRespawn)
		{
			MainDamageReciever mainDamageReciever = (MainDamageReciever)enemy.GetComponent(typeof(MainDamageReciever));
			mainDamageReciever.wasBornInEditor = true;
		}
		// Idle sends no message, so the prefab's own start behaviour applies.
		if (enemyStartsFrom == startAction.Wait)
		{
			enemy.SendMessage("makeEnemyWait");
		}
		else if (enemyStartsFrom == startAction.Run)
		{
			enemy.SendMessage("makeEnemyRun");
		}
		return enemy.transform;
	}

	public virtual void RegenerateEnemy(string nameId)
	{
	}

	public virtual void Main()
	{
	}
}
