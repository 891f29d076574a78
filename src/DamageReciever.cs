using System;
using UnityEngine;

/// <summary>
/// On each enemy collider that weapons hit: hands the hit to the enemy's MainDamageReciever.
/// </summary>
[Serializable]
public class DamageReciever : MonoBehaviour
{
	[NonSerialized]
	public MainDamageReciever mainDamageRec;

	public virtual void Awake()
	{
		mainDamageRec = GetComponentInParent<MainDamageReciever>();
	}

	public virtual void GetDamage(DamageParams damage)
	{
		mainDamageRec.ApplyDamage(damage);
	}
}
