/// <summary>
/// Gender of the player. Stored as "0" (Female), "1" (Male), "2" (Undefined).
/// </summary>
public enum Gender
{
	Female = 0,
	Male = 1,
	Undefined = 2
}
