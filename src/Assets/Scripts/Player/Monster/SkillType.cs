/// <summary>
/// Kind of skill, which decides its sound and the buff it applies.
/// </summary>
public enum SkillType
{
	Burn,
	Burst,
	Slow,
	Confuse,
	Stun,
	Paralyze,
	Poison,
	Freeze,
	Dark,
	Neutral
}
