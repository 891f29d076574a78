/*
 * Declares only a parameterless void delegate type inside an otherwise empty MonoBehaviour.
 */
using System;
using UnityEngine;

[Serializable]
public class AIWeaponController : MonoBehaviour
{
	public delegate void FuncDelegate();
}
