using System;
using UnityEngine;

[Serializable]
public class MaxBullets
{
	public float autoBullets;

	public float pistolBullets;

	public float shotgunBullets;
}
