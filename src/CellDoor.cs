using System;
using UnityEngine;

/// <summary>
/// A door leaf that slides by openOffset from where the scene places it (its closed place). The
/// arena's cell doors lead to destinationSector; with a trigger collider, passing one enters it.
/// </summary>
[Serializable]
public class CellDoor : MonoBehaviour
{
	public int destinationSector;
	public Transform door;
	public Vector3 openOffset = new Vector3(0, 3, 0);
	public float moveTime = 1f;
	public bool opened;
	[NonSerialized]
	public Vector3 closedPosition;

	/// <summary>
	/// A door that starts opened is put at its open place at once.
	/// </summary>
	public virtual void Awake()
	{
		closedPosition = door.localPosition;
		if (opened)
			door.localPosition = closedPosition + openOffset;
	}

	public virtual void Update()
	{
		Vector3 target = opened ? closedPosition + openOffset : closedPosition;
		door.localPosition = Vector3.MoveTowards(door.localPosition, target, openOffset.magnitude / moveTime * Time.deltaTime);
	}

	/// <summary>
	/// The player (layer 8) passing an open cell door enters its sector: NetLevelControl shows that
	/// module and takes its spawners, and the wave fought there clears that sector.
	/// </summary>
	public virtual void OnTriggerEnter(Collider col)
	{
		if (opened && col.gameObject.layer == 8)
		{
			GlobalVar.levelControl.currentSector = destinationSector;
			GlobalVar.levelControl.RevealCurrentSector();
			GlobalVar.levelControl.AssignCurrentSectorVariables();
		}
	}

	public virtual void OpenDoor()
	{
		opened = true;
	}

	public virtual void CloseDoor()
	{
		opened = false;
	}
}
