/*
 * Runs a lift as a small state machine: each Update calls whichever phase method currentAction
 * holds, and each phase swaps the delegate when its timer runs out. StartAction locks the player
 * into an external animation and sends the lift from startPos to endPos. After a pause the lift
 * comes back, and the collider and action mark return so it can be used again.
 */
using Boo.Lang;
using System;
using UnityEngine;

	[Serializable]
	public class ARENAelevator : MonoBehaviour
	{
		public Transform elevator;

		public Transform startPos;

		public Transform endPos;

		public AnimationClip actionAnimation;

		public Collider thisCollider;

		public GameObject actionMark;

		public float moveTime;

		public float waitTime;

		public Timer moveTimer;

		public Timer waitTimer;

		[NonSerialized]
		public Action currentAction;

		public ARENAelevator()
		{
			moveTime = 2f;
			waitTime = 2f;
			// Starting in the idle phase means Update never invokes a null delegate.
			currentAction = new Action(this.Wait);
		}

		public virtual void Awake()
		{
			moveTimer = new Timer();
			waitTimer = new Timer();
		}

		public virtual void Wait()
		{
		}

		public virtual void StartAction(Transform owner)
		{
			NetLevelControl.playerStateMachine.ExternalAction(actionAnimation, actionAnimation.length, 0.1f, base.gameObject, true);
			NetLevelControl.playerStateMachine.RotateToOverTime(Quaternion.LookRotation(base.transform.position - owner.position), 0.3f);
			moveTimer.Reset();
			currentAction = new Action(this.Moving);
			// Turning off the collider and mark blocks a second StartAction while the lift is
			// away; MoveDown turns both back on.
			thisCollider.enabled = false;
			actionMark.SetActive(false);
		}

		public virtual void Moving()
		{
			if (moveTimer.Seconds() >= moveTime)
			{
				currentAction = new Action(this.WaitALittle);
				waitTimer.Reset();
				NetLevelControl.playerStateMachine.EndExternalAction(true);
			}
			else
			{
				// The Lerp fraction is elapsed seconds over moveTime, so 1 s into a 2 s move puts
				// the lift halfway.
				elevator.position = Vector3.Lerp(startPos.position, endPos.position, moveTimer.Seconds() / moveTime);
			}
		}

		public virtual void WaitALittle()
		{
			if (waitTimer.Seconds() > waitTime)
			{
				moveTimer.Reset();
				currentAction = new Action(this.MoveDown);
			}
		}

		public virtual void MoveDown()
		{
			if (moveTimer.Seconds() >= moveTime)
			{
				currentAction = new Action(this.Wait);
				thisCollider.enabled = true;
				actionMark.SetActive(true);
			}
			else
			{
				elevator.position = Vector3.Lerp(endPos.position, startPos.position, moveTimer.Seconds() / moveTime);
			}
		}

		public virtual void Update()
		{
			currentAction();
		}

		public virtual void Main()
		{
		}
	}
