/*
 * Stores player progress and settings in Unity PlayerPrefs under fixed string keys, with a getter
 * and setter for each value. Numbers and strings are stored directly, and bools and gender are
 * folded into 1 or 0. Lists are flattened into delimited strings or passed to serializers.
 * Monsters are kept in two layers: each monster's serialized data sits under its own MonsterId as
 * key, and a comma-joined id list indexes them. For a monster to load again, both SetMonster and
 * SetMonsterList must have been called. Timestamps are written as round-trip "O" strings and read
 * back as UTC.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

public static class PlayerPrefsManagerBackup
{
    const string TIME_FORMAT = "O";
    const string KEY_NEXTMONNUM = "NextMonNum";
    const string KEY_MONIDLIST = "MonIdList";
    const string KEY_ACTIVEMONIDS = "ActiveMonIds";
    const string KEY_GOLD = "UserGold";
    const string KEY_LEVEL = "UserLevel";
    const string KEY_EXP = "UserExp";
    const string KEY_DIAMOND = "UserDiamond";
    const string KEY_STAMINA = "UserStamina";
    const string KEY_PLAYERNAME = "PlayerName";
    const string KEY_FOOD = "UserFood";
    const string KEY_MATLIST = "MaterialList";
    const string KEY_ARTLIST = "ArtifactList";
    const string KEY_UNLOCKDUNGEON = "UnlockDungeon";
    const string KEY_GachaponFreeGoldTime = "GachaponFreeGoldTime";
    const string KEY_GachaponFreeDiamondTime = "GachaponFreeDiamondTime";
    const string KEY_SOUNDON = "IsSoundOn";
    const string KEY_MUSICON = "IsMusicOn";

    const string KEY_FIRSTPLAYTIME = "FirstPlayTime";
    const string KEY_GENDER = "UserGender";
    const string KEY_TAPCOUNT = "UserTapCount";
    const string KEY_AVATARID = "AvatarId";
    const string KEY_TUTORIALPROGRESS = "TutorialProgress";
    const string KEY_VERSION = "Version";
    const string KEY_TIER_1 = "Tier_1";
    const string KEY_TIER_2 = "Tier_2";
    const string KEY_TIER_3 = "Tier_3";
    const string KEY_TIER_4 = "Tier_4";
    const string KEY_STAGE_100_COMPLETED = "Stage_100_Completed";

    /// <summary>
    /// Hands out sequential numbers and advances the stored counter on every call. With no saved
    /// key, the first call returns 1 and stores 2, and the next call returns 2 and stores 3. A
    /// number is used up even if the caller never uses it.
    /// </summary>
    public static int GetNextMonNum()
    {
        int result = 1;
        if (PlayerPrefs.HasKey(KEY_NEXTMONNUM))
        {
            result = PlayerPrefs.GetInt(KEY_NEXTMONNUM);
        }
        PlayerPrefs.SetInt(KEY_NEXTMONNUM, result + 1);
        return result;
    }

    public static List<Monster> GetMonsterList()
    {
        var monsterList = new List<Monster>();

        if (PlayerPrefs.HasKey(KEY_MONIDLIST))
        {
            // RemoveEmptyEntries means an empty stored list yields no ids at all, rather than one
            // empty id. Each id is then read as a key of its own that holds that monster's
            // serialized data.
            var monIds = PlayerPrefs.GetString(KEY_MONIDLIST).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var monId in monIds)
            {
                monsterList.Add(MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(PlayerPrefs.GetString(monId))));
            }
        }
        return monsterList;
    }
    /// <summary>
    /// Writes only the id index. Each monster's data must be saved separately through SetMonster.
    /// </summary>
    public static void SetMonsterList(List<Monster> monsterList)
    {
        PlayerPrefs.SetString(KEY_MONIDLIST, string.Join(",", monsterList.Select(x => x.MonsterId).ToArray()));
    }

    public static List<Item> GetMaterialList()
    {
        return ItemListSerializer.Deserialize(PlayerPrefs.GetString(KEY_MATLIST));
    }
    public static void SetMaterialList(List<Item> materialList)
    {
        PlayerPrefs.SetString(KEY_MATLIST, ItemListSerializer.Serialize(materialList));
    }

    public static List<Item> GetArtifactList()
    {
        return ItemListSerializer.Deserialize(PlayerPrefs.GetString(KEY_ARTLIST));
    }
    public static void SetArtifactList(List<Item> itemList)
    {
        PlayerPrefs.SetString(KEY_ARTLIST, ItemListSerializer.Serialize(itemList));
    }

    public static void SetMonster(Monster monster)
    {
        // The monster's id is the key, so saving a monster twice overwrites its earlier entry.
        PlayerPrefs.SetString(monster.MonsterId, MonsterSerializer.Serialize(monster));
    }

    /// <summary>
    /// Deletes only the monster's data entry. The id stays in the index until SetMonsterList is
    /// called with a list that no longer holds it.
    /// </summary>
    public static void RemoveMonster(string monsterId)
    {
        PlayerPrefs.DeleteKey(monsterId);
    }

    public static void SetActiveMonsters(Monster[] monsters)
    {
        // Null slots become empty strings so that slot positions are kept. For example, [A, null,
        // B] is stored as "A,,B".
        PlayerPrefs.SetString(KEY_ACTIVEMONIDS, string.Join(",", monsters.Select(x => ((x == null)? string.Empty : x.MonsterId)).ToArray()));
    }
    public static string[] GetActiveMonsterIds()
    {
        // There is no RemoveEmptyEntries here, so "A,,B" comes back as three entries with an empty
        // middle slot. An unset key reads as "" and splits into a single empty entry.
        return PlayerPrefs.GetString(KEY_ACTIVEMONIDS).Split(',');
    }

    public static int GetUserGold(int defaultValue)
    {
        return PlayerPrefs.GetInt(KEY_GOLD, defaultValue);
    }
    public static void SetUserGold(int gold)
    {
        PlayerPrefs.SetInt(KEY_GOLD, gold);
    }

    public static int GetUserLevel()
    {
        return PlayerPrefs.GetInt(KEY_LEVEL, 1);
    }
    public static void SetUserLevel(int level)
    {
        PlayerPrefs.SetInt(KEY_LEVEL, level);
    }

    public static int GetUserExp()
    {
        return PlayerPrefs.GetInt(KEY_EXP, 0);
    }
    public static void SetUserExp(int exp)
    {
        PlayerPrefs.SetInt(KEY_EXP, exp);
    }

    public static int GetUserDiamond(int defaultValue)
    {
        return PlayerPrefs.GetInt(KEY_DIAMOND, defaultValue);
    }
    public static void SetUserDiamond(int value)
    {
        PlayerPrefs.SetInt(KEY_DIAMOND, value);
    }

    /// <summary>
    /// When nothing is saved, stamina starts at defaultValue and is stamped with the current UTC
    /// time.
    /// </summary>
    public static StaminaValue GetUserStamina(int defaultValue)
    {
        StaminaValue retVal = null;

        var staminaSerialized = PlayerPrefs.GetString(KEY_STAMINA, string.Empty);

        if(!string.IsNullOrEmpty(staminaSerialized))
        {
            retVal = StaminaValue.Deserialize(staminaSerialized);
        }
        else
        {
            retVal = new StaminaValue(defaultValue, DateTime.UtcNow);
        }

        return retVal;
    }
    public static void SetUserStamina(StaminaValue staminaValue)
    {
        PlayerPrefs.SetString(KEY_STAMINA, staminaValue.Serialize());
    }

    public static string GetPlayerName(string defaultValue)
    {
        return PlayerPrefs.GetString(KEY_PLAYERNAME, defaultValue);
    }
    public static void SetPlayerName(string value)
    {
        PlayerPrefs.SetString(KEY_PLAYERNAME, value);
    }

    public static int GetUserFood(int defaultValue)
    {
        return PlayerPrefs.GetInt(KEY_FOOD, defaultValue);
    }
    public static void SetUserFood(int value)
    {
        PlayerPrefs.SetInt(KEY_FOOD, value);
    }

    public static List<DungeonUnlock> GetUnlockedDungeonList()
    {
        var retVal = new List<DungeonUnlock>();

        var str = PlayerPrefs.GetString(KEY_UNLOCKDUNGEON, string.Empty);

        // The stored format is "id,rating;id,rating". For example, "d1,3;d2,1" yields two
        // DungeonUnlock entries, rated 3 and 1.
        if(!string.IsNullOrEmpty(str))
        {
            var splitedStr = str.Split(';');

            foreach(var split in splitedStr)
            {
                var tuple = split.Split(',');
                // If an entry has no comma, reading tuple[1] throws. If the rating is not an
                // integer, Int32.Parse throws.
                retVal.Add(new DungeonUnlock(tuple[0], Int32.Parse(tuple[1])));
            }
        }

        return retVal;
    }
    public static void SetUnlockedDungeonList(List<DungeonUnlock> list)
    {
        PlayerPrefs.SetString(KEY_UNLOCKDUNGEON, string.Join(";", list.Select(x => x.dungeonId + "," + x.rating).ToArray()));
    }

    public static DateTime GetGachaponFreeGoldTime()
    {
        // With no saved time this returns default(DateTime), which is DateTime.MinValue.
        var result = new DateTime();
        if(PlayerPrefs.HasKey(KEY_GachaponFreeGoldTime))
        {
            // The "O" format keeps the offset or kind that was written. ToUniversalTime then
            // converts the parsed value to UTC.
            result = DateTime.ParseExact(PlayerPrefs.GetString(KEY_GachaponFreeGoldTime), TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return result;
    }
    public static void SetGachaponFreeGoldTime(DateTime time)
    {
        // The time is written in whatever kind the caller passes, and the getter converts it back
        // to UTC.
        PlayerPrefs.SetString(KEY_GachaponFreeGoldTime, time.ToString(TIME_FORMAT));
    }

    public static DateTime GetGachaponFreeDiamondTime()
    {
        var result = new DateTime();
        if(PlayerPrefs.HasKey(KEY_GachaponFreeDiamondTime))
        {
            result = DateTime.ParseExact(PlayerPrefs.GetString(KEY_GachaponFreeDiamondTime), TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return result;
    }
    public static void SetGachaponFreeDiamondTime(DateTime time)
    {
        PlayerPrefs.SetString(KEY_GachaponFreeDiamondTime, time.ToString(TIME_FORMAT));
    }

    public static bool GetSoundOn()
    {
        // Sound defaults to on, because a missing key reads as 1.
        return PlayerPrefs.GetInt(KEY_SOUNDON, 1) == 1;
    }
    public static void SetSoundOn(bool value)
    {
        PlayerPrefs.SetInt(KEY_SOUNDON, value ? 1 : 0);
    }

    public static bool GetMusicOn()
    {
        return PlayerPrefs.GetInt(KEY_MUSICON, 1) == 1;
    }

    public static void SetMusicOn(bool value)
    {
        PlayerPrefs.SetInt(KEY_MUSICON, value ? 1 : 0);
    }

    public static DateTime GetFirstPlayTime()
    {
        var result = new DateTime();
        if(PlayerPrefs.HasKey(KEY_FIRSTPLAYTIME))
        {
            result = DateTime.ParseExact(PlayerPrefs.GetString(KEY_FIRSTPLAYTIME), TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return result;
    }
    public static void SetFirstPlayTime(DateTime time)
    {
        PlayerPrefs.SetString(KEY_FIRSTPLAYTIME, time.ToString(TIME_FORMAT));
    }
    
    public static Gender GetUserGender()
    {
            // A missing key reads as Male, and any stored value other than 1 reads as Female.
            return (PlayerPrefs.GetInt(KEY_GENDER, 1) == 1) ? Gender.Male : Gender.Female;
    }
    public static void SetUserGender(Gender gender)
    {
        PlayerPrefs.SetInt(KEY_GENDER, (gender == Gender.Male) ? 1 : 0);
    }
    
    public static int GetUserTapCount()
    {
        // An unset count reads as 0.
        return PlayerPrefs.GetInt(KEY_TAPCOUNT);
    }
    public static void SetUserTapCount(int value)
    {
        PlayerPrefs.SetInt(KEY_TAPCOUNT, value);
    }
    
    public static string GetUserAvatarId(string defaultValue)
    {
        return PlayerPrefs.GetString(KEY_AVATARID, defaultValue);
    }
    public static void SetUserAvatarId(string value)
    {
        PlayerPrefs.SetString(KEY_AVATARID, value);
    }
    
    public static int GetTutorialProgress()
    {
        return PlayerPrefs.GetInt(KEY_TUTORIALPROGRESS, 0);
    }
    public static void SetTutorialProgress(int value)
    {
        PlayerPrefs.SetInt(KEY_TUTORIALPROGRESS, value);
    }
    
    public static GameVersion GetVersion()
    {
        // When no version has been saved, GameVersion receives an empty string.
        return new GameVersion(PlayerPrefs.GetString(KEY_VERSION, string.Empty));
    }
    public static void SetVersion(GameVersion value)
    {
        PlayerPrefs.SetString(KEY_VERSION, value.ToString());
    }

    public static void ClearAllData()
    {
        // Clears every PlayerPrefs key, including settings such as sound and music, and not only
        // the keys of this class.
        PlayerPrefs.DeleteAll();
    }
    public static void SetStage100Complete(int value)
    {
        PlayerPrefs.SetInt(KEY_STAGE_100_COMPLETED, value);
    }
    public static int GetStage100Complete()
    {
        return PlayerPrefs.GetInt(KEY_STAGE_100_COMPLETED);
    }
    /// <summary>
    /// Only tiers 1 to 4 map to a key. For any other tier, key stays string.Empty.
    /// </summary>
    public static int GetMonsterTierValue(Monster monster)
    {
        string key = string.Empty;

        switch (monster.Tier)
        {
            case 1: key = KEY_TIER_1; break;
            case 2: key = KEY_TIER_2; break;
            case 3: key = KEY_TIER_3; break;
            case 4: key = KEY_TIER_4; break;
        }

        return PlayerPrefs.GetInt(key);
    }
    /// <summary>
    /// A tier outside 1 to 4 writes nothing.
    /// </summary>
    public static void SetMonsterTierValue(Monster monster, int value)
    {
        switch (monster.Tier)
        {
            case 1: PlayerPrefs.SetInt(KEY_TIER_1, value); break;
            case 2: PlayerPrefs.SetInt(KEY_TIER_2, value); break;
            case 3: PlayerPrefs.SetInt(KEY_TIER_3, value); break;
            case 4: PlayerPrefs.SetInt(KEY_TIER_4, value); break;
        }
    }
}
