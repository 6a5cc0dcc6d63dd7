/*
 * Tracks a levelled power meter. The value accumulates toward maxValue, overflow turns into levels
 * up to maxLevel, and ConsumePower spends whole levels. Because this is a struct, the mutating
 * methods change only the variable they are called through, and copies held elsewhere do not see
 * the change.
 */
using UnityEngine;

public struct BattlePower
{
    public BattlePower(int maxLevel, int maxValue, int currentLevel, float currentValue)
    {
        this.maxLevel = maxLevel;
        this.maxValue = maxValue;
        this.currentLevel = currentLevel;
        this.currentValue = currentValue;
    }

    public int MaxLevel
    {
        get
        {
            return maxLevel;
        }
    }

    public int MaxValue
    {
        get
        {
            return maxValue;
        }
    }

    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }

    public float CurrentValue
    {
        get
        {
            return currentValue;
        }
    }

    public void IncreasePower(float value)
    {
        currentValue += value;

        // Example with maxValue 100, maxLevel 3 and level 0: adding 250 gives level 2 with value
        // 50. Once level reaches maxLevel, the value is pinned to maxValue and the loop stops.
        while (currentValue >= maxValue)
        {
            if (currentLevel < maxLevel)
            {
                currentLevel++;
                currentValue -= maxValue;
            }

            if (currentLevel >= maxLevel)
            {
                currentValue = maxValue;
                break;
            }
        }
    }

    public void ConsumePower(int level)
    {
        // Asking for more levels than are held does nothing. A meter pinned at maxValue by
        // reaching max level is reset to 0 after spending.
        if (currentLevel >= level)
        {
            currentLevel -= level;
            if (currentValue >= maxValue)
            {
                currentValue = 0;
            }
        }
    }
    
    private int maxValue;
    private int maxLevel;
    private int currentLevel;
    private float currentValue;
}
