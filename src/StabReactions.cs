using System;

/// <summary>
/// Which stabs kill the enemy: from both sides, only from the front, or only from the back (a
/// front stab then only staggers it).
/// </summary>
[Serializable]
public enum StabReactions
{
	BothSides,
	FrontOnly,
	BackOnly
}
