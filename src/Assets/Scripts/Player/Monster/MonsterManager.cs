/*
 * Singleton that owns the player's monster collection and the three party slots, loads both from
 * PlayerPrefsManager and writes them back after each change. Monsters in party slots are the
 * active ones whose stats advance with time. SetActiveMonster and RemoveMonster keep IsActive, the
 * slots and the saved data in step. CommitMonster writes a monster's projected stats back before
 * saving it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonsterManager
{
    public const int ACTIVE_MONSTER_COUNT = 3;

    /// <summary>
    /// Created by the static initializer, so loading happens when the class is first touched.
    /// </summary>
    public static readonly MonsterManager Instance = new MonsterManager();

    private List<Monster> monsterList;
    private Monster[] activeMonsters;

    private MonsterManager()
    {
        MonsterManagerRefresh();
    }

    public void MonsterManagerRefresh()
    {
        activeMonsters = new Monster[ACTIVE_MONSTER_COUNT];
        monsterList = PlayerPrefsManager.GetMonsterList();


        // With no saved monsters, seeds the collection from the first three configured predefined
        // monsters and makes them the party; the configured list needs at least three entries.
        if (monsterList.Count == 0)
        {
            PredefinedMonster[] initMonsterDataList = GameConfig.instance.initialMonsterDataList;
            for (int i = 0; i < ACTIVE_MONSTER_COUNT; i++)
            {
                Monster mon = AddMonster(initMonsterDataList[i]);
                mon.InitMon(true);
                activeMonsters[i] = mon;
            }
            CommitActiveMonsters();
        }
        else
        {
            // Slots whose saved id matches no monster stay null; activeMonIds must hold at least
            // three ids.
            string[] activeMonIds = PlayerPrefsManager.GetActiveMonsterIds();
            for (int i = 0; i < ACTIVE_MONSTER_COUNT; i++)
            {
                Monster mon = monsterList.Find(x => x.MonsterId == activeMonIds[i]);
                if (mon != null) mon.InitMon(true);
                activeMonsters[i] = mon;
            }
        }
    }


    public Monster AddMonster(string monsterTypeId)
    {
        Monster monster = MonsterFactory.CreateMonster(monsterTypeId);
        monsterList.Add(monster);
        CommitMonsterList();
        CommitMonster(monster);
        return monster;
    }

    public Monster AddMonster(PredefinedMonster monData)
    {
        Monster monster = MonsterFactory.CreateMonster(monData);
        monsterList.Add(monster);
        CommitMonsterList();
        CommitMonster(monster);
        return monster;
    }

    /// <summary>
    /// Clears every slot that held the monster and saves the slots after each one.
    /// </summary>
    public void RemoveMonster(Monster monster)
    {
        if (monsterList.Contains(monster))
        {
            monsterList.Remove(monster);
            CommitMonsterList();
            PlayerPrefsManager.RemoveMonster(monster.MonsterId);

            for (int i = 0; i < ACTIVE_MONSTER_COUNT; i++)
            {
                if (activeMonsters[i] == monster)
                {
                    activeMonsters[i] = null;
                    CommitActiveMonsters();
                }
            }
        }
    }

    public List<Monster> GetMonsterList()
    {
        // Returns a copy so callers cannot change the collection; GetActiveMonsters, by contrast,
        // returns the live slot array.
        return new List<Monster>(monsterList);
    }

    /// <summary>
    /// Ignores monsters not in the collection. UpdateStats runs first so the saved values include
    /// progress up to now.
    /// </summary>
    public void CommitMonster(Monster monster)
    {
        if (monsterList.Contains(monster))
        {
            monster.UpdateStats();
            PlayerPrefsManager.SetMonster(monster);
        }
    }

    public Monster[] GetActiveMonsters()
    {
        return activeMonsters;
    }

    /// <summary>
    /// Out-of-range positions and reassigning the same monster do nothing. The new monster is
    /// activated before it takes the slot, and the displaced monster stays active only if it still
    /// fills another slot.
    /// </summary>
    public void SetActiveMonster(Monster monster, int position)
    {
        if (position >= 0 && position < ACTIVE_MONSTER_COUNT)
        {
            Monster prevMon = activeMonsters[position];
            if (monster != prevMon)
            {
                monster.IsActive = true;
                CommitMonster(monster);

                activeMonsters[position] = monster;
                CommitActiveMonsters();

                if (prevMon != null)
                {
                    prevMon.IsActive = activeMonsters.Contains(prevMon);
                    CommitMonster(prevMon);
                }
            }
        }
    }

    /// <summary>
    /// Picks the highest UseCount and breaks ties by Level. Among monsters equal on both, the one
    /// in the earliest party slot wins, otherwise the first in sorted order. Expects at least one
    /// monster, since favMons[0] throws on an empty list.
    /// </summary>
    public Monster GetFavouriteMonster()
    {
        Monster result = null;
        List<Monster> favMons = monsterList.OrderByDescending(x => x.UseCount).ThenByDescending(x => x.Level).ToList();
        int topUseCount = favMons[0].UseCount;
        int topLevel = favMons[0].Level;
        favMons = favMons.Where(x => x.UseCount == topUseCount && x.Level == topLevel).ToList();

        for (int i = 0; i < ACTIVE_MONSTER_COUNT; i++)
        {
            if (favMons.Contains(activeMonsters[i]))
            {
                result = activeMonsters[i];
                break;
            }
        }

        if (result == null)
		{
            result = favMons[0];
		}

        return result;
    }

    /// <summary>
    /// Refreshes the projected stats of party monsters without committing them.
    /// </summary>
    public void InvalidateActiveMonsters()
    {
        foreach (var mon in activeMonsters) {
            if (mon != null) {
                mon.UpdateCurrentStats();
            }
        }
    }

    private void CommitActiveMonsters()
    {
        PlayerPrefsManager.SetActiveMonsters(activeMonsters);
    }

    private void CommitMonsterList()
    {
        PlayerPrefsManager.SetMonsterList(monsterList);
    }
}
