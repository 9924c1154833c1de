/*
 * Routes game events to UMManager analytics calls and drives a rewarded-video component through
 * static methods. InitSDK should run first: it starts analytics, creates a persistent object
 * carrying CSJExample and preloads an ad. ShowCSJRewardVideo stores a callback and clears a
 * success flag. CSJRewardComplete sets that flag, and CSJRewardClose passes it to the callback, so
 * the result is reported only when the video closes.
 */
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Created once by InitCSJ and kept across scene loads. Every ad method checks it for null, so
    /// before InitSDK no ad is loaded or shown.
    /// </summary>
    static GameObject CSJObj = null;

    //需调什么统计SDK都放这里
    public static void InitSDK()
    {
        UMManager.InitSDK();
        InitCSJ();
    }

    private static void InitCSJ()
    {
        // The guard makes repeated InitSDK calls reuse one object instead of adding duplicates,
        // but the preload below still runs on every call.
        if (CSJObj == null)
        {
            CSJObj = new GameObject("CSJObj");
            CSJObj.AddComponent<CSJExample>();
            GameObject.DontDestroyOnLoad(CSJObj);
        }

        LoadCSJRewardVideo();
    }

    public static void ShowDebug(params string[] strArray)
    {
    }

    #region   UM

    public static void StartLevel(int level)
    {
        UMManager.StartLevel(level);
    }

    public static void FinishLevel(int level)
    {
        UMManager.FinishLevel(level);
    }

    public static void FailLevel(int level)
    {
        UMManager.FailLevel(level);
    }

    public static void SetUserLevel(int level)
    {
        UMManager.SetUserLevel(level);
    }

    #endregion


    #region 盗版检测 打点

    public static void StatisticsPiracyInfo(string eventID, System.Collections.Generic.Dictionary<string,string> attributes)
    {
        UMManager.Event(eventID, attributes);
    }

    //显示原本的AD

    public static void ShowSettingUI()
    {
        UMManager.Event("ShowSettingUI");
    }

    public static void ShowOriginalUI()
    {
        UMManager.Event("ShowOriginalUI");
    }

    //跳转应用商店下载

    public static void JumpToSteam()
    {
        UMManager.Event("JumpToSteam");
    }

    public static void JumpToAppstore()
    {
        UMManager.Event("JumpToAppstore");
    }

    public static void JumpToGoogle()
    {
        UMManager.Event("JumpToGoogle");
    }

    public static void JumpToTapTap()
    {
        UMManager.Event("JumpToTapTap");
    }

    // 穿山甲SDK相关
    public static void LoadCSJRewardVideo()
    {
        // 先预加载视频
        if (CSJObj != null)
        {
            CSJObj.GetComponent<CSJExample>().LoadRewardAd();
        }
    }

    /// <summary>
    /// Reset on each show request and set only by CSJRewardComplete, so a video closed before
    /// completing reports false.
    /// </summary>
    static bool playVideoSuccessFlag = false;
    static System.Action<bool> playVideoCallBack = null;
    /// <summary>
    /// Only one callback is held, so a second request made before close replaces the first. With no
    /// CSJObj nothing is shown and the callback is not invoked, but the click event is still
    /// logged.
    /// </summary>
    public static void ShowCSJRewardVideo(System.Action<bool> callBack = null)
    {
        playVideoSuccessFlag = false;
        playVideoCallBack = callBack;
        if (CSJObj != null)
        {
            CSJObj.GetComponent<CSJExample>().ShowRewardAd();
        }
        else
        {
            print("ShowCSJRewardVideo CSJObj null");
        }
        UMManager.Event("CSJClickShowRewardVideo");
    }

    public static void CSJRewardLoadFinish()
    {
        UMManager.Event("CSJRewardLoadFinish");
    }

    public static void CSJRewardShow()
    {
        UMManager.Event("CSJRewardShow");
    }

    public static void CSJRewardComplete()
    {
        UMManager.Event("CSJRewardComplete");
        playVideoSuccessFlag = true;
        // Runs at completion, before close, so the point is saved even when no callback was given.
        GameInfo.SavePlayVideoPoint();
    }

    public static void CSJRewardVerify()
    {
        UMManager.Event("CSJRewardVerify");
    }

    public static void CSJRewardClose()
    {
        // The callback is kept after this call, so a later close with no new show request invokes
        // it again with the current flag.
        if (playVideoCallBack != null)
        {
            playVideoCallBack(playVideoSuccessFlag);
        }
        UMManager.Event("CSJRewardClose");
    }

    public static void CSJRewardBarClick()
    {
        UMManager.Event("CSJRewardBarClick");
    }

    public static void UsePointUnlockLevel()
    {
        UMManager.Event("UsePointUnlockLevel");
    }

    public static void UsePointGoBack()
    {
        UMManager.Event("UsePointGoBack");
    }
}
#endregion
