/*
 * Serializable data holder with three integer counts, one each for auto, pistol and shotgun.
 */
using System;
using UnityEngine;

[Serializable]
public class MaxBullets
{
	public int autoBullets;

	public int pistolBullets;

	public int shotgunBullets;
}
