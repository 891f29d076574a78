/*
 * Keeps fixed pools of reused scene objects, bullet holes and dropped weapon pickups, plus a
 * static table of enemy prefabs loaded from a settings list. Each pool is a ring: a cursor,
 * advanced by ChangeToNextId, picks the next object to move into place, and weaponIds holds one
 * cursor per weapon id. Awake must run before GetEnemyByType, which reads the tables it fills.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class NetObjectPools : MonoBehaviour
{
	public GameObject[] wallHoles;

	public int lastHoleId;

	public GameObject[] usps;

	public GameObject[] colts;

	public GameObject[] mp5s;

	public GameObject[] tompsons;

	public GameObject[] doubleGuns;

	public GameObject[] spas12s;

	public GameObject[] grenades;

	public int[] weaponIds;

	[NonSerialized]
	public static string[] enemyPathList;

	[NonSerialized]
	public TextAsset pathListFile;

	public SceneParams scnParams;

	[NonSerialized]
	public static GameObject[] enemies;

	public virtual void  Awake()
	{
		lastHoleId = 0;
		grenades = new GameObject[3];
		// Ten cursors, so weapon id 9, the grenades, has one.
		weaponIds = new int[10];
		// The level's enemy kinds, one "type/name" line each, matched by index with their prefabs.
		pathListFile = (TextAsset)Resources.Load("Settings/EnemyPathList", typeof(TextAsset));
		enemyPathList = pathListFile.text.Split('\n');
		enemies = new GameObject[enemyPathList.Length];
		for (var i = 0; i < enemyPathList.Length; i++)
			enemies[i] = (GameObject)Resources.Load("Prefabs/Enemies/" + enemyPathList[i], typeof(GameObject));
	}

	public static GameObject GetEnemyByType(string typ)
	{
		GameObject enemy = null;
		// With several matching lines the last one wins; with none the result stays null.
		for (var i = 0; i < enemyPathList.Length; i++)
		{
			if (enemyPathList[i] == typ)
			{
				enemy = enemies[i];
			}
		}
		if (!enemy)
		{
			Debug.LogWarning("Enemy type is not found in pool");
		}
		return enemy;
	}

	public virtual void  PlaceNewHole(Vector3 pos, Quaternion rot)
	{
		wallHoles[lastHoleId].transform.position = pos;
		wallHoles[lastHoleId].transform.rotation = rot;
		// Ring reuse: with 3 holes, the fourth call moves the first hole again.
		lastHoleId = ChangeToNextId(lastHoleId, wallHoles.Length);
	}

	public virtual GameObject[] PrepareWeaponPool(GameObject[] arr, string weaponName)
	{
		for (var i = 0; i < arr.Length; i++)
		{
			// Copies wait 100 units below the pool, named by weaponName alone.
			var wObj = (GameObject)Instantiate(Resources.Load("Prefabs/Net/Weapons/" + weaponName), transform.position + new Vector3(0, -100, 0), Quaternion.identity);
			wObj.name = weaponName;
			arr[i] = wObj;
		}
		return arr;
	}

	public virtual void  DropWeapon(int id, Vector3 pos)
	{
		// Zero-based ids 0 to 5 and 9; any other id drops nothing.
		if (id == 0)
		{
			DropWeaponId(usps, pos, id);
		}
		if (id == 1)
		{
			DropWeaponId(colts, pos, id);
		}
		if (id == 2)
		{
			DropWeaponId(mp5s, pos, id);
		}
		if (id == 3)
		{
			DropWeaponId(tompsons, pos, id);
		}
		if (id == 4)
		{
			DropWeaponId(doubleGuns, pos, id);
		}
		if (id == 5)
		{
			DropWeaponId(spas12s, pos, id);
		}
		if (id == 9)
		{
			DropWeaponId(grenades, pos, id);
		}
	}

	public virtual Transform ReturnWeapon(int id)
	{
		// Takes GetWeaponId's one-based id, so 1 reads the USP pool at its cursor; ids outside 1
		// to 6 give null.
		var i = id - 1;
		if (i == 0)
		{
			return usps[weaponIds[i]].transform;
		}
		if (i == 1)
		{
			return colts[weaponIds[i]].transform;
		}
		if (i == 2)
		{
			return mp5s[weaponIds[i]].transform;
		}
		if (i == 3)
		{
			return tompsons[weaponIds[i]].transform;
		}
		if (i == 4)
		{
			return doubleGuns[weaponIds[i]].transform;
		}
		if (i == 5)
		{
			return spas12s[weaponIds[i]].transform;
		}
		return null;
	}

	public virtual void DropWeaponId(GameObject[] arr, Vector3 pos, int id)
	{
		// A copy without a parent is free: it is set 0.1 above pos, given a fixed rotation, spun
		// randomly about local X and told to Renew, then the cursor moves on.
		if (arr[weaponIds[id]].transform.parent == null)
		{
			arr[weaponIds[id]].transform.position = pos + new Vector3(0, 0.1f, 0);
			var rotation = arr[weaponIds[id]].transform.rotation;
			rotation.eulerAngles = new Vector3(0, 90, 90);
			arr[weaponIds[id]].transform.rotation = rotation;
			arr[weaponIds[id]].transform.Rotate(new Vector3(UnityEngine.Random.Range(0, 360), 0, 0));
			arr[weaponIds[id]].SendMessage("Renew");
			weaponIds[id] = ChangeToNextId(weaponIds[id], arr.Length);
		}
		else
		{
			// A held copy is skipped, and the next slot is tried until a free one turns up.
			weaponIds[id] = ChangeToNextId(weaponIds[id], arr.Length);
			// With every copy held there is nothing to drop.
			if (Array.Exists(arr, w => w.transform.parent == null))
				DropWeaponId(arr, pos, id);
		}
	}

	public virtual int GetWeaponId(string wName)
	{
		if (wName == "USP Tactical")
		{
			return 1;
		}
		if (wName == "Colt MK5")
		{
			return 2;
		}
		if (wName == "Mp5")
		{
			return 3;
		}
		if (wName == "Tompson")
		{
			return 4;
		}
		if (wName == "DoubleGun")
		{
			return 5;
		}
		if (wName == "Spas 12")
		{
			return 6;
		}
		Debug.Log("there is no such weapon as " + wName);
		return 0;
	}

	public virtual int ChangeToNextId(int id, int limit)
	{
		// Wraps to 0 at limit: id 4 with limit 5 gives 0.
		var i = id + 1;
		if (i == limit)
		{
			i = 0;
		}
		return i;
	}

	public virtual void Main()
	{
	}
}
