/*
 * A serializable enum of five members, numbered zero to four.
 */
using System;

[Serializable]
public enum gType
{
	Spec,
	Thug,
	Neutral,
	Arena,
	Ambush
}
