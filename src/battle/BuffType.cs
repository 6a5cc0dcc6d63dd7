/// <summary>
/// Kind of buff (or debuff) a skill puts on a battle monster.
/// </summary>
public enum BuffType
{
	Confuse,
	DamageOverTime,
	DamageOverTimeStackable,
	Paralyze,
	Slow,
	Stun
}
