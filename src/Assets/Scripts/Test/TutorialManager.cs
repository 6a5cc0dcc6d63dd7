/*
 * Holds the tutorial's shared static state: the progress value the scene tutorials read and
 * increment, the favourite element, and the tutorial dungeon id. Progress is loaded from
 * PlayerPrefsManager once by the static constructor and is written back only by ResetTutorial and
 * CompleteTutorial. The property setter changes the in-memory value alone.
 */
using UnityEngine;

public class TutorialManager
{
    public const string DUNGEON_ID = "dg_tutorial";
    public static Element favouriteElement;

    #region Tutorial data
    private static int tutorialProgress;

    public static int TutorialProgress
    {
        get
        {
            return tutorialProgress;
        }
        set
        {
            tutorialProgress = value;
        }
    }

    /// <summary>
    /// Runs once before the first static access, so every scene starts from the stored progress.
    /// </summary>
    static TutorialManager()
    {
        tutorialProgress = PlayerPrefsManager.GetTutorialProgress();
    }

    public static bool TutorialDone()
    {
        if (tutorialProgress == (int)TutorialState.TUTORIAL_DONE)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Monster
    public static Monster[] GetTutorialCharacters()
    {
        // Builds one Monster per predefined entry in the config asset. Entries beyond the third
        // would index past the array, and fewer than three leave the remaining slots null.
        TutorialConfig config = Resources.Load<TutorialConfig>("Data/Config/TutorialConfig");
        Monster[] monsterArray = new Monster[3];

        int idx = 0;
        foreach (PredefinedMonster pm in config.battleMonsterList)
        {
            monsterArray[idx] = MonsterFactory.CreateMonster(pm);

            idx++;
        }

        return monsterArray;
    }
    #endregion

    #region Reset Data
    public static void ResetTutorial()
    {
        // Progress 0 is the first tutorial state, and it is saved at once so the restart persists.
        tutorialProgress = 0;
        PlayerPrefsManager.SetTutorialProgress(tutorialProgress);
    }

    public static void CompleteTutorial()
    {
        tutorialProgress = (int)TutorialState.TUTORIAL_DONE;
        PlayerPrefsManager.SetTutorialProgress(tutorialProgress);
    }
    #endregion
}
