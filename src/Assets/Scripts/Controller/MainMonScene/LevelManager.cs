/*
 * Looks up per-level values in the GameConfig tables for monster exp, player exp and the player
 * stamina cap. Each method treats level as 1-based and clamps any level at or past the table
 * length to the last entry: with a 10-entry table, level 12 reads index 9.
 */
using UnityEngine;

public static class LevelManager
{
    const int monLevelCap = 80;

    public static int GetMonsterMaxExp(int level)
    {
        if (level >= GameConfig.instance.monsterExpList.Length)
            level = GameConfig.instance.monsterExpList.Length;

        return GameConfig.instance.monsterExpList[level - 1];
    }

    public static int GetPlayerMaxExp(int level)
    {
        if (level >= GameConfig.instance.playerExpList.Length)
            level = GameConfig.instance.playerExpList.Length;

        return GameConfig.instance.playerExpList[level - 1];
    }

    public static int GetPlayerMaxStamina(int level)
    {
        if (level >= GameConfig.instance.staminaCapList.Length)
            level = GameConfig.instance.staminaCapList.Length;

        return GameConfig.instance.staminaCapList[level - 1];
    }
}
