/*
 * Runs each level scene. On start it corrects the unlocked level count, widens the camera for
 * narrow screens, and then either fills the thanks-screen texts (level 0) or registers
 * LightStateChange as the callback on every light's LightManager. Lights report their state
 * through that callback. Once every tracked light is open, the win is recorded, progress is
 * advanced and saved, and after short waits the "LoadLevel" scene is loaded. GameFail records a
 * failure and zooms the main camera in step by step before taking the same delayed path to reload.
 * The static instance is set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{

    /// <summary>
    /// Pairs a light object with whether it has reported itself open; each entry sits at the same
    /// index as its object in allLightObj.
    /// </summary>
    public struct LightInfo
    {
        public GameObject lightObj;
        public bool lightOpenFlag;
    }

    /// <summary>
    /// Assigned in Start, so GetLevelManagerObj returns null until a LevelManager has started, and
    /// afterwards returns the most recently started one.
    /// </summary>
    private static LevelManager levelManagerObj = null;
    private LightInfo[] allLightInfo;

    public GameObject[] allLightObj;

    //关卡通关后的奖励数据
    public Text thanksScoreText;  //总玩整个游戏后，历史最好游戏成绩
    public Text thanksTotalTimeText;  //总玩整个游戏后，历史最长游戏时间


    //游戏声音控制
    private GameObject winOrFailSoundObj;

    public static LevelManager GetLevelManagerObj
    {
        get { return levelManagerObj; }
    }

    void Start()
    {
        GameInfo.RepairUnlockLevelCount();   //先校正纠错一下解锁关卡数

        ChangeCameraSize();  //改变摄像机大小
        LoadLevel.LevelStart();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;  //游戏运行中，不会自动休眠，黑屏
        levelManagerObj = this;
        GameInfo.ChangeGameState(GameInfo.GameState.Normal);

        // Level 0 is the thanks screen. It only shows the stored best score and total time, then
        // returns before lights, the sound object or the joystick component are set up.
        if (GameInfo.levelValue == 0)
        {
            //是最后一关，恭喜后面的结算页面
            if (thanksScoreText != null)
            {
                string bestValue = GameInfo.GetPlayerPassAllLevelBestScore();   //历史最好游戏成绩
                if (!string.IsNullOrEmpty(bestValue))
                {
                    thanksScoreText.text = bestValue;
                }
            }

            if (thanksTotalTimeText != null)
            {
                string thanksPlayGameTotalTime = GameInfo.GetPlayGameTotalTime();   //历史最长游戏时间
                if (!string.IsNullOrEmpty(thanksPlayGameTotalTime))
                {
                    thanksTotalTimeText.text = thanksPlayGameTotalTime;
                }
            }
            return;
        }
        if (allLightObj.Length > 0)
        {
            allLightInfo = new LightInfo[allLightObj.Length];
            for (int i = 0; i < allLightObj.Length; i++)
            {
                // A null slot keeps the default LightInfo: its flag stays false and no light can
                // match it, so LightStateChange cannot report a win while such a slot exists.
                if (allLightObj[i] != null)
                {
                    allLightObj[i].GetComponent<LightManager>().InitLight(LightStateChange);
                    LightInfo tmpLightInfo;
                    tmpLightInfo = new LightInfo();
                    tmpLightInfo.lightObj = allLightObj[i];
                    tmpLightInfo.lightOpenFlag = false;
                    allLightInfo[i] = tmpLightInfo;
                }
                else
                {
                    print(string.Format("[Error]LevelManager allLightObj is null,index:{0}", i));
                }
            }
        }

        // PlayFailOrWinAudio reads this object without a check, so it must be found here before
        // any win or fail.
        winOrFailSoundObj = GameObject.FindGameObjectWithTag("WinOrFailSound");  //赢或失败后的播放声音

        gameObject.AddComponent<OperateManager>();  //操作虚拟摇杆
    }

    //根据屏幕宽高比例，改变摄像机的大小
    void ChangeCameraSize()
    {
        float orthSize = GetComponent<Camera>().orthographicSize;
        float wholeWidthValue = orthSize * 2 * (16 / 9f);
        float standardValue = Screen.width * 1f / Screen.height;
        float nowWholeWidthValue = orthSize * 2 * standardValue;
        // Worked example: orthographicSize 5 on a 4:3 screen gives a required width of 17.78 but a
        // visible width of 13.33, so the size becomes 17.78 / (2 × 1.333) ≈ 6.67. Screens 16:9 or
        // wider keep the size unchanged.
        if (nowWholeWidthValue < wholeWidthValue)
        {
            orthSize = wholeWidthValue / (2 * standardValue);   //改变orthographicSize，保证可见宽度不小于16:9屏幕
            GetComponent<Camera>().orthographicSize = orthSize;
        }
    }

    void LightStateChange(GameObject lightObj, bool flag)
    {
        // The single pass stores the reported flag for the matching light and checks every entry.
        // Only when all flags are true does winFlag stay true.
        bool winFlag = true;
        for (int i = 0; i < allLightInfo.Length; i++)
        {
            if (allLightInfo[i].lightObj == lightObj)
            {
                allLightInfo[i].lightOpenFlag = flag;
            }
            if (allLightInfo[i].lightOpenFlag == false)
            {
                winFlag = false;
            }
        }

        if (winFlag)
        {
            GameInfo.ChangeGameState(GameInfo.GameState.Win);
            // Elapsed level time is rounded to whole seconds, so 12.6 is recorded as 13.
            GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, GameInfo.levelValue, (int)Mathf.Round(Time.timeSinceLevelLoad));
            DoDelayChangeGameState(0.5f);
        }
    }

    public void GameFail()
    {
        GameInfo.ChangeGameState(GameInfo.GameState.Fail);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, GameInfo.levelValue, (int)Mathf.Round(Time.timeSinceLevelLoad));
        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        // The zoom target is this object's own orthographicSize minus 1. The object that gets
        // animated is the one tagged MainCamera. The fail sound plays at once, while the win sound
        // only plays after the delayed state change.
        StartCoroutine(DelayGameOver(0.02f, GetComponent<Camera>().orthographicSize - 1f, mainCamera));
        PlayFailOrWinAudio(false);
    }


    /// <summary>
    /// Each run waits timeValue and moves the size a Time.deltaTime fraction toward the target; for
    /// example, 6 toward 5 with deltaTime 0.02 gives 5.98. It then starts a fresh copy of itself
    /// until the size is within 0.1 of the target, and only then schedules the scene change.
    /// </summary>
    IEnumerator DelayGameOver(float timeValue, float targetValue, GameObject cameraObj)
    {
        yield return new WaitForSeconds(timeValue);
        if (cameraObj != null)
        {
            cameraObj.GetComponent<Camera>().orthographicSize = Mathf.Lerp(cameraObj.GetComponent<Camera>().orthographicSize, targetValue, Time.deltaTime);
            if (Mathf.Abs(cameraObj.GetComponent<Camera>().orthographicSize - targetValue) >= 0.1f)
            {
                StartCoroutine(DelayGameOver(timeValue, targetValue, cameraObj));
            }
            else
            {
                DoDelayChangeGameState(0.5f);
            }
        }
    }

    void DoDelayChangeGameState(float waitTime)
    {
        StartCoroutine(DelayChangeGameState(waitTime));
    }

    /// <summary>
    /// Only a Win state updates progress, plays audio and waits one extra second. Any other state
    /// goes straight to loading the "LoadLevel" scene.
    /// </summary>
    IEnumerator DelayChangeGameState(float timeValue)
    {
        yield return new WaitForSeconds(timeValue);
        if (GameInfo.nowGameState == GameInfo.GameState.Win)
        {
            //达到的过关数，统计记录下来
            if (GameInfo.levelValue < GameInfo.levelMaxValue)
            {
                GameInfo.levelValue += 1;
            }
            else
            {
                //成功通关了所有的关卡
                if (GameInfo.playerPassAllLevelFlag == false)
                {
                    GameInfo.playerPassAllLevelFlag = true;
                    GameInfo.SavePlayerPassAllLevelInfo();  //保存玩家成功通关60关的游戏数据
                }
                GameInfo.levelValue = 0;
            }
            // The SDK call and the point notice happen only when this win unlocks a level beyond
            // the highest one unlocked so far.
            if (GameInfo.levelValue > GameInfo.playerMaxActivedLevelValue)
            {
                GameInfo.playerMaxActivedLevelValue = GameInfo.levelValue;
                SDKManager.SetUserLevel(GameInfo.levelValue);   //渠道相关功能逻辑

                LevelChange.Instance.ShowGetPointNotice();
            }

            GameInfo.SavePlayerNowLevelInfo();     //保存玩家游玩的最大关卡
            GameInfo.SavePlayerMaxActivedLevelInfo();     //保存玩家开启的最大关卡

            PlayFailOrWinAudio(true);

            LoadLevel.LevelFinish();   //这里调用表示成功通过了一关

            if (GameInfo.playerPassAllLevelFlag)
            {
                AchievementLogic.CheckAndUnlockAchievement(GameInfo.levelMaxValue);  //传入60，表示检测刷新所有成就
            }
            else
            {
                // For example, with 12 as the highest unlocked level, achievements are checked up
                // to 11.
                AchievementLogic.CheckAndUnlockAchievement(GameInfo.playerMaxActivedLevelValue - 1);   //根据已解锁的关卡序号，修正设置已解锁的成就
            }
            yield return new WaitForSeconds(1f);
        }

        SceneManager.LoadSceneAsync("LoadLevel");
    }

    void PlayFailOrWinAudio(bool winFlag)
    {
        winOrFailSoundObj.GetComponent<WinOrFailSoundManager>().PlayFailOrWinAudio(winFlag);
    }

}
