/*
 * Holds three serializable control mappings, named for heal, menu and view reset.
 */
using UnityEngine;
[System.Serializable]
public class ControlKeys
{
	public ControlMapping healKey;

	public ControlMapping menuKey;

	public ControlMapping resetView;
}
