/*
 * Keeps the game's global state and saved progress in static members backed by PlayerPrefs:
 * current and furthest level, an all-levels-passed flag, unlock and point counts, win and fail
 * tallies, per-level best scores and per-level play records, plus the volume of tagged sound
 * objects. Static field initializers read the saved values when the class is first used, so their
 * textual order matters. For example, playerPassAllLevelFlag is derived after
 * playerMaxActivedLevelValue is loaded. The point balance is never stored; it is recomputed from
 * passed levels, an achievement schedule, video rewards and spent points. Score and play records
 * are serialized with LitJson, and level results are passed on to SDKManager and AchievementLogic.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GameInfo : MonoBehaviour
{
    /// <summary>
    /// GearManager reads this on every physics step, and gears turn only while it is Normal.
    /// </summary>
    public enum GameState
    {
        Normal,
        Fail,
        Win,
        ChangeLevel
    }

    public static GameState nowGameState = GameState.Normal;

    /// <summary>
    /// Last level number. It is also the highest level RecordPlayerNowLevelTimeInfo accepts and the
    /// threshold for the all-passed case in GetPassLevelValue.
    /// </summary>
    public const int levelMaxValue = 60;

    /// <summary>
    /// Levels up to this number need no unlock, so RepairUnlockLevelCount counts unlocks only
    /// beyond it.
    /// </summary>
    public const int levelFreeValue = 15;

    /// <summary>
    /// Loaded from PlayerPrefs when the class loads, defaulting to 1. In this class only
    /// SavePlayerNowLevelInfo writes it back, so a change is lost unless that method is called.
    /// </summary>
    public static int levelValue = GetPlayerNowLevelValue();

    /// <summary>
    /// Loaded once at class load, defaulting to 1. SavePlayerMaxActivedLevelInfo persists whatever
    /// this holds at the time of the call.
    /// </summary>
    public static int playerMaxActivedLevelValue = GetPlayerMaxActivedLevelValue();

    public const bool payForGameFlag = false;

    public const int unlockLevelNeedPoint0 = 500;

    public const int unlockLevelNeedPoint1 = 1000;

    public const int unlockLevelNeedPoint2 = 2000;

    private const string unlockLevelKeyStr = "UnlockLevelCountKey";

    private const string repairUnlockLevelFlagKey = "RepairUnlockLevelFlag";

    public const int achievementMaxValue = 15;

    public const int passLevelGetPoint = 100;

    /// <summary>
    /// Achievement rewards in order of completion. GetPointCount pays the last entry again for
    /// every achievement past the fifth.
    /// </summary>
    public static readonly int[] achievementPoint = new int[] { passLevelGetPoint, 200, 300, 400, 500 };

    private const string playVideoPointKey = "PlayVideoPointKey";

    private const int playVideoPointMin = 600;

    private const int playVideoPointMax = 800;

    private const int playVideoPointOffset = 100;

    /// <summary>
    /// Held only in memory, so it starts at 0 whenever the class is loaded. It raises the next
    /// video reward in NowPlayVideoPointValue.
    /// </summary>
    private static int todayPlayVideoCount = 0;

    public const int backToLastNeedPoint = 500;

    private const string usePointKey = "UsePointKey";

    /// <summary>
    /// Initialized after playerMaxActivedLevelValue, because GetPlayerPassAllLevelValue compares
    /// against that value.
    /// </summary>
    public static bool playerPassAllLevelFlag = GetPlayerPassAllLevelValue();

    /// <summary>
    /// While true, GearManager ignores clicks on power gears.
    /// </summary>
    public static bool settingUIOpenFlag = false;

    /// <summary>
    /// Number of unlocks stored under its own key, or 0 when nothing was saved.
    /// </summary>
    public static int GetUnlockLevelCount
    {
        get
        {
            return PlayerPrefs.GetInt(unlockLevelKeyStr, 0);
        }
    }

    public static void ChangeGameState(GameState state)
    {
        nowGameState = state;
    }

    /// <summary>
    /// Increments the saved count by one through a read followed by a write.
    /// </summary>
    public static void SaveUnlockLevelCount()
    {
        PlayerPrefs.SetInt(unlockLevelKeyStr, GetUnlockLevelCount + 1);
    }

    /// <summary>
    /// The body runs once per device: the flag key is written before the count, so later calls do
    /// nothing. If the furthest level is past the free levels, the count is overwritten with the
    /// number of levels beyond them (furthest 20 gives 20 - 15 = 5). Otherwise the stored count is
    /// left unchanged.
    /// </summary>
    public static void RepairUnlockLevelCount()
    {
        int repairFlag = PlayerPrefs.GetInt(repairUnlockLevelFlagKey, 0);
        if (repairFlag == 0)
        {
            PlayerPrefs.SetInt(repairUnlockLevelFlagKey, 1);
            if (playerMaxActivedLevelValue > levelFreeValue)
            {
                PlayerPrefs.SetInt(unlockLevelKeyStr, playerMaxActivedLevelValue - levelFreeValue);
            }
        }
    }

    /// <summary>
    /// Number of passed levels, inferred from the furthest level reached, which is one past the
    /// last passed level. The last level is counted only when the furthest level is at the maximum
    /// and the all-passed flag is set: furthest 60 without the flag gives 59, and with the flag
    /// gives 60.
    /// </summary>
    public static int GetPassLevelValue
    {
        get
        {
            if (playerMaxActivedLevelValue >= levelMaxValue && playerPassAllLevelFlag)
            {
                return levelMaxValue;
            }
            return playerMaxActivedLevelValue - 1;
        }
    }

    /// <summary>
    /// Recomputed on every read from the pass count, the achievement schedule and the two saved
    /// totals. Nothing stores the balance itself.
    /// </summary>
    public static int GetPointCount
    {
        get
        {
            //1.看视频获得的积分
            //2.通关每个关卡的积分
            //3.成就奖励的积分
            //4.积分消耗
            int passLevelPoint = GetPassLevelValue * passLevelGetPoint;
            int achievementPoint = 0;

            // One achievement for every ten passed levels up to 50, then one for each level beyond
            // 50. For example, 30 passed gives 3, and 57 gives 5 + 7 = 12.
            int achievementFinishCount = 0;
            if (GetPassLevelValue <= 50)
            {
                achievementFinishCount = GetPassLevelValue / 10;
            }
            else
            {
                achievementFinishCount = 50 / 10 + (GetPassLevelValue - 50);
            }
            // Rewards are summed in table order, and the last reward repeats past the table
            // length. For 3 achievements this gives 100 + 200 + 300 = 600. For 12 it gives 1500
            // for the table plus 500 × 7, totalling 5000, so 57 passed levels yield 5700 + 5000
            // before video and spent points.
            if (achievementFinishCount > 0)
            {
                if (achievementFinishCount <= GameInfo.achievementPoint.Length)
                {
                    for (int i = 0; i < achievementFinishCount; i++)
                    {
                        achievementPoint += GameInfo.achievementPoint[i];
                    }
                }
                else
                {
                    for (int i = 0; i < GameInfo.achievementPoint.Length; i++)
                    {
                        achievementPoint += GameInfo.achievementPoint[i];
                    }
                    achievementPoint += GameInfo.achievementPoint[GameInfo.achievementPoint.Length - 1] * (achievementFinishCount - GameInfo.achievementPoint.Length);
                }
            }
            return passLevelPoint + achievementPoint + GetPlayVideoPoint - UsePointCount;
        }
    }

    /// <summary>
    /// Total of all video rewards granted so far, or 0 when none were saved.
    /// </summary>
    private static int GetPlayVideoPoint
    {
        get
        {
            return PlayerPrefs.GetInt(playVideoPointKey, 0);
        }
    }

    /// <summary>
    /// Reward for the next video: 600 plus 100 for each video already watched since the class
    /// loaded, capped at 800. The sequence is 600, 700, then 800 from the third video on.
    /// </summary>
    public static int NowPlayVideoPointValue
    {
        get
        {
            int nowVideoPointValue = playVideoPointMin + todayPlayVideoCount * playVideoPointOffset;
            nowVideoPointValue = nowVideoPointValue > playVideoPointMax ? playVideoPointMax : nowVideoPointValue;
            return nowVideoPointValue;
        }
    }

    /// <summary>
    /// Adds the current reward to the saved total before raising the counter, so the granted and
    /// logged rewards match. The next call then pays 100 more, up to the cap.
    /// </summary>
    public static void SavePlayVideoPoint()
    {
        PlayerPrefs.SetInt(playVideoPointKey, GetPlayVideoPoint + NowPlayVideoPointValue);
        Debug.LogFormat("SavePlayVideoPoint NowPlayVideoPointValue:{0},GetPlayVideoPoint:{1}", NowPlayVideoPointValue, GetPlayVideoPoint);
        todayPlayVideoCount++;
    }

    /// <summary>
    /// Total points spent; a negative stored value is read as 0.
    /// </summary>
    public static int UsePointCount
    {
        get
        {
            int usedPoint = PlayerPrefs.GetInt(usePointKey, 0);
            usedPoint = usedPoint < 0 ? 0 : usedPoint;
            return usedPoint;
        }
    }

    /// <summary>
    /// Zero or negative amounts are ignored, so this method never lowers the spent total.
    /// </summary>
    public static void SaveUsePointCount(int count)
    {
        if (count > 0)
        {
            PlayerPrefs.SetInt(usePointKey, UsePointCount + count);
        }
    }

    /// <summary>
    /// Returns level 1 when nothing is saved. It is private and used only by the static
    /// initializer.
    /// </summary>
    private static int GetPlayerMaxActivedLevelValue()
    {
        return PlayerPrefs.GetInt(playerMaxActivedLevelKey, 1);
    }

    /// <summary>
    /// Writes whatever playerMaxActivedLevelValue currently holds, so that field must be updated
    /// before this call.
    /// </summary>
    public static void SavePlayerMaxActivedLevelInfo()
    {
        PlayerPrefs.SetInt(playerMaxActivedLevelKey, playerMaxActivedLevelValue);
    }

    private static int GetPlayerNowLevelValue()
    {
        return PlayerPrefs.GetInt(playerNowLevelKey, 1);
    }

    public static void SavePlayerNowLevelInfo()
    {
        PlayerPrefs.SetInt(playerNowLevelKey, levelValue);
    }

    /// <summary>
    /// A saved "all passed" flag is cleared when the furthest level is below the maximum, and
    /// false is returned then.
    /// </summary>
    private static bool GetPlayerPassAllLevelValue()
    {
        // Runs during static initialization. Clearing the flag rewrites it as 0 through
        // SavePlayerPassAllLevelInfo, which does not report to AchievementLogic while the flag is
        // false.
        int passAllValue = PlayerPrefs.GetInt(playerPassAllLevelKey, 0);
        if (passAllValue > 0 && levelMaxValue > playerMaxActivedLevelValue)
        {
            playerPassAllLevelFlag = false;
            SavePlayerPassAllLevelInfo();
            passAllValue = 0;
        }
        return passAllValue > 0;
    }

    /// <summary>
    /// Each save with the flag true also sends the summed play time to AchievementLogic as the
    /// first all-levels time.
    /// </summary>
    public static void SavePlayerPassAllLevelInfo()
    {
        PlayerPrefs.SetInt(playerPassAllLevelKey, playerPassAllLevelFlag ? 1 : 0);
        if (playerPassAllLevelFlag)
        {
            GetPlayerGameTotalTimeInfo(true);
        }
    }

    #region PlayerPrefs Info
    private const string playerMaxActivedLevelKey = "GearPlayerMaxActivedLevel";

    private const string playerNowLevelKey = "GearPlayerNowLevel";

    private const string playerPassAllLevelKey = "GearPlayerPassAllLevel";

    private const string playerWinCountKey = "GearPlayerWinCount";

    private const string playerFailCountKey = "GearPlayerFailCount";

    private const string playerBestScoreKey = "GearPlayerBestScore";

    private const string playerTotalTimeKey = "GearPlayerTotalTime";

    /// <summary>
    /// Cached copies of the saved tallies. RecordPlayerNowLevelTimeInfo increments these and writes
    /// them through the properties below.
    /// </summary>
    private static int playerWinCount = GetOrSetPlayerWinCount;

    private static int playerFailCount = GetOrSetPlayerFailCount;

    /// <summary>
    /// The setter persists the value and pushes it to AchievementLogic, so one assignment keeps
    /// both in step.
    /// </summary>
    private static int GetOrSetPlayerWinCount
    {
        get
        {
            return PlayerPrefs.GetInt(playerWinCountKey, 0);
        }
        set
        {
            PlayerPrefs.SetInt(playerWinCountKey, value);
            AchievementLogic.SetWinCount(value);
        }
    }

    private static int GetOrSetPlayerFailCount
    {
        get
        {
            return PlayerPrefs.GetInt(playerFailCountKey, 0);
        }
        set
        {
            PlayerPrefs.SetInt(playerFailCountKey, value);
            AchievementLogic.SetFailCount(value);
        }
    }

    /// <summary>
    /// JSON field holding the entry count in both saved records; the other fields are named by
    /// number, counting from 1.
    /// </summary>
    private const string passLevelValueKey = "passLevelValue";

    /// <summary>
    /// Maps each level number to its lowest recorded score.
    /// </summary>
    private static Dictionary<int, int> playerPassLevelBestScoreDic = GetPlayerBestScoreInfo();

    /// <summary>
    /// Maps each level number to every score recorded for it, in play order.
    /// </summary>
    private static Dictionary<int, List<int>> playerTotalTimeDic = GetPlayerTotalTimeInfo();

    /// <summary>
    /// Expects JSON such as {"passLevelValue":2,"1":40,"2":55} and reads keys 1 through the count.
    /// A parse or lookup failure is logged, and entries added before it are kept, so a damaged
    /// record yields a partial or empty dictionary instead of an exception.
    /// </summary>
    private static Dictionary<int, int> GetPlayerBestScoreInfo()
    {
        Dictionary<int, int> levelBestScoreDic = new Dictionary<int, int>();
        string playerBestScoreValue = PlayerPrefs.GetString(playerBestScoreKey, string.Empty);
        if (!string.IsNullOrEmpty(playerBestScoreValue))
        {
            try
            {
                JsonData playerBestScoreJsonData = JsonMapper.ToObject(playerBestScoreValue);
                if (playerBestScoreJsonData != null && playerBestScoreJsonData[passLevelValueKey] != null)
                {
                    int recordLevel = (int)playerBestScoreJsonData[passLevelValueKey];
                    if (recordLevel > 0)
                    {
                        for (int i = 1; i <= recordLevel; i++)
                        {
                            levelBestScoreDic.Add(i, (int)playerBestScoreJsonData[i.ToString()]);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                print(string.Format("[Exception]GameInfo GetPlayerBestScoreInfo ex:{0}", ex.Message));
            }
        }
        return levelBestScoreDic;
    }

    /// <summary>
    /// Rejects levels outside 0 to 60 and negative scores. A Win updates the SDK, the win tally and
    /// the best score, and every other state counts as a failure. In both cases the score is
    /// appended to the level's history and the whole history is saved, which also refreshes the
    /// total in AchievementLogic. Exceptions are logged and swallowed, so a failure midway leaves
    /// the earlier steps applied.
    /// </summary>
    public static void RecordPlayerNowLevelTimeInfo(GameState state, int level, int score)
    {
        try
        {
            if (level < 0 || level > GameInfo.levelMaxValue || score < 0)
            {
                print(string.Format("[Error]RecordPlayerNowLevelTimeInfo stat:{0},level:{1},score:{2}", state, level, score));
                return;
            }
            if (state == GameState.Win)
            {
                SDKManager.FinishLevel(level);
                playerWinCount++;
                GetOrSetPlayerWinCount = playerWinCount;
                if (playerPassLevelBestScoreDic.ContainsKey(level))
                {
                    // Lower is better: the saved best changes only when the new score is smaller.
                    // With a best of 40, a score of 35 stores 35, while a score of 50 leaves 40.
                    if (playerPassLevelBestScoreDic[level] > score)
                    {
                        playerPassLevelBestScoreDic[level] = score;
                        SavePlayerBestScoreInfo();
                    }
                }
                else
                {
                    playerPassLevelBestScoreDic.Add(level, score);
                    SavePlayerBestScoreInfo();
                }
            }
            else
            {
                SDKManager.FailLevel(level);
                playerFailCount++;
                GetOrSetPlayerFailCount = playerFailCount;
            }
            if (playerTotalTimeDic.ContainsKey(level))
            {
                List<int> scoreList = playerTotalTimeDic[level];
                scoreList.Add(score);
                playerTotalTimeDic[level] = scoreList;
            }
            else
            {
                List<int> scoreList = new List<int>();
                scoreList.Add(score);
                playerTotalTimeDic.Add(level, scoreList);
            }
            SavePlayerTotalTimeInfo();
        }
        catch (System.Exception ex)
        {
            print(string.Format("[Exception]RecordPlayerNowLevelTimeInfo ex:{0}", ex.Message));
        }
    }

    /// <summary>
    /// Writes nothing when the dictionary is empty, so an existing saved record is never replaced
    /// by an empty one.
    /// </summary>
    private static void SavePlayerBestScoreInfo()
    {
        if (playerPassLevelBestScoreDic.Count > 0)
        {
            int countValue = playerPassLevelBestScoreDic.Count;

            JsonData jsonData = new JsonData();
            jsonData[passLevelValueKey] = countValue;
            foreach (var item in playerPassLevelBestScoreDic)
            {
                jsonData[item.Key.ToString()] = item.Value;
            }

            PlayerPrefs.SetString(playerBestScoreKey, jsonData.ToJson());
        }
    }

    /// <summary>
    /// Sums the best score of each recorded level as seconds and formats the sum as hh:mm:ss.
    /// Returns an empty string when the sum is 0, and hours above 99 print with more digits.
    /// </summary>
    public static string GetPlayerPassAllLevelBestScore()
    {
        string bestTimeStr = string.Empty;
        int bestTimeSeconds = 0;
        if (playerPassLevelBestScoreDic.Count > 0)
        {
            foreach (var item in playerPassLevelBestScoreDic)
            {
                bestTimeSeconds += item.Value;
            }
        }
        if (bestTimeSeconds > 0)
        {
            int hour = 0;
            int minit = 0;
            int seconds = 0;
            int cacheSeconds = 0;
            hour = bestTimeSeconds / 3600;
            cacheSeconds = bestTimeSeconds - hour * 3600;
            // For example, 3725 s gives 01:02:05.
            minit = cacheSeconds / 60;
            cacheSeconds -= minit * 60;
            seconds = cacheSeconds;
            bestTimeStr = string.Format("{0}:{1}:{2}", hour.ToString("00"), minit.ToString("00"), seconds.ToString("00"));
        }
        return bestTimeStr;
    }

    /// <summary>
    /// Reads the nested format written by SavePlayerTotalTimeInfo: each numbered level holds a play
    /// count under nowLevelPlayCountKey and one numbered field per play. Failures are logged, and
    /// levels read before the failure are kept.
    /// </summary>
    private static Dictionary<int, List<int>> GetPlayerTotalTimeInfo()
    {
        Dictionary<int, List<int>> levelTotalTimeDic = new Dictionary<int, List<int>>();
        string playerTimeValue = PlayerPrefs.GetString(playerTotalTimeKey, string.Empty);
        if (!string.IsNullOrEmpty(playerTimeValue))
        {
            try
            {
                JsonData playerTimeJsonData = JsonMapper.ToObject(playerTimeValue);
                if (playerTimeJsonData != null && playerTimeJsonData[passLevelValueKey] != null)
                {
                    int recordLevel = (int)playerTimeJsonData[passLevelValueKey];
                    if (recordLevel > 0)
                    {
                        for (int i = 1; i <= recordLevel; i++)
                        {
                            List<int> singleLevelTotalTimeList = new List<int>();
                            JsonData singleLevelJsonData = playerTimeJsonData[i.ToString()];
                            int singleLevelTotalTimeValue = (int)singleLevelJsonData[nowLevelPlayCountKey];
                            for (int j = 0; j < singleLevelTotalTimeValue; j++)
                            {
                                singleLevelTotalTimeList.Add((int)singleLevelJsonData[(j + 1).ToString()]);
                            }
                            levelTotalTimeDic.Add(i, singleLevelTotalTimeList);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                print(string.Format("[Exception]GameInfo GetPlayerTotalTimeInfo ex:{0}", ex.Message));
            }
        }
        return levelTotalTimeDic;
    }

    private const string nowLevelPlayCountKey = "nowLevelPlayCount";

    /// <summary>
    /// Rewrites the whole history on each call, then recomputes the total and sends it to
    /// AchievementLogic as game time.
    /// </summary>
    private static void SavePlayerTotalTimeInfo()
    {
        if (playerTotalTimeDic.Count > 0)
        {
            int countValue = playerTotalTimeDic.Count;

            JsonData jsonData = new JsonData();
            jsonData[passLevelValueKey] = countValue;
            foreach (var item in playerTotalTimeDic)
            {
                jsonData[item.Key.ToString()] = ListToJsonData(item.Value);
            }
            PlayerPrefs.SetString(playerTotalTimeKey, jsonData.ToJson());

            GetPlayerGameTotalTimeInfo();
        }
    }

    private static List<int> levelTotalTimeList;

    /// <summary>
    /// For example, a list of 30 and 45 becomes {"nowLevelPlayCount":2,"1":30,"2":45}.
    /// </summary>
    private static JsonData ListToJsonData(List<int> timeList)
    {
        JsonData jsonData = new JsonData();
        jsonData[nowLevelPlayCountKey] = timeList.Count;
        for (int i = 0; i < timeList.Count; i++)
        {
            jsonData[(i + 1).ToString()] = timeList[i];
        }
        return jsonData;
    }

    /// <summary>
    /// Uses the same hh:mm:ss formatting as GetPlayerPassAllLevelBestScore, but sums every recorded
    /// play of every level, failed plays included.
    /// </summary>
    public static string GetPlayGameTotalTime()
    {
        string playGameTimeStr = string.Empty;
        int playGameTimeSeconds = 0;
        if (playerTotalTimeDic.Count > 0)
        {
            foreach (var item in playerTotalTimeDic)
            {
                foreach (var scoreValue in item.Value)
                {
                    playGameTimeSeconds += scoreValue;
                }
            }
        }

        if (playGameTimeSeconds > 0)
        {
            int hour = 0;
            int minit = 0;
            int seconds = 0;
            int cacheSeconds = 0;
            hour = playGameTimeSeconds / 3600;
            cacheSeconds = playGameTimeSeconds - hour * 3600;
            minit = cacheSeconds / 60;
            cacheSeconds -= minit * 60;
            seconds = cacheSeconds;
            playGameTimeStr = string.Format("{0}:{1}:{2}", hour.ToString("00"), minit.ToString("00"), seconds.ToString("00"));
        }
        return playGameTimeStr;
    }

    /// <summary>
    /// Sums every recorded play. With the flag set, the sum goes to AchievementLogic as the first
    /// all-levels time; otherwise it goes as total game time. Errors are logged instead of thrown.
    /// </summary>
    private static void GetPlayerGameTotalTimeInfo(bool firstPassAllLevelFlag = false)
    {
        try
        {
            int playerGameTotalTime = 0;
            if (playerTotalTimeDic.Count > 0)
            {
                foreach (var item in playerTotalTimeDic)
                {
                    foreach (var timeValue in item.Value)
                    {
                        playerGameTotalTime += timeValue;
                    }
                }
            }
            if (firstPassAllLevelFlag)
            {
                AchievementLogic.SetFirstPassAllTime(playerGameTotalTime);
            }
            else
            {
                AchievementLogic.SetGameTime(playerGameTotalTime);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogErrorFormat("[Exception]GetPlayerGameTotalTimeInfo ex:{0}", ex.Message);
        }
    }
    #endregion

    #region Game Audio
    //物体名称
    private static string[] audioObjKey = { "Gear", "LightPoint", "MoveKey", "SwitchTarget", "RackMoveSound", "WinOrFailSound", "ChangeLevelUI" };

    /// <summary>
    /// Both arrays hold tags passed to GameObject.FindGameObjectsWithTag, which throws if a tag is
    /// not defined in the project.
    /// </summary>
    private static string[] musicObjKey = { "BGSound", "BGRandomSound" };

    private static List<GameObject> audioObjList = new List<GameObject>();

    /// <summary>
    /// Sound-effect volume last loaded by GetAudioValue, in the 0 to 1 range AudioSource uses.
    /// </summary>
    public static float audioValue = 1.0f;

    private static List<GameObject> musicObjList = new List<GameObject>();

    public static float musicValue = 1.0f;

    /// <summary>
    /// Loads both volumes, defaulting to full, and applies them to the lists gathered by
    /// FindAllAudioSource.
    /// </summary>
    private static void GetAudioValue()
    {
        audioValue = PlayerPrefs.GetFloat("GameAudioValue", 1.0f);
        musicValue = PlayerPrefs.GetFloat("GameMusicValue", 1.0f);

        ChangeMusicValue(musicValue);
        ChangeAudioValue(audioValue);
    }

    /// <summary>
    /// Call this after the scene's tagged objects exist. The effect list is rebuilt on every call,
    /// while the music list is kept once it is filled. The final GetAudioValue call applies the
    /// saved volumes to the newly found sources.
    /// </summary>
    public static void FindAllAudioSource()
    {
        audioObjList.Clear();
        for (int i = 0; i < audioObjKey.Length; i++)
        {
            audioObjList.AddRange(GameObject.FindGameObjectsWithTag(audioObjKey[i]));
        }
        //只查找一次
        if (musicObjList.Count <= 0)
        {
            for (int j = 0; j < musicObjKey.Length; j++)
            {
                musicObjList.AddRange(GameObject.FindGameObjectsWithTag(musicObjKey[j]));
            }
        }
        GetAudioValue();
    }

    /// <summary>
    /// Sets the volume on each listed object that has an AudioSource and skips the rest. Neither
    /// audioValue nor the saved preference changes here.
    /// </summary>
    public static void ChangeAudioValue(float value)
    {
        try
        {
            if (audioObjList.Count > 0)
            {
                foreach (var item in audioObjList)
                {
                    if (item.GetComponent<AudioSource>() != null)
                    {
                        item.GetComponent<AudioSource>().volume = value;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogFormat("[Exception]ChangeAudioValue ex:{0}", ex.Message);
        }
    }

    /// <summary>
    /// Works like ChangeAudioValue, but on the music list.
    /// </summary>
    public static void ChangeMusicValue(float value)
    {
        try
        {
            if (musicObjList.Count > 0)
            {
                foreach (var item in musicObjList)
                {
                    if (item.GetComponent<AudioSource>() != null)
                    {
                        item.GetComponent<AudioSource>().volume = value;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogFormat("[Exception]ChangeMusicValue ex:{0}", ex.Message);
        }
    }

    /// <summary>
    /// Requires LevelChange.Instance to be set when called.
    /// </summary>
    public static void PlayClickAudio()
    {
        LevelChange.Instance.PlayUIAudio();
    }
    #endregion
}
