/*
 * A serializable enum of two members, numbered zero and one.
 */
using System;

[Serializable]
public enum diaryPicType
{
	normal,
	landabex
}
