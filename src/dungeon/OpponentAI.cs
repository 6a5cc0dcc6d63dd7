/*
 * Schedules an opponent's actions from a repeating routine of attack and skill steps, timed by a
 * CustomTime component that can be paused or time-scaled. Init must run before StartAI, because it
 * loads the routine, finds the BattleMonster and adds a CustomTime if one is missing. After
 * StartAI, each frame checks whether the current step's interval has passed. If it has and the
 * monster allows the action, the matching event fires and the routine moves to the next step with
 * a fresh timer.
 */
using UnityEngine;
using System;

/// <summary>
/// attack and skill behavior for opponent
/// </summary>
[RequireComponent(typeof(BattleMonster))]
public class OpponentAI : MonoBehaviour 
{
    public Action OnPerformAttack = null;
	public Action OnPerformSkill = null;

	private AttackType[] attackRoutine;
	private float attackSpeed;
	private float skillSpeed;
	
	private int attackIndex;
	private float attackTime;
	private float attackInterval;

	private bool isStarted = false;

	private BattleMonster mon;
	private CustomTime localTime;

	void Update () 
	{
		if(isStarted && !localTime.pause)
			UpdateOpponent();
	}
	
	/// <summary>
	/// initialize data
	/// </summary>
	public void Init(AttackType[] attackRoutine, float attackSpeed, float skillSpeed)
	{
		this.attackRoutine = attackRoutine;
		this.attackSpeed = attackSpeed;
		this.skillSpeed = skillSpeed;
		
		attackIndex = 0;
		attackInterval = GetAttackSpeed();

		mon = GetComponent<BattleMonster>(); 
		
		localTime = GetComponent<CustomTime>();
		if(localTime == null)
			localTime = gameObject.AddComponent<CustomTime>();
	}
	
	public void StartAI () 
	{
		// Calling StartAI again while running keeps the current timer instead of restarting it.
		if (isStarted == false)
		{
			isStarted = true;
			attackTime = localTime.time;
		}
	}
	
	public void StopAI () 
	{
		// Stopping does not reset attackIndex, so a later StartAI resumes the routine at the same
		// step with a fresh timer.
		isStarted = false;
	}
	
	public void PauseAI()
	{
		localTime.pause = true;
	}
	
	public void ResumeAI()
	{
		localTime.pause = false;
	}
	
	public void SetTimeScale(float timeScale)
	{
		localTime.timeScale = timeScale;
	}
	
	/// <summary>
	/// progress during attack interval
	/// </summary>
	public float GetAttackTimeProgress()
	{
		var value = 0f;
		
		if (isStarted)
		{
			// Example: with an interval of 2 and 1 time unit elapsed, progress is 0.5. The cap
			// holds it at 1 while the step is due but the monster cannot act.
			value = (localTime.time - attackTime) / attackInterval;
			if(value > 1)
			{
				value = 1;
			}
		}
		
		return value;
	}
	
	private void UpdateOpponent () 
	{
		if(localTime.time - attackTime >= attackInterval)
		{
			if (attackRoutine[attackIndex] == AttackType.Attack)
			{
				// If the monster cannot act, nothing advances and the check repeats every frame,
				// so a blocked step is delayed rather than skipped.
				if (mon.CanAttack())
				{
					PerformAttack();
					NextAction();
				}
			} else
			{
				if (mon.CanUseSkill())
				{
					PerformSkill();
					NextAction();
				}
			}
		}
	}
	
	/// <summary>
	/// Gives the interval for the step at attackIndex: attackSpeed for an Attack step, skillSpeed
	/// for any other step.
	/// </summary>
	private float GetAttackSpeed()
	{
		if(attackRoutine[attackIndex] == AttackType.Attack)
		{
			return attackSpeed;
		} else
		{
			return skillSpeed;
		}
	}
	
	private void NextAction()
	{
		attackIndex++;
		if (attackIndex >= attackRoutine.Length)
		{
			attackIndex = 0;
		}
		
		attackInterval = GetAttackSpeed();
		// The timer restarts when the action fires, not when it became due, so time spent waiting
		// on the monster lengthens the gap.
		attackTime = localTime.time;
	}
	
	private void PerformAttack()
	{
		if(OnPerformAttack != null)
		{
			OnPerformAttack();
		}
	}

    private void PerformSkill()
    {
		if (OnPerformSkill != null)
		{
			OnPerformSkill();
		}
	}
}
