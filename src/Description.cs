using System;
using UnityEngine;

/// <summary>
/// Put on objects tagged Action: NetWeaponController.Search shows the translation of this code.
/// </summary>
[Serializable]
public class Description : MonoBehaviour
{
	public string actionCode;

	public virtual string GetText()
	{
		return actionCode;
	}
}
