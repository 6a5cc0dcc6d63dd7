/*
 * Static lookup over every MonsterType asset in Resources under Data/MonsterData, loaded once when
 * the class is first used.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class MonsterDatabase
{
    private static readonly MonsterType[] monsterTypeList;

    static MonsterDatabase()
    {
        monsterTypeList = Resources.LoadAll<MonsterType>("Data/MonsterData");
    }

    /// <summary>
    /// Linear search that returns the first type with a matching typeId, or null.
    /// </summary>
    public static MonsterType GetMonsterType(string typeId)
    {
		return Array.Find(monsterTypeList, delegate(MonsterType x) {
			return x.typeId == typeId;
		});
    }

    public static MonsterType[] GetMonsterTypesByTier(int tier)
    {
        return Array.FindAll(monsterTypeList, x => x.tier == tier);
    }

    /// <summary>
    /// Expects a known typeId, because an unknown one makes monsterType null. Ids in evolveIdList
    /// that match no asset add null entries.
    /// </summary>
    public static List<MonsterType> GetEvolveMonsterTypes(string typeId)
    {
        MonsterType monsterType = GetMonsterType(typeId);

        List<MonsterType> result = new List<MonsterType>();

        foreach (string id in monsterType.evolveIdList)
        {
            result.Add(GetMonsterType(id));
        }

        return result;
    }
}
