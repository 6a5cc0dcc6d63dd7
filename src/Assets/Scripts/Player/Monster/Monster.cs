/*
 * Models one owned monster whose level, experience and hunger advance with elapsed server time
 * while it is active. The stored values (level, exp, hunger, lastUpdateTime) are kept apart from
 * the derived current* values. UpdateCurrentStats projects the stored values forward to now, the
 * throttled getters read that projection, and UpdateStats writes it back into the stored fields.
 * Feeding, experience gain and the IsActive setter write back first, so idle progress is counted
 * under the old values. Static data comes from MonsterType, and derived stats and artifact bonuses
 * read the projected level.
 */
using UnityEngine;
using System;

public class Monster
{
    private readonly string monsterId;
    private string typeId;
    private int level;
    private float exp;
    private float hunger;
    private DateTime lastUpdateTime;
    private string monName;
    private int useCount;
    private string artifactId;
    private DateTime creationTime;

    private MonsterType monsterType;
    private Skill skill;
    private int maxExp;
    private bool isActive;
    private Artifact artifact;
    private DateTime currentUpdateTime;

    /// <summary>
    /// Looks up type, skill and artifact in their databases. An unknown typeId leaves monsterType
    /// and skill null, which makes the time-based updates inert. The current* fields start as
    /// copies of the stored values and currentUpdateTime equals lastUpdateTime, so the first getter
    /// call recomputes.
    /// </summary>
    public Monster(string monsterId, string typeId, int level, float exp, float hunger, DateTime lastUpdateTime, string monName, int useCount, string artifactId, DateTime creationTime)
    {
        this.monsterId = monsterId;
        this.typeId = typeId;
        this.level = level;
        this.exp = exp;
        this.hunger = hunger;
        this.lastUpdateTime = lastUpdateTime;
        this.monName = monName;
        this.useCount = useCount;
        this.artifactId = artifactId;
        this.creationTime = creationTime;

        this.monsterType = MonsterDatabase.GetMonsterType(typeId);
        this.maxExp = LevelManager.GetMonsterMaxExp(level);
        if (monsterType != null)
        {
            this.skill = SkillManager.GetSkill(monsterType.skillId);
        }
        this.artifact = ItemDatabase.GetItemType(artifactId) as Artifact;
        this.currentLevel = level;
        this.currentHunger = hunger;
        this.currentExp = exp;
        this.currentMaxExp = this.maxExp;
        this.currentUpdateTime = lastUpdateTime;
    }

    /// <summary>
    /// Only sets the flag and does not reset lastUpdateTime as the IsActive setter does, so time
    /// since the stored lastUpdateTime still accrues on the next update.
    /// </summary>
    public void InitMon(bool isActive)
    {
        this.isActive = isActive;
    }
    
    /// <summary>
    /// Reading Level first projects idle progress, so the new level is one above the projected
    /// level. Exp restarts at 0, hunger refills to the new type's maximum, the clock restarts at
    /// now, and the current* copies are synced so getters agree immediately.
    /// </summary>
    public void Evolve(MonsterType monsterType)
    {
        level = Level + 1;
        this.monsterType = monsterType;
        this.typeId = monsterType.typeId;
        this.exp = 0;
        this.maxExp = LevelManager.GetMonsterMaxExp(level);
        this.hunger = monsterType.hunger;
        this.skill = SkillManager.GetSkill(monsterType.skillId);
        this.lastUpdateTime = ServerTimeCache.UtcNow;
        this.monName = monsterType.monName;

        this.currentLevel = level;
        this.currentHunger = hunger;
        this.currentExp = exp;
        this.currentMaxExp = this.maxExp;
        this.currentUpdateTime = lastUpdateTime;
    }

    /// <summary>
    /// Commits the projection. Afterwards lastUpdateTime is the moment of computation, so the same
    /// idle span is not counted twice. Inactive or typeless monsters are left unchanged.
    /// </summary>
    public void UpdateStats()
    {
        if (this.isActive)
        {
            if (this.monsterType != null)
            {
                UpdateCurrentStats();
                this.hunger = currentHunger;
                this.exp = currentExp;
                this.maxExp = currentMaxExp;
                this.level = currentLevel;
                this.lastUpdateTime = currentUpdateTime;
            }
        }
    }

    /// <summary>
    /// Projected values returned by the getters; they equal the stored values until
    /// UpdateCurrentStats runs and belong to the moment in currentUpdateTime.
    /// </summary>
    float currentHunger;
    float currentExp;
    int currentMaxExp;
    int currentLevel;

                    // Note: useful if updating too frequently for getters.
    private void TryUpdateCurrentStats() {
        // Recomputes only when more than 10 ms have passed since the last projection, so several
        // getters read in a row share one computation.
        if ((ServerTimeCache.UtcNow - currentUpdateTime).TotalMilliseconds > 10) {
            UpdateCurrentStats();
        }
    }

    /// <summary>
    /// Projects the stored stats to now without changing them, so repeated calls start from the
    /// same base. Hunger drops one point per hungerDegenTime seconds, and exp grows by expPerSecond
    /// only for as long as hunger lasts.
    /// </summary>
    public void UpdateCurrentStats()
    {
    	if (this.isActive) {
        	if (this.monsterType != null) {
                currentUpdateTime = ServerTimeCache.UtcNow;
            	float idleSeconds = (float)(currentUpdateTime - this.lastUpdateTime).TotalSeconds;
            	float hungerLost = idleSeconds / GameConfig.instance.hungerDegenTime;
            
            	// Example: hunger 10, hungerDegenTime 60 and 900 idle seconds give hungerLost 15 >
            	// 10, so hunger ends at 0 and only 600 seconds count toward exp.
            	if (hungerLost > this.hunger)
            	{
	                idleSeconds = this.hunger * GameConfig.instance.hungerDegenTime;
	                currentHunger = 0;
            	}
            	else
            	{
                	currentHunger = this.hunger - hungerLost;
            	}
            
           	 	currentLevel = level;
            	currentMaxExp = LevelManager.GetMonsterMaxExp(currentLevel);
            	currentExp = this.exp + idleSeconds * GameConfig.instance.expPerSecond;
            
            	// Carries overflow across levels: level 5 with maxExp 100 and exp 250 becomes
            	// level 6 with 150, then, if level 6 needs 120, level 7 with 30. At LevelLimit exp
            	// is clamped to maxExp, which is the state CanEvolve checks.
            	while (currentExp >= currentMaxExp) {
                	if (currentLevel < LevelLimit) {
                    	currentLevel++;
                    	currentExp -= currentMaxExp;
                    	currentMaxExp = LevelManager.GetMonsterMaxExp(currentLevel);
                	}
                	else {
                    	currentExp = currentMaxExp;
                    	break;
                	}
            	}
        	}
    	}
    }

    /// <summary>
    /// Writes idle progress back first, so the elapsed time is charged against the old hunger
    /// before feeding. Hunger already at or above MaxHunger is left as is; otherwise it is raised
    /// and capped, e.g. 8 + 5 with MaxHunger 10 gives 10.
    /// </summary>
    public void IncreaseHunger(int value)
    {
        if (this.monsterType != null)
        {
            this.UpdateStats();
            if (this.hunger < MaxHunger)
            {
                this.hunger += value;
                if (this.hunger > MaxHunger)
                {
                    this.hunger = MaxHunger;
                }
            }
            // Syncs the projection so Hunger shows the feed at once.
            currentHunger = this.hunger;
        }
    }

    /// <summary>
    /// Same write-back-then-apply order as IncreaseHunger, running the level-up loop of
    /// UpdateCurrentStats on the stored fields; at LevelLimit any extra exp is dropped by clamping
    /// to maxExp.
    /// </summary>
    public void IncreaseExp(int value)
    {
        if (this.monsterType != null)
        {
            this.UpdateStats();
            this.exp += value;

            while (this.exp >= this.maxExp)
            {
                if (this.level < LevelLimit)
                {
                    this.level++;
                    this.exp -= this.maxExp;
                    this.maxExp = LevelManager.GetMonsterMaxExp(this.level);
                }
                else
                {
                    this.exp = this.maxExp;
                    break;
                }
            }
            // Mirrors the result into the current* fields so getters show it without waiting for
            // the 10 ms throttle.
            this.currentExp = this.exp;
            this.currentMaxExp = this.maxExp;
            this.currentLevel = this.level;
        }
    }

    /// <summary>
    /// True only for a typed monster whose projected level has reached LevelLimit with exp full,
    /// which after clamping means exp equals maxExp.
    /// </summary>
    public bool CanEvolve()
    {
        if (this.monsterType != null)
        {
            TryUpdateCurrentStats();
            if (currentExp >= currentMaxExp && currentLevel >= LevelLimit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A type with an empty evolveIdList is a final form; an unknown type reports false.
    /// </summary>
    public bool IsEvolveMax()
    {
        if (this.monsterType != null)
        {
            return monsterType.evolveIdList.Length == 0;
        }
        return false;
    }

    public string MonsterId { get { return monsterId; } }

    public string TypeId { get { return typeId; } }

	public MonsterType MonsterType { get { return monsterType; } }

    /// <summary>
    /// Type-derived properties fall back to 0, Element.Neutral or an empty string when the type is
    /// unknown.
    /// </summary>
    public int BaseId { get { return monsterType != null ? monsterType.baseId : 0; } }

    public int Tier { get { return this.monsterType != null ? this.monsterType.tier : 0; } }

    public Element ElementType { get { return this.monsterType != null ? this.monsterType.element : Element.Neutral; } }

    public string MonsterPath { get { return this.monsterType != null ? this.monsterType.monsterPath : string.Empty; } }

    public int MaxHunger { get { return this.monsterType != null ? this.monsterType.hunger : 0; } }

    /// <summary>
    /// Stats grow linearly with each level above the type's startingLevel and use the projected
    /// Level, e.g. hp 100 and hpPotential 5 at level 8 from start 5 give 115; the cast truncates
    /// fractions.
    /// </summary>
    public int Hp { get { return monsterType != null ? (int)(monsterType.hp + (monsterType.hpPotential * (Level - monsterType.startingLevel))) : 0; } }

    public float Attack { get { return monsterType != null ? monsterType.attack + (monsterType.attackPotential * (Level - monsterType.startingLevel)) : 0; } }

    public float Defense { get { return monsterType != null ? monsterType.defense + (monsterType.defensePotential * (Level - monsterType.startingLevel)) : 0; } }

    /// <summary>
    /// The artifact bonus is a flat value plus a percentage of the base stat, e.g. hpValue 20 and
    /// hpPercent 0.1 on Hp 115 give 31.5, truncated to 31.
    /// </summary>
    public int BonusHp {
        get {
            float bonus = 0;
            if (artifact != null && monsterType != null)
            {
                bonus += artifact.hpValue;
                bonus += (Hp * artifact.hpPercent);
            }
            return (int)bonus;
        }
    }

    public float BonusAttack {
        get {
            float bonus = 0;
            if (artifact != null && monsterType != null)
            {
                bonus += artifact.atkValue;
                bonus += (Attack * artifact.atkPercent);
            }
            return bonus;
        }
    }

    public float BonusDefense {
        get {
            float bonus = 0;
            if (artifact != null && monsterType != null)
            {
                bonus += artifact.defValue;
                bonus += (Defense * artifact.defPercent);
            }
            return bonus;
        }
    }

    public int LevelLimit { get { return this.monsterType != null ? this.monsterType.levelLimit : 0; } }

    public string Description { get { return this.monsterType != null ? this.monsterType.description : string.Empty; } }

    /// <summary>
    /// Level, Exp, MaxExp and Hunger return the throttled projection, so they keep changing while
    /// the monster is active even when nothing is committed.
    /// </summary>
    public int Level { get { TryUpdateCurrentStats(); return currentLevel; } }

    public float Exp { get { TryUpdateCurrentStats(); return currentExp; } }

    public int MaxExp { get { TryUpdateCurrentStats(); return currentMaxExp; } }

    public float Hunger { get { TryUpdateCurrentStats(); return currentHunger; } }

    public Skill MonsterSkill { get { return this.skill; } }

    /// <summary>
    /// Setting this moves the starting point of the next projection.
    /// </summary>
    public DateTime LastUpdateTime { get { return lastUpdateTime; } set { lastUpdateTime = value; } }

    public string MonsterName { get { return this.monName; } }

    public int UseCount { get { return this.useCount; } set { this.useCount = value; } }

    public bool IsActive
    {
        get
        {
            return this.isActive;
        }
        set
        {
            // Deactivating writes accrued progress back while the flag is still true, because
            // UpdateStats does nothing for inactive monsters.
            if (this.isActive && !value)
            {
                this.UpdateStats();
                this.isActive = value;
            }
            else if (!this.isActive && value)
            {
                // Activating restarts the clock at now, so time spent inactive earns no exp and
                // costs no hunger; a typeless monster stays inactive.
                if (this.monsterType != null)
                {
                    this.lastUpdateTime = ServerTimeCache.UtcNow;
                    this.currentUpdateTime = this.lastUpdateTime;
                    this.isActive = value;
                }
            }
        }
    }

    public Artifact ArtifactEquipped { get { return this.artifact; } set { this.artifact = value; } }

    public DateTime CreationTime { get { return this.creationTime; } set { this.creationTime = value; } }
}
