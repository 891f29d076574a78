/*
 * One static method that copies the current game time, Time.time, into Time.fixedDeltaTime.
 */
using UnityEngine;
using System;

[Serializable]
public class UpGui
{
	public UpGui()
	{
	}


    public static void OverNode()
    {
        Time.fixedDeltaTime = Time.time;
    }
}
