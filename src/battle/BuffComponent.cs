/*
 * Runs one buff on a BattleMonster. The buff can end after a duration, after a count of the
 * monster's actions, or both, and can fire an effect at a fixed interval. Init stores the
 * parameters and resets the clocks. Update then checks the interval and the duration each frame
 * until the buff ends, while the monster's OnAction event counts actions. OnBuffEffect fires on
 * each interval tick and OnBuffEnd fires when the buff ends; both handlers receive this component.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BattleMonster))]
public class BuffComponent : MonoBehaviour 
{
    public Action<BuffComponent> OnBuffEnd = null;
    public Action<BuffComponent> OnBuffEffect = null;

    private BuffType buffType;
    private float value;
    private float duration; // in seconds
    private int attackCount; // will be effective only if this value is not 0
    private float interval; // in seconds, will be effective only if this value is not 0
	private string effectPath;

    private float startTime;
    private float lastTime;
    private int currentCount;
    private bool isEnded = false;

    public BuffType BuffType { get { return buffType; } }
    public float Value { get { return value; } }
    public float Duration { get { return duration; } }
    public float AttackCount { get { return attackCount; } }
    public float Interval { get { return interval; } }
    public string EffectPath { get { return effectPath; } }

    void Update()
    {
        if (!isEnded) {
            ProcessBuff();
        }
    }

	void OnDestroy () 
	{
		GetComponent<BattleMonster>().OnAction -= ProcessMonAction;
	}
	
    public void Init(BuffType buffType, float value, float duration, int attackCount, float interval, string effectPath)
    {
    	this.buffType = buffType;
    	this.value = value;
    	this.duration = duration;
    	this.attackCount = attackCount;
    	this.interval = interval;
		this.effectPath = effectPath;
		
		startTime = Time.time;
		lastTime = Time.time;
		currentCount = 0;
		isEnded = false;
		
		if(attackCount > 0)
		{
			// Removing before adding leaves a single subscription when Init is called again on the
			// same component.
			GetComponent<BattleMonster>().OnAction -= ProcessMonAction;
			GetComponent<BattleMonster>().OnAction += ProcessMonAction;
		}
    }
    
    private void ProcessBuff()
	{
		if(interval > 0)
		{
			ProcessBuffInterval();
		}
		
		// A duration of 0 disables the time limit, and an attackCount of 0 disables the action
		// limit; with both at 0 the buff never ends by itself.
		if(duration > 0)
		{
			ProcessTimeBuffEnd();
		}
	}
	
	private void ProcessBuffInterval()
	{
		if(Time.time - lastTime >= interval)
		{
			// Advancing lastTime by interval, rather than setting it to now, keeps ticks on a
			// fixed grid. After a long frame, the missed ticks fire one per frame until the buff
			// catches up.
			lastTime += interval;
			DispatchEvent(OnBuffEffect);
		}
	}
    
    private void ProcessTimeBuffEnd()
    {
		if(Time.time - startTime > duration)
		{
			EndBuff();
		}
	}
	
	private void ProcessMonAction()
	{
		currentCount++;

		if(currentCount >= attackCount)
		{
			EndBuff();
		}
	}
    
    private void EndBuff()
    {
		// Setting isEnded stops Update from processing the buff; the component itself is not
		// destroyed here.
		isEnded = true;
    	GetComponent<BattleMonster>().OnAction -= ProcessMonAction;
	    DispatchEvent(OnBuffEnd);
    }

    private void DispatchEvent(Action<BuffComponent> eventAction)
    {
		if(eventAction != null)
		{
			eventAction(this);
		}
	}
}
