/*
 * Holds the player's profile in one shared UserData instance, loaded through PlayerPrefsManager by
 * UserDataRefresh from the constructor; each setter saves its new value straight back. Stamina is
 * kept as a StaminaValue pair of the last stored amount and the time it was stored, and the getter
 * adds points regenerated since then from ServerTimeCache.UtcNow and GameConfig settings. Setting
 * Exp carries overflow into Level, and each Level set recomputes the experience cap and refills
 * stamina.
 */
using System;
using System.Globalization;
using UnityEngine;

public class StaminaValue
{
    /// <summary>
    /// The round-trip format parses back exactly with ParseExact and contains no comma, so the
    /// split in Deserialize stays two parts.
    /// </summary>
    private const string TIME_FORMAT = "O";
    public int lastStamina;
    public DateTime lastTime;

    public StaminaValue(int lastStamina, DateTime lastTime)
    {
        this.lastStamina = lastStamina;
        this.lastTime = lastTime;
    }

    public string Serialize() { return lastStamina + "," + lastTime.ToString(TIME_FORMAT); }

    public static StaminaValue Deserialize(string data)
    {
        string[] values = data.Split(",".ToCharArray());
        // The time is converted to UTC so it compares directly with ServerTimeCache.UtcNow in the
        // Stamina getter.
        return new StaminaValue(int.Parse(values[0]), DateTime.ParseExact(values[1], TIME_FORMAT, CultureInfo.InvariantCulture).ToUniversalTime());
    }

    public override string ToString() { return "StaminaValue[lastStamina=" + lastStamina + " lastTime=" + lastTime + "]"; }
}

public class UserData
{

    private const string DEFAULT_NAME = "Your Name";

    private int level;
    private int exp;
    private int maxExp;
    private int gold;
    private int diamond;
    private int maxStamina;
    private string playerName;
    private int food;
    private StaminaValue staminaValue;
    private Gender gender;
    private int tapCount;
    private string avatarId;

    private UserData()
    {
        UserDataRefresh();
    }

    public static readonly UserData Instance = new UserData();

    public int Level
    {
        get { return level; }
        // Every set, even to the same level, recomputes the cap, saves, and refills stamina
        // through OnLevelUp.
        set
        {
            level = value;
            maxExp = GetMaxExp();
            PlayerPrefsManager.SetUserLevel(level);
            OnLevelUp();
        }
    }

    public int Exp
    {
        get { return exp; }
        set
        {
            exp = value;

            // With caps 100 at level 1 and 120 at level 2, setting 250 leaves 150 at level 2, then
            // 30 at level 3, where it stops if the level-3 cap is above 30.
            while (exp >= maxExp)
            {
                exp -= maxExp;
                Level++;
                maxExp = GetMaxExp();
            }

            PlayerPrefsManager.SetUserExp(exp);
        }
    }

    public int MaxExp
    {
        get { return maxExp; }
    }

    public int Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            PlayerPrefsManager.SetUserGold(gold);
        }
    }

    public int Diamond
    {
        get { return diamond; }
        set
        {
            diamond = value;
            PlayerPrefsManager.SetUserDiamond(diamond);
        }
    }

    public int Stamina
    {
        get
        {
            int stamina = staminaValue.lastStamina;

            if (stamina < MaxStamina)
            {
                // Only whole intervals count: with regen time 60, regen value 2, stored 3 and 150
                // seconds elapsed, 150/60 = 2.5 truncates to 2, giving 3 + 4 = 7 before the clamp.
                stamina += (int)((ServerTimeCache.UtcNow - staminaValue.lastTime).TotalSeconds / GameConfig.instance.staminaRegenTime) * GameConfig.instance.staminaRegenValue;

                if (stamina > MaxStamina)
                {
                    stamina = MaxStamina;
                }
            }

            return stamina;
        }
        set
        {
            DateTime now = ServerTimeCache.UtcNow;

            // The value replaces the regenerated total rather than adding to it; at or above the
            // maximum no partial interval matters, so the regen clock restarts now.
            if (Stamina >= MaxStamina || value >= MaxStamina)
            {
                staminaValue.lastStamina = value;
                staminaValue.lastTime = now;
            }
            else
            {
                staminaValue.lastStamina = value;
                // Keeps progress toward the next point: with regen time 60 and 150 seconds
                // elapsed, lastTime becomes now minus 30, so the next point still comes in 30
                // seconds.
                staminaValue.lastTime = now.AddSeconds(-((now - staminaValue.lastTime).TotalSeconds % GameConfig.instance.staminaRegenTime));
            }

            PlayerPrefsManager.SetUserStamina(staminaValue);
        }
    }

    public int MaxStamina
    {
        get { return maxStamina; }
    }

    public DateTime LastStaminaTime
    {
        get { return staminaValue.lastTime; }
    }

    public string PlayerName
    {
        get { return playerName; }
        set
        {
            playerName = value;
            PlayerPrefsManager.SetPlayerName(playerName);
        }
    }

    public int Food
    {
        get { return food; }
        set
        {
            food = value;
            PlayerPrefsManager.SetUserFood(food);
        }
    }

    public Gender PlayerGender
    {
        get { return gender; }
        set
        {
            gender = value;
            PlayerPrefsManager.SetUserGender(gender);
        }
    }

    public int TapCount
    {
        get { return tapCount; }
        set
        {
            tapCount = value;
            PlayerPrefsManager.SetUserTapCount(tapCount);
        }
    }

    public string AvatarId
    {
        get { return avatarId; }
        set
        {
            avatarId = value;
            PlayerPrefsManager.SetUserAvatarId(avatarId);
        }
    }

    public void UserDataRefresh()
    {
        // Assigns fields directly, so nothing is saved back and OnLevelUp does not run; level
        // comes first because both cap lookups read it.
        level = PlayerPrefsManager.GetUserLevel();
        exp = PlayerPrefsManager.GetUserExp();
        maxExp = GetMaxExp();
        gold = PlayerPrefsManager.GetUserGold(GameConfig.instance.initialGold);
        diamond = PlayerPrefsManager.GetUserDiamond(GameConfig.instance.initialDiamond);
        maxStamina = GetMaxStamina();
        // Needs maxStamina already set, as it is the fallback for stored stamina.
        staminaValue = PlayerPrefsManager.GetUserStamina(maxStamina);
        playerName = PlayerPrefsManager.GetPlayerName(DEFAULT_NAME);
        food = PlayerPrefsManager.GetUserFood(GameConfig.instance.initialFood);
        gender = PlayerPrefsManager.GetUserGender();
        tapCount = PlayerPrefsManager.GetUserTapCount();
        avatarId = PlayerPrefsManager.GetUserAvatarId(GameConfig.instance.avatarId);
    }

    private void PreloadUserData()
    {
        PlayerPrefsManager.SetUserLevel(1);
        PlayerPrefsManager.SetUserExp(0);
        PlayerPrefsManager.SetUserAvatarId(GameConfig.instance.avatarId);
    }

    private int GetMaxExp()
    {
        return LevelManager.GetPlayerMaxExp(level);
    }

    private int GetMaxStamina()
    {
        return LevelManager.GetPlayerMaxStamina(level);
    }

    private void OnLevelUp()
    {
        maxStamina = GetMaxStamina();
        // The value equals MaxStamina, so the setter takes its first branch and restarts the regen
        // clock at a full bar.
        Stamina = maxStamina;
    }
}
