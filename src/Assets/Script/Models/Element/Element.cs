/// <summary>
/// Element of a monster or an opponent.
/// Declared in ElementHelper's index order (Neutral = 0 ... Ice = 8).
/// </summary>
public enum Element
{
	Neutral = 0,
	Fire = 1,
	Air = 2,
	Earth = 3,
	Water = 4,
	Lightning = 5,
	Magma = 6,
	Grass = 7,
	Ice = 8
}
