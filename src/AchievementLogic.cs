using UnityEngine;

/// <summary>
/// The 15 achievements reached by passing levels, kept in PlayerPrefs, and the play statistics
/// reported through UMManager.
/// </summary>
public class AchievementLogic : MonoBehaviour
{
    private const string achievementKeyStr = "GearAchievementUnlock";

    private static bool[] achievementUnlockFlagArr = new bool[GameInfo.achievementMaxValue];

    /// <summary>
    /// Reads which achievements are unlocked, one key per achievement number.
    /// </summary>
    public static void InitAchievementInfo()
    {
        for (int i = 1; i <= GameInfo.achievementMaxValue; i++)
        {
            achievementUnlockFlagArr[i - 1] = PlayerPrefs.GetInt(achievementKeyStr + i, 0) > 0;
        }
    }

    /// <summary>
    /// Achievement i is reached at passed level i * 10 up to 5, and at 50 + (i - 5) after that,
    /// the same rule that Setting.InitAchievementUI shows.
    /// </summary>
    private static int GetAchievementLevel(int index)
    {
        return index <= 5 ? index * 10 : 50 + (index - 5);
    }

    /// <summary>
    /// Unlocks, saves and reports each achievement reached at the passed level and not unlocked
    /// before; 60 checks them all.
    /// </summary>
    public static void CheckAndUnlockAchievement(int level)
    {
        for (int i = 1; i <= GameInfo.achievementMaxValue; i++)
        {
            if (level >= GetAchievementLevel(i) && !achievementUnlockFlagArr[i - 1])
            {
                achievementUnlockFlagArr[i - 1] = true;
                PlayerPrefs.SetInt(achievementKeyStr + i, 1);
                UMManager.Event("UnlockAchievement", i.ToString());
            }
        }
    }

    public static void SetWinCount(int count)
    {
        UMManager.Event("WinCount", count.ToString());
    }

    public static void SetFailCount(int count)
    {
        UMManager.Event("FailCount", count.ToString());
    }

    public static void SetGameTime(int time)
    {
        UMManager.Event("GameTime", time.ToString());
    }

    public static void SetFirstPassAllTime(int time)
    {
        UMManager.Event("FirstPassAllTime", time.ToString());
    }
}
