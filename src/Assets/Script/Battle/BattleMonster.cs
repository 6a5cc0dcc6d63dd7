/*
 * Holds one monster's battle stats and timed buffs, and turns hit-point changes into a death
 * event. Init must run first, because it creates the buff list that AddBuff, the buff queries and
 * Die all use. Buffs live as BuffComponent components on the same GameObject. Their end and effect
 * callbacks come back through ProcessBuffEnd and ProcessBuffEffect, which raise OnBuffEnd and
 * OnBuffEffect again for listeners. Dropping CurrentHp to zero or below marks the monster dead and
 * clears its buffs at once, while OnDie is raised later, from the next LateUpdate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BattleMonster : MonoBehaviour
{
	/// <summary>
	/// Raised from LateUpdate, once per death, with this monster as the argument.
	/// </summary>
	public Action<BattleMonster> OnDie;
	/// <summary>
	/// Raised by both PerformAttack and PerformSkill, so listeners can't tell the two apart from
	/// the event alone.
	/// </summary>
	public Action OnAction;
	public Action<BuffComponent> OnBuffEffect;
	public Action<BuffComponent> OnBuffEnd;
	
	private float currentHp;
	private int maxHp;
	private float attack;
	private float defense;
	private Element elementType;
	private Skill skill;
	
	private bool isDead;
	/// <summary>
	/// Set by Die and cleared by LateUpdate after OnDie is raised, so the event fires at the end of
	/// the frame rather than inside the CurrentHp setter.
	/// </summary>
	private bool isDeadDispatch;
	private List<BuffComponent> buffComList;
	
	public float CurrentHp
	{
		get {
			return currentHp;
		}
		// Clamps to the range 0 to maxHp. For example, with maxHp 100, setting -15 stores 0 and
		// calls Die, and setting 130 stores 100. Die is guarded, so setting zero again does
		// nothing more.
		set
		{
			currentHp = value;

			if (currentHp <= 0)
			{
				currentHp = 0;
				Die();
			}
			else if (currentHp > maxHp)
			{
				currentHp = maxHp;
			}
		}
	}
	
	public int MaxHp
	{
		get {
			return maxHp;
		}
		set {
			maxHp = value;
		}
	}
	
	public float Attack
	{
		get {
			return attack;
		}
		set {
			attack = value;
		}
	}
	
	public float Defense
	{
		get {
			return defense;
		}
		set {
			defense = value;
		}
	}
	
	public Element ElementType
	{
		get {
			return elementType;
		}
	}
	
	public Skill Skill
	{
		get {
			return skill;
		}
	}
	
	public bool IsDead
	{
		get {
			return isDead;
		}
	}

	/// <summary>
	/// Writes currentHp directly, skipping the clamp and Die, so Init with hp 0 leaves a monster
	/// that is not dead until CurrentHp is next set.
	/// </summary>
	public void Init (int hp, float attack, float defense, Element elementType, Skill skill)
	{
		this.maxHp = hp;
		this.currentHp = hp;
		this.attack = attack;
		this.defense = defense;
		this.elementType = elementType;
		this.skill = skill;
		this.buffComList = new List<BuffComponent>();
	}

	/// <summary>
	/// Ignored once dead. For a non-stackable type, every existing buff of that type is removed
	/// first, so only the new one remains; stackable types are added alongside.
	/// </summary>
	public void AddBuff(BuffType buffType, float value, float duration, int attackCount, float interval, string effectPath)
	{
		if(!isDead)
		{
			if(!BuffHelper.IsStackable(buffType))
			{
				RemoveBuff(buffType);
			}

			BuffComponent buffCom = gameObject.AddComponent<BuffComponent>();
			buffCom.Init (buffType, value, duration, attackCount, interval, effectPath);
			buffCom.OnBuffEnd += ProcessBuffEnd;
			buffCom.OnBuffEffect += ProcessBuffEffect;
			buffComList.Add(buffCom);
		}
	}
	
	public void RemoveBuff(BuffType buffType)
	{
		// FindAll returns a separate list, so buffComList can change inside the loop without
		// disturbing the iteration.
		List<BuffComponent> removeList = buffComList.FindAll(x => x.BuffType == buffType);
		for(int i = removeList.Count-1; i >= 0; i--)
		{
			BuffComponent buffCom = removeList[i];
			buffComList.Remove(buffCom);
			Destroy(buffCom);
		}
	}

	public bool ContainsBuff(BuffType buffType)
	{
		return buffComList.Any(x => x.BuffType == buffType);
	}

	public List<BuffComponent> GetBuffs(BuffType buffType)
	{
		return buffComList.FindAll(x => x.BuffType == buffType);
	}
	
	/// <summary>
	/// CanAttack and IsDisabled both come down to whether a Stun buff is present; CanUseSkill also
	/// needs a skill to be set.
	/// </summary>
	public bool CanAttack()
	{
		return !buffComList.Any(x => x.BuffType == BuffType.Stun);
	}
	
	public bool CanUseSkill()
	{
		return skill != null && !buffComList.Any(x => x.BuffType == BuffType.Stun);
	}
	
	public bool IsDisabled()
	{
		return buffComList.Any(x => x.BuffType == BuffType.Stun);
	}

	public void PerformAttack()
	{
		if(OnAction != null)
		{
			OnAction();
		}
	}
	
	public void PerformSkill()
	{
		if(OnAction != null)
		{
			OnAction();
		}
	}
	
	/// <summary>
	/// Raising OnDie here, once, keeps listeners from running in the middle of the HP change that
	/// caused the death.
	/// </summary>
	private void LateUpdate()
	{
		if(isDeadDispatch == true)
		{
			isDeadDispatch = false;
			if(OnDie != null)
			{
				OnDie(this);
			}
		}
	}
	
	/// <summary>
	/// Listeners see the buff before it leaves the list and its component is destroyed.
	/// </summary>
	private void ProcessBuffEnd(BuffComponent buffCom)
	{
		if(OnBuffEnd != null)
		{
			OnBuffEnd(buffCom);
		}
		buffComList.Remove(buffCom);
		Destroy(buffCom);
	}
	
	private void ProcessBuffEffect(BuffComponent buffCom)
	{
		if(OnBuffEffect != null)
		{
			OnBuffEffect(buffCom);
		}
	}
	
	private void ClearBuffList()
	{
		for(int i = buffComList.Count-1; i >= 0; i--)
		{
			Destroy(buffComList[i]);
		}
		buffComList.Clear();
	}
	
	/// <summary>
	/// Buffs are cleared at the moment of death, so the stun checks report false for a dead
	/// monster.
	/// </summary>
	private void Die()
	{
		if(!isDead) 
		{
			isDead = true;
			isDeadDispatch = true;
			ClearBuffList();
		}
	}
	
	public override string ToString ()
	{
		return string.Format ("[BattleMonster: CurrentHp={0}, MaxHp={1}, Attack={2}, Defense={3}, ElementType={4}, Skill={5}, IsDead={6}]", 
		                       CurrentHp, MaxHp, Attack, Defense, ElementType, Skill, IsDead);
	}
}
