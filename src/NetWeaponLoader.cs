/*
 * Creates weapon objects from a cached settings list whose lines hold colon-separated fields, the
 * third being the prefab's resource path.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class NetWeaponLoader : MonoBehaviour
{
	[NonSerialized]
	public static TextAsset setFile;

	[NonSerialized]
	public static string[] setList;

	public static void LoadWeaponFile()
	{
		// Loads and splits the list only once; later calls reuse the statics.
		if (!setFile)
		{
			setFile = (TextAsset)Resources.Load("Settings/NetWeaponLoadInfo", typeof(TextAsset));
			setList = setFile.text.Split("\n"[0]);
		}
	}

	public static Transform GetWeaponById(int id)
	{
		LoadWeaponFile();
		var fields = setList[id].Split(":"[0]);
		GameObject prefab = (GameObject)Resources.Load(fields[2], typeof(GameObject));
		GameObject weapon = MonoBehaviour.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
		// Drops the clone suffix Instantiate adds.
		weapon.name = prefab.name;
		return weapon.transform;
	}

	public virtual void Main()
	{
	}
}
