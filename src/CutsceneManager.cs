using System;
using UnityEngine;

/// <summary>
/// Plays a cutscene when its object becomes active: the player and HUD are locked while the
/// cutscene camera plays clipName, and the skip button is offered. StopCutscene ends it, at the
/// clip's end or on a skip.
/// </summary>
[Serializable]
public class CutsceneManager : MonoBehaviour
{
	public Animation cutsceneAnimation;
	public string clipName;

	public virtual void Start()
	{
		NetPlayerStateMachine.stateMachine.LockState();
		NetPlayerStateMachine.stateMachine.DisablePlayerAndCameraControl();
		NetPlayerStateMachine.stateMachine.charMot.canControl = false;
		NetLevelControl.guiHolder.gameObject.SetActive(false);
		cutsceneAnimation.gameObject.SetActive(true);
		cutsceneAnimation.Play(clipName);
		NetLevelControl.gameGui.SetSkipCutsceneButton(this);
		Invoke("StopCutscene", cutsceneAnimation[clipName].length);
	}

	public virtual void StopCutscene()
	{
		CancelInvoke("StopCutscene");
		cutsceneAnimation.Stop();
		cutsceneAnimation.gameObject.SetActive(false);
		NetLevelControl.gameGui.skipButton.gameObject.SetActive(false);
		NetLevelControl.guiHolder.gameObject.SetActive(true);
		NetPlayerStateMachine.stateMachine.charMot.canControl = true;
		NetPlayerStateMachine.stateMachine.EnablePlayerAndCameraControl();
		NetPlayerStateMachine.stateMachine.UnlockState();
		gameObject.SetActive(false);
	}
}
