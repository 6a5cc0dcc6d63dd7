/// <summary>
/// Reports whether a buff type may stack; only DamageOverTimeStackable does.
/// </summary>
public static class BuffHelper
{
	public static bool IsStackable(BuffType buffType)
	{
		bool isStackable = false;
		
		if(buffType == BuffType.DamageOverTimeStackable)
		{
			isStackable = true;
		}
		
		return isStackable;
	}
}
