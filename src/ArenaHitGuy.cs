/*
 * A melee-facing arena bot that supplies its own stab clips. When stabbed from the front, it halts
 * navigation, plays the front stab clip and faces the shooter. It then either dies with blood or
 * resumes moving, depending on its stab reaction setting.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ArenaHitGuy : ArenaBot
{
	[Header("Player Stab Animations")]
	public AnimationClip frontAni;
	public AnimationClip backAni;

	//	 This functions push global Animatins to thischaracter needed
	public override AnimationClip ReturnBackstabAnimation()
	{
		return backAni;
	}

	public override AnimationClip ReturnFrontstabAnimation()
	{
		return frontAni;
	}

	public override IEnumerator FrontStab(Transform shooter)
	{		
		if (!mainDamageRec.dead)
		{
			currentAction = () => this.Wait();
			if (navAgent.enabled)
				navAgent.Stop();
			navAgent.enabled = false;
			thisAnimation.Stop();
			thisAnimation.CrossFade(frontStabAnimation.name, 0.2f);
			LerpPosRotInv(shooter);
			// The outcome is applied at 90% of the stab clip's length, so a 2 s clip resolves
			// after 1.8 s, just before the crossfade finishes.
			yield return new WaitForSeconds(thisAnimation[frontStabAnimation.name].length * 0.9f);
			
			// Only BothSides and FrontOnly kill here; any other reaction re-enables the agent and
			// lets it walk on.
			if (stabReaction == StabReactions.BothSides || stabReaction == StabReactions.FrontOnly)
			{
				thisAnimation.Stop();
				mainDamageRec.Kill();
				mainDamageRec.GenerateBlood();
				ReviveAnimations();				
			}
			else
			{
				navAgent.enabled = true;
				navAgent.Resume();
				ReviveAnimations();
			}
		}
		
	}
}
