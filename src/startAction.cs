/*
 * A serializable enum of three members, numbered zero to two.
 */
using System;

[Serializable]
public enum startAction
{
	Idle,
	Wait,
	Run
}
