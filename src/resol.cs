/*
 * A serializable enum of four members, numbered zero to three.
 */
using System;

[Serializable]
public enum resol
{
	original,
	x2,
	x3,
	x4
}
