/*
 * Builds Monster instances from three sources: a bare type id for a new monster, a saved
 * MonsterData snapshot, or a configured PredefinedMonster. New monsters get a fresh id from
 * PlayerPrefsManager and take the current server time as both last-update and creation time, so
 * they start with no idle time.
 */
using UnityEngine;
using System;

public static class MonsterFactory
{
    /// <summary>
    /// Returns null for an unknown type. Otherwise the monster starts at the type's startingLevel
    /// with 0 exp, full hunger, no uses and no artifact.
    /// </summary>
    public static Monster CreateMonster(string typeId)
    {
        MonsterType monsterType = MonsterDatabase.GetMonsterType(typeId);

        if (monsterType == null)
        {
            return null;
        }

        DateTime normalizedTime = ServerTimeCache.UtcNow;

        return new Monster(
            GetNextMonsterId(),
            typeId,
            monsterType.startingLevel,
            0,
            monsterType.hunger,
            normalizedTime,
            monsterType.monName,
            0,
            null,
            normalizedTime);
    }

    /// <summary>
    /// Restores a saved monster as it was, keeping its id and stored time so that offline time is
    /// projected on the next update; no type check is made.
    /// </summary>
    public static Monster CreateMonster(MonsterData monData)
    {
        return new Monster(
            monData.instanceId,
            monData.typeId,
            monData.level,
            monData.exp,
            monData.hunger,
            monData.time,
            monData.name,
            monData.useCount,
            monData.artifactId,
            monData.creationTime);
    }

    public static Monster CreateMonster(PredefinedMonster monData)
    {
        MonsterType monsterType = MonsterDatabase.GetMonsterType(monData.typeId);

        if (monsterType == null)
        {
            return null;
        }

        DateTime normalizedTime = ServerTimeCache.UtcNow;

        return new Monster(
            GetNextMonsterId(),
            monData.typeId,
            monData.level,
            monData.exp,
            monData.hunger,
            normalizedTime,
            monsterType.monName,
            monData.useCount,
            monData.artifactId,
            normalizedTime);
    }

    /// <summary>
    /// For example, counter 42 gives "mi00042"; numbers over 99999 simply get more digits.
    /// </summary>
    private static string GetNextMonsterId()
    {
        return "mi" + PlayerPrefsManager.GetNextMonNum().ToString("00000");
    }
}
