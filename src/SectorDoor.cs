using System;
using UnityEngine;

/// <summary>
/// A portal door of a wave sector (AssaultWaveGenerator.sectorDoors). A wave closes the entrance
/// and exit doors; its end opens the entrance again, while the exit stays shut.
/// </summary>
[Serializable]
public class SectorDoor : CellDoor
{
	public bool exitDoor;

	public virtual void OpenPortalDoor()
	{
		if (!exitDoor)
			OpenDoor();
	}

	public virtual void ClosePortalDoor()
	{
		if (!exitDoor)
			CloseDoor();
	}

	public virtual void CloseExitPortalDoor()
	{
		if (exitDoor)
			CloseDoor();
	}
}
