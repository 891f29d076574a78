using System;
using UnityEngine;

/// <summary>
/// The store terminal's action: using it (NetWeaponController.UseAction) opens the arena store at
/// this terminal, where bought support units appear.
/// </summary>
[Serializable]
public class ArenaStoreTerminal : MonoBehaviour
{
	public virtual void StartAction(Transform owner)
	{
		ArenaStore.OpenStore(transform);
	}
}
