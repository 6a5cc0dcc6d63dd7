/*
 * Keeps the player's save data as strings in an in-memory dictionary and exposes typed getters and
 * setters that parse and format those strings. Every dictionary setter goes through
 * GameDataDictChecking, which records changed keys so SaveModifiedData can upload just those keys
 * to the GameSparks backend. ConvertDataToGSOnline copies values out of Unity PlayerPrefs, and
 * ConvertDataToGS re-times values already in the dictionary; both then push the whole dictionary.
 * PreloadGameData snapshots the dictionary and then merges in server data, so ResetToBackupData
 * can roll the merge back. Device settings such as sound, tutorial progress and login flags skip
 * the dictionary and go straight to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsManager
{
    /// <summary>
    /// Round-trip pattern that keeps fractional seconds and the zone marker; every stored time is
    /// written with it and read back with ParseExact using the same pattern, so the two sides must
    /// stay in step.
    /// </summary>
    public const string TIME_FORMAT = "O"; // Follow ISO 8601

    /// <summary>
    /// These keys name entries in gameDataDict, and ConvertDataToGSOnline reads the PlayerPrefs
    /// entries with the same names.
    /// </summary>
    public const string KEY_PLAYERNAME = "PlayerName";
    public const string KEY_GENDER = "UserGender";
    public const string KEY_AVATARID = "AvatarId";

    public const string KEY_LEVEL = "UserLevel";
    public const string KEY_EXP = "UserExp";
    public const string KEY_GOLD = "UserGold";
    public const string KEY_DIAMOND = "UserDiamond";
    public const string KEY_FOOD = "UserFood";
    public const string KEY_STAMINA = "UserStamina";

    public const string KEY_TAPCOUNT = "UserTapCount";

    /// <summary>
    /// Holds monster IDs joined by commas; each ID is itself a key whose value is that monster's
    /// serialized data.
    /// </summary>
    public const string KEY_MONIDLIST = "MonIdList";
    public const string KEY_ACTIVEMONIDS = "ActiveMonIds";
    /// <summary>
    /// Counter read and advanced by GetNextMonNum.
    /// </summary>
    public const string KEY_NEXTMONNUM = "NextMonNum";

    public const string KEY_MATLIST = "MaterialList";
    public const string KEY_ARTLIST = "ArtifactList";

    /// <summary>
    /// Stored as "id,rating" pairs joined by ';', built by SetUnlockedDungeonList and parsed by
    /// GetUnlockedDungeonList.
    /// </summary>
    public const string KEY_UNLOCKDUNGEON = "UnlockDungeon";

    public const string KEY_GachaponFreeGoldTime = "GachaponFreeGoldTime";
    public const string KEY_GachaponFreeDiamondTime = "GachaponFreeDiamondTime";
    public const string KEY_FIRSTPLAYTIME = "FirstPlayTime";
    public const string KEY_IS_ACTIVE = "Is_Active";
    public const string KEY_LAST_LOGIN = "Last_login";

    /// <summary>
    /// Tutorial progress and every key after it are read and written directly through PlayerPrefs,
    /// so SaveModifiedData never uploads them.
    /// </summary>
    public const string KEY_TUTORIALPROGRESS = "TutorialProgress";

    public const string KEY_VERSION = "Version";
    public const string KEY_SOUNDON = "IsSoundOn";
    public const string KEY_MUSICON = "IsMusicOn";

    /// <summary>
    /// Picked by monster.Tier in GetMonsterTierValue and SetMonsterTierValue; only tiers 1 to 4
    /// have a key.
    /// </summary>
    public const string KEY_TIER_1 = "Tier_1";
    public const string KEY_TIER_2 = "Tier_2";
    public const string KEY_TIER_3 = "Tier_3";
    public const string KEY_TIER_4 = "Tier_4";

    public const string KEY_STAGE_100_COMPLETED = "Stage_100_Completed";

    public const string KEY_IS_LOGGED_IN = "Is_logged_in";
    public const string KEY_FACEBOOK_LOGIN = "Facebook_login";
    public const string KEY_FACEBOOK_ID = "Facebook_id";

    public const string KEY_NEWVERSIONCHECKTIME = "NewVersionCheckTime";
    #region  GameData Changing

    /// <summary>
    /// Working copy of the save data that all dictionary getters and setters share; every value is
    /// a string, so numbers and times are parsed on each read.
    /// </summary>
    static Dictionary<string, string> gameDataDict = new Dictionary<string, string>();
    /// <summary>
    /// Snapshot taken by PreloadGameData just before server values overwrite entries;
    /// ResetToBackupData restores it.
    /// </summary>
    static Dictionary<string, string> gameDataDict_backup = new Dictionary<string, string>();

    /// <summary>
    /// Keys changed since the last upload, each listed once; GameDataDictChecking adds to it and
    /// SaveModifiedData empties it.
    /// </summary>
    static List<string> modifiedList = new List<string>();

    /// <summary>
    /// Prefix put before each key when SaveModifiedData uploads, so "UserGold" is sent as
    /// "data.UserGold".
    /// </summary>
    const string DATA_PATH = "data.";

    static void DebugData()
    {
        foreach (var d in gameDataDict)
        {
            Debug.Log(d.Key + ": " + d.Value);
        }
    }
    /// <summary>
    /// Reads a time from the dictionary, parses it with TIME_FORMAT, converts it to UTC and then to
    /// server time; a missing or empty value becomes the current server UTC time. The result is
    /// written back through GameDataDictChecking, so it is queued for upload whenever the text
    /// changes.
    /// </summary>
    static void LocalDataConvertTimeNew(string _key)
    {
        DateTime convertTime = ServerTimeCache.UtcNow;
        if (gameDataDict.ContainsKey(_key) && gameDataDict[_key] != string.Empty)
        {
            convertTime = ServerTimeCache.LocalToServerTime(DateTime.ParseExact(gameDataDict[_key], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime());
        }
        GameDataDictChecking(_key, convertTime.ToString(TIME_FORMAT));
    }
    /// <summary>
    /// Does the same conversion as LocalDataConvertTimeNew, but reads the source text from
    /// PlayerPrefs instead of the dictionary.
    /// </summary>
    static void LocalDataConvertTimeOld(string _key)
    {
        DateTime convertTime = ServerTimeCache.UtcNow;
        if (PlayerPrefs.HasKey(_key) && PlayerPrefs.GetString(_key) != string.Empty)
        {
            convertTime = ServerTimeCache.LocalToServerTime(DateTime.ParseExact(PlayerPrefs.GetString(_key), TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime());
        }
        GameDataDictChecking(_key, convertTime.ToString(TIME_FORMAT));
    }
    /// <summary>
    /// Copies a PlayerPrefs string into the dictionary, or stores _default when PlayerPrefs has no
    /// such key.
    /// </summary>
    static void LocalDataConvertString(string _key, string _default)
    {
        if (PlayerPrefs.HasKey(_key))
        {
            GameDataDictChecking(_key, PlayerPrefs.GetString(_key));
        }
        else
        {
            GameDataDictChecking(_key, _default);
        }
    }
    /// <summary>
    /// Same as the string version, but the int is read with GetInt and stored as decimal text.
    /// </summary>
    static void LocalDataConvertInt(string _key, int _default)
    {
        if (PlayerPrefs.HasKey(_key))
        {
            GameDataDictChecking(_key, PlayerPrefs.GetInt(_key).ToString());
        }
        else
        {
            GameDataDictChecking(_key, _default.ToString());
        }
    }
    /// <summary>
    /// The float is turned into text with the current culture, so the decimal separator depends on
    /// device settings.
    /// </summary>
    static void LocalDataConvertFloat(string _key, float _default)
    {
        if (PlayerPrefs.HasKey(_key))
        {
            GameDataDictChecking(_key, PlayerPrefs.GetFloat(_key).ToString());
        }
        else
        {
            GameDataDictChecking(_key, _default.ToString());
        }
    }
    /// <summary>
    /// Moves the save from PlayerPrefs into gameDataDict, filling defaults for missing keys.
    /// Monster and stamina times are shifted to server time. The whole dictionary is then sent
    /// under "data". When offline, nothing is sent and _callback is not called. Otherwise _callback
    /// runs as the save's success delegate.
    /// </summary>
    public static void ConvertDataToGSOnline(Action _callback = null)
    {
        //base info
        LocalDataConvertString(PlayerPrefsManager.KEY_PLAYERNAME, "Player_1234");
        LocalDataConvertInt(PlayerPrefsManager.KEY_GENDER, 0);
        LocalDataConvertString(PlayerPrefsManager.KEY_AVATARID, GameConfig.instance.avatarId);
        //stat
        LocalDataConvertInt(PlayerPrefsManager.KEY_LEVEL, 1);
        LocalDataConvertInt(PlayerPrefsManager.KEY_EXP, 0);
        LocalDataConvertInt(PlayerPrefsManager.KEY_GOLD, GameConfig.instance.initialGold);
        LocalDataConvertInt(PlayerPrefsManager.KEY_DIAMOND, GameConfig.instance.initialDiamond);
        LocalDataConvertInt(PlayerPrefsManager.KEY_FOOD, GameConfig.instance.initialFood);
        //stamina
        if (PlayerPrefs.HasKey(PlayerPrefsManager.KEY_STAMINA))
        {
            // Stamina is copied only when PlayerPrefs holds it; its lastTime is shifted to server
            // time before it is stored again.
            StaminaValue staminaValue = StaminaValue.Deserialize(PlayerPrefs.GetString(PlayerPrefsManager.KEY_STAMINA));
            staminaValue.lastTime = ServerTimeCache.LocalToServerTime(staminaValue.lastTime);
            GameDataDictChecking(PlayerPrefsManager.KEY_STAMINA, staminaValue.Serialize());
        }
        //tap count
        LocalDataConvertInt(PlayerPrefsManager.KEY_TAPCOUNT, 0);
        //monsters
        LocalDataConvertString(PlayerPrefsManager.KEY_MONIDLIST, "mi00001,mi00002,mi00003");
        // Monster entries are copied only when PlayerPrefs has the ID list. When it does not, the
        // default three-ID list is stored above, but no monster entries are created for those IDs.
        if (PlayerPrefs.HasKey(PlayerPrefsManager.KEY_MONIDLIST))
        {
            // RemoveEmptyEntries drops blanks left by stray or trailing commas.
            IEnumerable<string> monIdList = PlayerPrefs.GetString(PlayerPrefsManager.KEY_MONIDLIST).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var i in monIdList)
            {
                // Each monster's data sits in PlayerPrefs under its own ID, is rebuilt through
                // MonsterFactory, and is re-serialized after its two timestamps are moved to
                // server time.
                Monster monster = MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(PlayerPrefs.GetString(i)));
                monster.CreationTime = ServerTimeCache.LocalToServerTime(monster.CreationTime);
                monster.LastUpdateTime = ServerTimeCache.LocalToServerTime(monster.LastUpdateTime);
                GameDataDictChecking(i, MonsterSerializer.Serialize(monster));
            }
        }
        LocalDataConvertString(PlayerPrefsManager.KEY_ACTIVEMONIDS, string.Empty);
        // The default ID list holds three IDs, and the counter default is 4.
        LocalDataConvertInt(PlayerPrefsManager.KEY_NEXTMONNUM, 4);
        //items
        LocalDataConvertString(PlayerPrefsManager.KEY_MATLIST, string.Empty);
        LocalDataConvertString(PlayerPrefsManager.KEY_ARTLIST, string.Empty);
        //unlock dungeon list
        LocalDataConvertString(PlayerPrefsManager.KEY_UNLOCKDUNGEON, string.Empty);
        //time info
        LocalDataConvertTimeOld(PlayerPrefsManager.KEY_GachaponFreeGoldTime);
        LocalDataConvertTimeOld(PlayerPrefsManager.KEY_GachaponFreeDiamondTime);
        LocalDataConvertTimeOld(PlayerPrefsManager.KEY_FIRSTPLAYTIME);
        //debug
        DebugData();
        //save
        if (GameSparksManager.Instance.CheckOnlineStatus())
        {
            GameSparksManager.Instance.SaveData("data", gameDataDict, delegate {
                if (_callback != null)
                {
                    _callback();
                }
            }, true);
        }
    }
    /// <summary>
    /// Re-saves data already in gameDataDict, so it needs PreloadGameData to have filled the
    /// dictionary first. Level, exp, avatar and tap count are read back through their getters,
    /// which write defaults when keys are missing. The listed times, stamina and monster timestamps
    /// go through LocalToServerTime again before the whole dictionary is uploaded under "data".
    /// </summary>
    public static void ConvertDataToGS(Action _callback = null)
    {
        //save to gameDataDict
        GameDataDictChecking(PlayerPrefsManager.KEY_LEVEL, PlayerPrefsManager.GetUserLevel().ToString());
        GameDataDictChecking(PlayerPrefsManager.KEY_EXP, PlayerPrefsManager.GetUserExp().ToString());
        GameDataDictChecking(PlayerPrefsManager.KEY_AVATARID, PlayerPrefsManager.GetUserAvatarId(GameConfig.instance.avatarId).ToString());
        GameDataDictChecking(PlayerPrefsManager.KEY_TAPCOUNT, PlayerPrefsManager.GetUserTapCount().ToString());
        // Stored as "True", the text bool.ToString produces and GetIsActive parses.
        GameDataDictChecking(PlayerPrefsManager.KEY_IS_ACTIVE, true.ToString());
        LocalDataConvertTimeNew(PlayerPrefsManager.KEY_GachaponFreeGoldTime);
        LocalDataConvertTimeNew(PlayerPrefsManager.KEY_FIRSTPLAYTIME);
        // A missing last-login entry is created here with the current server time.
        LocalDataConvertTimeNew(PlayerPrefsManager.KEY_LAST_LOGIN);
        //stamina
        if (gameDataDict.ContainsKey(PlayerPrefsManager.KEY_STAMINA))
        {
            StaminaValue staminaValue = StaminaValue.Deserialize(gameDataDict[PlayerPrefsManager.KEY_STAMINA]);
            staminaValue.lastTime = ServerTimeCache.LocalToServerTime(staminaValue.lastTime);
            GameDataDictChecking(PlayerPrefsManager.KEY_STAMINA, staminaValue.Serialize());
        }
        //monster
        if (gameDataDict.ContainsKey(PlayerPrefsManager.KEY_MONIDLIST))
        {
            // Each listed ID must have its own entry in gameDataDict, because the indexer below
            // throws KeyNotFoundException for an ID with no entry.
            IEnumerable<string> monIdList = gameDataDict[PlayerPrefsManager.KEY_MONIDLIST].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var i in monIdList)
            {
                Monster monster = MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(gameDataDict[i]));
                monster.CreationTime = ServerTimeCache.LocalToServerTime(monster.CreationTime);
                monster.LastUpdateTime = ServerTimeCache.LocalToServerTime(monster.LastUpdateTime);
                GameDataDictChecking(i, MonsterSerializer.Serialize(monster));
            }
        }
        //debugging
        foreach (var d in gameDataDict)
        {
            Debug.Log(d.Key + ": " + d.Value);
        }
        //save
        if (GameSparksManager.Instance.CheckOnlineStatus())
        {
            GameSparksManager.Instance.SaveData("data", gameDataDict, delegate {
                if (_callback != null)
                {
                    _callback();
                }
            }, true);
        }
    }
    /// <summary>
    /// Drops the working data and pending changes; the backup snapshot is kept.
    /// </summary>
    public static void ClearAllData()
    {
        gameDataDict.Clear();
        modifiedList.Clear();
    }
    /// <summary>
    /// Writes a value only when it differs by ordinal string comparison, and queues the key once.
    /// For example, setting gold to "100" when "100" is already stored leaves both the dictionary
    /// and modifiedList unchanged.
    /// </summary>
    static void GameDataDictChecking(string _key, string _value)
    {
        bool modified = false;
        if (gameDataDict.ContainsKey(_key))
        {
            if (!gameDataDict[_key].Equals(_value))
            {
                gameDataDict[_key] = _value;
                modified = true;
            }
        }
        else
        {
            gameDataDict.Add(_key, _value);
            modified = true;
        }
        if(modified && !modifiedList.Contains(_key))
        {
            modifiedList.Add(_key);
        }
    }
    /// <summary>
    /// When online, loads every server entry and then calls _callback with how many entries came
    /// back. When offline, it does nothing and never calls _callback.
    /// </summary>
    public static void PreloadGameData(Action<int> _callback = null)
    {
        if (GameSparksManager.Instance.CheckOnlineStatus())
        {
            GameSparksManager.Instance.LoadAllData(delegate (Dictionary<string, object> obj) {
                // The snapshot is taken inside the callback, so it holds the dictionary as it was
                // just before the merge, not when PreloadGameData was called.
                gameDataDict_backup = new Dictionary<string, string>(gameDataDict);
                // Server values overwrite or add entries by key using ToString; local keys the
                // server lacks are kept. This bypasses GameDataDictChecking, so merged values are
                // not queued for upload.
                foreach (var i in obj)
                {
                    if (gameDataDict.ContainsKey(i.Key))
                    {
                        gameDataDict[i.Key] = i.Value.ToString();
                    }
                    else
                    {
                        gameDataDict.Add(i.Key, i.Value.ToString());
                    }
                }
                if (_callback != null)
                {
                    _callback(obj.Count);
                }
            });
        }
    }
    /// <summary>
    /// Replaces the dictionary with a copy of the snapshot; modifiedList is left as is, so queued
    /// keys may point at restored values.
    /// </summary>
    public static void ResetToBackupData()
    {
        gameDataDict = new Dictionary<string, string>(gameDataDict_backup);
    }
    public static void ClearBackupData()
    {
        gameDataDict_backup.Clear();
    }
    #endregion

    /// <summary>
    /// Returns the stored counter and stores the counter plus one. A stored "4" returns 4 and
    /// leaves "5"; with no entry it returns 1 and stores "2". Non-numeric text makes int.Parse
    /// throw.
    /// </summary>
    public static int GetNextMonNum()
    {
        int result = 1;
        if (gameDataDict.ContainsKey(KEY_NEXTMONNUM))
        {
            result = int.Parse(gameDataDict[KEY_NEXTMONNUM]);
        }
        GameDataDictChecking(KEY_NEXTMONNUM, (result + 1).ToString());
        return result;
    }

    /// <summary>
    /// Rebuilds monsters in ID-list order. IDs with no dictionary entry, including blanks from
    /// empty segments, are skipped.
    /// </summary>
    public static List<Monster> GetMonsterList()
    {
        List<Monster> monsterList = new List<Monster>();
        if (gameDataDict.ContainsKey(KEY_MONIDLIST))
        {
            foreach (var i in gameDataDict[KEY_MONIDLIST].Split(','))
            {
                if (gameDataDict.ContainsKey(i))
                {
                    monsterList.Add(MonsterFactory.CreateMonster(MonsterSerializer.Deserialize(gameDataDict[i])));
                }
            }
        }
        return monsterList;
    }

    /// <summary>
    /// Stores only the joined ID list; each monster's data must be written separately with
    /// SetMonster.
    /// </summary>
    public static void SetMonsterList(List<Monster> monsterList)
    {
        GameDataDictChecking(KEY_MONIDLIST, string.Join(",", monsterList.Select((x) => x.MonsterId).ToArray()));
    }

    /// <summary>
    /// The key is the monster's own ID, matching how GetMonsterList looks monsters up.
    /// </summary>
    public static void SetMonster(Monster monster)
    {
        GameDataDictChecking(monster.MonsterId, MonsterSerializer.Serialize(monster));
    }

    /// <summary>
    /// Removes the monster's entry from PlayerPrefs, the dictionary and the pending list. The ID
    /// list is not touched, so callers update it through SetMonsterList. Because the key leaves
    /// modifiedList, SaveModifiedData sends nothing for the removal.
    /// </summary>
    public static void RemoveMonster(string monsterId)
    {
        PlayerPrefs.DeleteKey(monsterId);
        gameDataDict.Remove(monsterId);
        modifiedList.Remove(monsterId);
    }

    /// <summary>
    /// Null slots become empty strings so positions survive the join: [A, null, B] is stored as
    /// "A,,B".
    /// </summary>
    public static void SetActiveMonsters(Monster[] monsters)
    {
        GameDataDictChecking(KEY_ACTIVEMONIDS, string.Join(",", monsters.Select((x) => x == null ? string.Empty : x.MonsterId).ToArray()));
    }

    public static string[] GetActiveMonsterIds()
    {
        if (gameDataDict.ContainsKey(KEY_ACTIVEMONIDS))
        {
            // Splitting without removing empty entries keeps slot positions, so "A,,B" reads back
            // as ["A", "", "B"].
            return gameDataDict[KEY_ACTIVEMONIDS].Split(',');
        }
        return new string[0];
    }

    /// <summary>
    /// An absent key yields a new empty list; parsing the stored text is left to
    /// ItemListSerializer.
    /// </summary>
    public static List<Item> GetMaterialList()
    {
        if (gameDataDict.ContainsKey(KEY_MATLIST))
        {
            return ItemListSerializer.Deserialize(gameDataDict[KEY_MATLIST]);
        }
        return new List<Item>();
    }
    public static void SetMaterialList(List<Item> materialList)
    {
        GameDataDictChecking(KEY_MATLIST, ItemListSerializer.Serialize(materialList));
    }
    public static List<Item> GetArtifactList()
    {
        if (gameDataDict.ContainsKey(KEY_ARTLIST))
        {
            return ItemListSerializer.Deserialize(gameDataDict[KEY_ARTLIST]);
        }
        return new List<Item>();
    }
    public static void SetArtifactList(List<Item> itemList)
    {
        GameDataDictChecking(KEY_ARTLIST, ItemListSerializer.Serialize(itemList));
    }

    /// <summary>
    /// Missing key returns defaultValue; stored text that is not an int makes int.Parse throw.
    /// </summary>
    public static int GetUserGold(int defaultValue)
    {
        if (gameDataDict.ContainsKey(KEY_GOLD))
        {
            return int.Parse(gameDataDict[KEY_GOLD]);
        }
        return defaultValue;
    }
    public static void SetUserGold(int gold)
    {
        GameDataDictChecking(KEY_GOLD, gold.ToString());
    }

    /// <summary>
    /// Level defaults to 1 when absent.
    /// </summary>
    public static int GetUserLevel()
    {
        if (gameDataDict.ContainsKey(KEY_LEVEL))
        {
            return int.Parse(gameDataDict[KEY_LEVEL]);
        }
        return 1;
    }
    public static void SetUserLevel(int level)
    {
        GameDataDictChecking(KEY_LEVEL, level.ToString());
    }

    public static int GetUserExp()
    {
        if (gameDataDict.ContainsKey(KEY_EXP))
        {
            return int.Parse(gameDataDict[KEY_EXP]);
        }
        return 0;
    }
    public static void SetUserExp(int exp)
    {
        GameDataDictChecking(KEY_EXP, exp.ToString());
    }

    public static int GetUserDiamond(int defaultValue)
    {
        if (gameDataDict.ContainsKey(KEY_DIAMOND))
        {
            return int.Parse(gameDataDict[KEY_DIAMOND]);
        }
        return defaultValue;
    }
    public static void SetUserDiamond(int value)
    {
        GameDataDictChecking(KEY_DIAMOND, value.ToString());
    }

    /// <summary>
    /// A missing or empty entry yields a fresh StaminaValue holding defaultValue, stamped with the
    /// current server UTC time.
    /// </summary>
    public static StaminaValue GetUserStamina(int defaultValue)
    {
        string jsonString = string.Empty;
        if (gameDataDict.ContainsKey(KEY_STAMINA))
        {
            jsonString = gameDataDict[KEY_STAMINA];
        }
        if (!string.IsNullOrEmpty(jsonString))
        {
            return StaminaValue.Deserialize(jsonString);
        }
        return new StaminaValue(defaultValue, ServerTimeCache.UtcNow);
    }
    public static void SetUserStamina(StaminaValue staminaValue)
    {
        GameDataDictChecking(KEY_STAMINA, staminaValue.Serialize());
    }

    public static string GetPlayerName(string defaultValue)
    {
        if (gameDataDict.ContainsKey(KEY_PLAYERNAME))
        {
            return gameDataDict[KEY_PLAYERNAME];
        }
        return defaultValue;
    }
    public static void SetPlayerName(string value)
    {
        GameDataDictChecking(KEY_PLAYERNAME, value);
    }

    public static int GetUserFood(int defaultValue)
    {
        if (gameDataDict.ContainsKey(KEY_FOOD))
        {
            return int.Parse(gameDataDict[KEY_FOOD]);
        }
        return defaultValue;
    }
    public static void SetUserFood(int value)
    {
        GameDataDictChecking(KEY_FOOD, value.ToString());
    }

    /// <summary>
    /// Parses "id,rating" pairs split on ';'. For example, "d1,3;d2,0;" gives two entries, and the
    /// empty segment after the trailing ';' is skipped. A pair with no comma makes tmp[1] throw.
    /// </summary>
    public static List<DungeonUnlock> GetUnlockedDungeonList()
    {
        List<string> unlockDungeonString = new List<string>();
        List<DungeonUnlock> unlockDungeonList = new List<DungeonUnlock>();
        if (gameDataDict.ContainsKey(KEY_UNLOCKDUNGEON))
        {
            unlockDungeonString = gameDataDict[KEY_UNLOCKDUNGEON].Split(';').ToList();
            foreach(string s in unlockDungeonString)
            {
                if (string.IsNullOrEmpty(s))
                {
                    continue;
                }
                string[] tmp = s.Split(',');
                unlockDungeonList.Add(new DungeonUnlock(tmp[0], int.Parse(tmp[1])));
            }
        }
        return unlockDungeonList;
    }

    public static void SetUnlockedDungeonList(List<DungeonUnlock> list)
    {
        GameDataDictChecking(KEY_UNLOCKDUNGEON, string.Join(";", list.Select((x) => x.dungeonId + "," + x.rating).ToArray()));
    }

    /// <summary>
    /// A missing key returns default(DateTime), whose tick count is zero; callers comparing against
    /// it see the earliest possible time.
    /// </summary>
    public static DateTime GetGachaponFreeGoldTime()
    {
        if (gameDataDict.ContainsKey(KEY_GachaponFreeGoldTime))
        {
            return DateTime.ParseExact(gameDataDict[KEY_GachaponFreeGoldTime], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return new DateTime();
    }
    public static void SetGachaponFreeGoldTime(DateTime time)
    {
        GameDataDictChecking(KEY_GachaponFreeGoldTime, time.ToString(TIME_FORMAT));
    }

    public static DateTime GetGachaponFreeDiamondTime()
    {
        if (gameDataDict.ContainsKey(KEY_GachaponFreeDiamondTime))
        {
            return DateTime.ParseExact(gameDataDict[KEY_GachaponFreeDiamondTime], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return new DateTime();
    }
    public static void SetGachaponFreeDiamondTime(DateTime time)
    {
        GameDataDictChecking(KEY_GachaponFreeDiamondTime, time.ToString(TIME_FORMAT));
    }

    /// <summary>
    /// Same parse as the gachapon times; a missing key gives default(DateTime) rather than
    /// DateTime.MinValue as in GetLastLogin, though both hold zero ticks.
    /// </summary>
    public static DateTime GetFirstPlayTime()
    {
        string timeString = string.Empty;
        if (gameDataDict.ContainsKey(KEY_FIRSTPLAYTIME))
        {
            timeString = gameDataDict[PlayerPrefsManager.KEY_FIRSTPLAYTIME];
            return DateTime.ParseExact(timeString, TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return new DateTime();
    }
    public static void SetFirstPlayTime(DateTime time)
    {
        GameDataDictChecking(KEY_FIRSTPLAYTIME, time.ToString(TIME_FORMAT));
    }

    /// <summary>
    /// Codes: "0" is Female, "1" is Male; any other stored text reads as Undefined.
    /// </summary>
    public static Gender GetUserGender()
    {
        if (gameDataDict.ContainsKey(KEY_GENDER))
        {
            Gender result = Gender.Undefined;
            switch (gameDataDict[KEY_GENDER])
            {
                case "0":
                    result = Gender.Female;
                    break;
                case "1":
                    result = Gender.Male;
                    break;
            }
            return result;
        }
        return Gender.Undefined;
    }
    /// <summary>
    /// Any gender other than Female or Male is stored as "2", which GetUserGender reads back as
    /// Undefined.
    /// </summary>
    public static void SetUserGender(Gender gender)
    {
        string genderString = "2";
        switch (gender)
        {
            case Gender.Female:
                genderString = "0";
                break;
            case Gender.Male:
                genderString = "1";
                break;
        }
        GameDataDictChecking(PlayerPrefsManager.KEY_GENDER, genderString);
    }

    public static int GetUserTapCount()
    {
        if (gameDataDict.ContainsKey(KEY_TAPCOUNT))
        {
            return int.Parse(gameDataDict[KEY_TAPCOUNT]);
        }
        return 0;
    }
    public static void SetUserTapCount(int value)
    {
        GameDataDictChecking(KEY_TAPCOUNT, value.ToString());
    }

    public static string GetUserAvatarId(string defaultValue)
    {
        if (gameDataDict.ContainsKey(KEY_AVATARID))
        {
            return gameDataDict[KEY_AVATARID];
        }
        return defaultValue;
    }
    public static void SetUserAvatarId(string value)
    {
        GameDataDictChecking(KEY_AVATARID, value.ToString());
    }

    /// <summary>
    /// Defaults to true when missing; bool.Parse accepts the "True"/"False" text that SetIsActive
    /// writes.
    /// </summary>
    public static bool GetIsActive()
    {
        if (gameDataDict.ContainsKey(KEY_IS_ACTIVE))
        {
            return bool.Parse(gameDataDict[KEY_IS_ACTIVE]);
        }
        return true;
    }
    public static void SetIsActive(bool value)
    {
        GameDataDictChecking(KEY_IS_ACTIVE, value.ToString());
    }

    public static DateTime GetLastLogin()
    {
        if (gameDataDict.ContainsKey(KEY_LAST_LOGIN))
        {
            return DateTime.ParseExact(gameDataDict[KEY_LAST_LOGIN], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Stamps the current server UTC time rather than taking a parameter.
    /// </summary>
    public static void SetLastLogin()
    {
        GameDataDictChecking(KEY_LAST_LOGIN, ServerTimeCache.UtcNow.ToString(TIME_FORMAT));
    }


    /// <summary>
    /// Kept only in PlayerPrefs on the device; SaveModifiedData never uploads it.
    /// </summary>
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
        // With no stored value, falls back to the running build's version, so a first read matches
        // the current build.
        return new GameVersion(PlayerPrefs.GetString(KEY_VERSION, CurrentVersion.GetVersion().ToString()));
    }
    public static void SetVersion(GameVersion value)
    {
        PlayerPrefs.SetString(KEY_VERSION, value.ToString());
    }

    public static bool GetSoundOn()
    {
        // Stored as 1 or 0, and defaults to on when never set.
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

    /// <summary>
    /// Tiers outside 1 to 4 leave key empty, and that empty key is passed to GetInt.
    /// </summary>
    public static int GetMonsterTierValue(Monster monster)
    {
        string key = string.Empty;
        switch (monster.Tier)
        {
            case 1:
                key = KEY_TIER_1;
                break;
            case 2:
                key = KEY_TIER_2;
                break;
            case 3:
                key = KEY_TIER_3;
                break;
            case 4:
                key = KEY_TIER_4;
                break;
        }
        return PlayerPrefs.GetInt(key);
    }
    /// <summary>
    /// Tiers outside 1 to 4 write nothing.
    /// </summary>
    public static void SetMonsterTierValue(Monster monster, int value)
    {
        switch (monster.Tier)
        {
            case 1:
                PlayerPrefs.SetInt(KEY_TIER_1, value);
                break;
            case 2:
                PlayerPrefs.SetInt(KEY_TIER_2, value);
                break;
            case 3:
                PlayerPrefs.SetInt(KEY_TIER_3, value);
                break;
            case 4:
                PlayerPrefs.SetInt(KEY_TIER_4, value);
                break;
        }
    }

    public static int GetStage100Complete()
    {
        return PlayerPrefs.GetInt(KEY_STAGE_100_COMPLETED);
    }
    public static void SetStage100Complete(int value)
    {
        PlayerPrefs.SetInt(KEY_STAGE_100_COMPLETED, value);
    }

    public static bool GetIsLoggedIn()
    {
        // Stored as the text of bool.ToString; "false" is the default, and bool.Parse ignores
        // case.
        return bool.Parse(PlayerPrefs.GetString(KEY_IS_LOGGED_IN, "false"));
    }
    public static void SetIsLoggedIn(bool value)
    {
        PlayerPrefs.SetString(PlayerPrefsManager.KEY_IS_LOGGED_IN, value.ToString());
    }
    public static bool GetFacebookLogin()
    {
        return bool.Parse(PlayerPrefs.GetString(KEY_FACEBOOK_LOGIN, "false"));
    }
    public static void SetFacebookLogin(bool value)
    {
        PlayerPrefs.SetString(KEY_FACEBOOK_LOGIN, value.ToString());
    }
    public static string GetFacebookId()
    {
        return PlayerPrefs.GetString(KEY_FACEBOOK_ID, string.Empty);
    }
    public static void SetFacebookId(string value)
    {
        PlayerPrefs.SetString(KEY_FACEBOOK_ID, value);
    }

    /// <summary>
    /// Kept only in PlayerPrefs; when absent, returns default(DateTime).
    /// </summary>
    public static DateTime GetNewVersionCheckTime()
    {
        if (PlayerPrefs.HasKey(KEY_NEWVERSIONCHECKTIME))
        {
            return DateTime.ParseExact(PlayerPrefs.GetString(KEY_NEWVERSIONCHECKTIME), TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime();
        }
        return new DateTime();
    }
    public static void SetNewVersionCheckTime(DateTime time)
    {
        PlayerPrefs.SetString(KEY_NEWVERSIONCHECKTIME, time.ToString(TIME_FORMAT));
    }

    #region SaveGame
    /// <summary>
    /// Passes an empty string as the first argument, unlike the "data" used by the two convert
    /// methods; here each key already carries the DATA_PATH prefix.
    /// </summary>
    static void SaveGame(Dictionary<string, string> _dataDict, Action onSuccessCallback = null, bool isBlocking = true)
    {
        GameSparksManager.Instance.SaveData(string.Empty, _dataDict, onSuccessCallback, isBlocking);
    }

    /// <summary>
    /// Paths: with nothing pending, the callback runs at once. If the tutorial is not done, pending
    /// keys are dropped without upload and the callback runs. When online, the pending keys are
    /// sent with the "data." prefix. When offline, a retry prompt calls this method again and the
    /// pending keys are kept.
    /// </summary>
    public static void SaveModifiedData(Action onSuccessCallback = null, bool isBlocking = true)
    {
        if (modifiedList.Count > 0)
        {
            if (TutorialManager.TutorialDone())
            {
                if (GameSparksManager.Instance.CheckOnlineStatus())
                {
                    Dictionary<string, string> tmp = new Dictionary<string, string>();
                    foreach (var i in modifiedList)
                    {
                        // The indexer throws if a pending key is no longer in the dictionary;
                        // RemoveMonster deletes the key from both collections together, so these
                        // two stay in step.
                        tmp.Add(DATA_PATH + i, gameDataDict[i]);
                    }
                    SaveGame(tmp, onSuccessCallback, isBlocking);
                    // Cleared as soon as the request is made, not in the success callback, so keys
                    // changed after this call form a new batch.
                    modifiedList.Clear();
                }
                else
                {
                    GameSparksManager.Instance.PopOutHandler("No internet connection", "Retry", delegate {
                        SaveModifiedData(onSuccessCallback, isBlocking);
                    });
                }
            }
            else
            {
                if (onSuccessCallback != null)
                {
                    onSuccessCallback();
                }
                modifiedList.Clear();
            }
        }
        else
        {
            if (onSuccessCallback != null)
            {
                onSuccessCallback();
            }
        }
    }

    /// <summary>
    /// Does nothing until the tutorial is done. When online, it fetches server time, stores it as
    /// the first-play time and uploads pending changes. When offline, it shows a retry prompt that
    /// calls itself again.
    /// </summary>
    public static void SaveFirstPlayTime()
    {
        if (TutorialManager.TutorialDone())
        {
            if (GameSparksManager.Instance.CheckOnlineStatus())
            {
                GameSparksManager.Instance.GetServerTime(delegate (DateTime serverTime) {
                    SetFirstPlayTime(serverTime);
                    PlayerPrefsManager.SaveModifiedData();
                }, true);
            }
            else
            {
                GameSparksManager.Instance.PopOutHandler("No internet connection", "Retry", delegate {
                    SaveFirstPlayTime();
                });
            }
        }
    }
    #endregion
}
