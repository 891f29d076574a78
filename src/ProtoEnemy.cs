using System;
using UnityEngine;

/// <summary>
/// What every enemy offers the player's stab: the player's own stab clip for a stab from the
/// front or from the back of this enemy.
/// </summary>
[Serializable]
public abstract class ProtoEnemy : MonoBehaviour
{
	public abstract AnimationClip ReturnFrontstabAnimation();

	public abstract AnimationClip ReturnBackstabAnimation();
}
