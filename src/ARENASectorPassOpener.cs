/*
 * Handles the player using an arena sector gate. StartAction plays the action clip, turns the
 * player toward the object and hides its collider and mark. CheckSectorPass then picks one outcome
 * and schedules End to restore them once the clip has played. The pass is read from the same
 * PlayerPrefs key that ArenaOpenSectorButton checks.
 */
using System;
using UnityEngine;

[Serializable]
public class ARENASectorPassOpener : MonoBehaviour
{
	public CellDoor door;
	public AnimationClip actionAnimation;
	public Collider thisCollider;
	public GameObject actionMark;
	public int sectorId;
    public diaryPicType diaryPic = diaryPicType.normal;
    public string diaryCode;

    public virtual void StartAction(Transform owner)
    {
        // While a wave runs, the call returns before anything is hidden or scheduled.
        if (ArenaStatus.waveInProgress) return;
        NetLevelControl.playerStateMachine.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, gameObject, true);
        NetLevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(transform.position - owner.position), 0.3f);
        thisCollider.enabled = false;
        actionMark.SetActive(false);
        CheckSectorPass();
    }

    public virtual void CheckSectorPass()
    {
        // A sector below the last cleared one only shows the already-cleared note, e.g.
        // lastSectorCleared 3 with sectorId 2.
        if (ArenaStatus.lastSectorCleared > sectorId)
        {
            DiaryHelper.OpenStandardDiary("ArenaAlreadyCleared", (int)diaryPic);
        }
        else if (PlayerPrefs.GetInt("sector" + NetLevelControl.staticParams.arenaName + sectorId) == 1) //CHECK SECTOR PASS
        {
            // This branch is reached when the key "sector" + arena name + id (for arena A, sector
            // 2: "sectorA2") holds 1.
            door.OpenDoor();
        }
        else
        {
            DiaryHelper.OpenStandardDiary(diaryCode, (int)diaryPic);
        }

        // End runs when the action's clip has played, for every outcome, restoring the collider and mark.
        Invoke("End", actionAnimation.length);
    }

    public virtual void End()
	{
		NetLevelControl.playerStateMachine.EndExternalAction(true);
		thisCollider.enabled = true;
		actionMark.SetActive(true);
	}

    public void Main()
    {
    }
}
