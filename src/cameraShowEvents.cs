/*
 * A serializable enum with a single member, numbered zero.
 */
using System;

[Serializable]
public enum cameraShowEvents
{
	StartAndEnd
}
