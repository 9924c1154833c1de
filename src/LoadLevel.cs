/*
 * Runs in the intermediate "LoadLevel" scene. On the first entry it creates the UI and audio
 * prefabs once and keeps them across scene loads in static fields. It then shows the level number,
 * or "Thanks" for level 0, starts the background fade-in and, after 1.5 seconds, loads the ending
 * scene or "Level_N". LevelStart, called from elsewhere, hides the label, refreshes the buttons,
 * collects audio sources, fades the background out, checks the app identifier and
 * signing-certificate digest, and may require points or a video before a higher level is played.
 * LevelFinish fades the background in quickly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;

public class LoadLevel : MonoBehaviour {
    public GameObject UIObj;
    public GameObject audioManagerObj;

    /// <summary>
    /// Static, so the reference survives scene loads and later Start calls do not create a second
    /// copy.
    /// </summary>
    private static GameObject audioObj;

    private static GameObject btnUIObj = null;

    /// <summary>
    /// Set by CheckLevelUnlock and read by AgreeUnlockLevel when the player accepts.
    /// </summary>
    private static int unlockLevelNeedPoint = 0;

    // Start is called before the first frame update
    void Start() {
        // The prefab is instantiated only on the first Start. Later visits to this scene reuse the
        // kept instance.
        if(UIObj != null && btnUIObj == null){
            btnUIObj = Instantiate(UIObj);
            DontDestroyOnLoad(btnUIObj);
        }

        if(audioManagerObj != null && audioObj == null){
            audioObj = Instantiate(audioManagerObj);
            DontDestroyOnLoad(audioObj);
        }
        
        if(GameInfo.levelValue != 0){
            btnUIObj.GetComponent<LevelChange>().ShowLevelInfo(GameInfo.levelValue.ToString());
        }
        else{
            btnUIObj.GetComponent<LevelChange>().ShowLevelInfo("Thanks");            
        }
        
        // At normal speed the fade-in takes about 1.24 s, so the background is opaque before the
        // 1.5 s delay ends.
        ChangeBGImageColor(LevelChange.BGShowType.show, LevelChange.BGShowSpeed.normal);
        StartCoroutine(DelayLoadScene(1.5f));
    }

    // Update is called once per frame
    void Update() {
        
    }

    private IEnumerator DelayLoadScene(float timeValue){
        // Scaled time, so the wait stalls while timeScale is 0.
        yield return new WaitForSeconds(timeValue);
        if(GameInfo.levelValue == 0){
            SceneManager.LoadSceneAsync("Thanks");
        }
        else{
            SDKManager.StartLevel(GameInfo.levelValue);
            // Example: level 7 loads the scene named "Level_7", so level scenes must follow that
            // naming.
            SceneManager.LoadSceneAsync("Level_" + GameInfo.levelValue);
        }
    }

    /// <summary>
    /// 启动关卡
    /// </summary>
    public static void LevelStart(){
        HideUIObj();
        RefreshUIBtn();
        GameInfo.FindAllAudioSource();
        ChangeBGImageColor(LevelChange.BGShowType.hide, LevelChange.BGShowSpeed.normal);
        // Runs after the background hide starts. A failed check shows the extra UI on top of the
        // level instead of stopping it.
        TestInfo1();
        CheckLevelUnlock();
    }

    /// <summary>
    /// 启动关卡--检验包名与signInfo
    /// </summary>
    private static void TestInfo1(){
        // A different app identifier skips the signature check and goes straight to
        // ShowOriginalUI.
        if (Application.identifier != "com.peldetro.gear")
        {
            ShowOriginalUI();
            return;
        }

        if (!CheckSignInfo())
        {
            ShowOriginalUI();
            return;
        }
    }

    private static void ShowOriginalUI(){
        // Reports package name and version through SDKManager before any UI changes.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("package", Application.identifier);
        dic.Add("version", Application.version);
        SDKManager.StatisticsPiracyInfo("piracy", dic);

        // Without a LevelChange instance to show the panel, the application quits instead.
        if(LevelChange.Instance != null)
        {
            LevelChange.Instance.ShowOriginalUI();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// 改变背景颜色值
    /// </summary>
    /// <param name="type"></param>
    private static void ChangeBGImageColor(LevelChange.BGShowType type, LevelChange.BGShowSpeed showSpeed){
        if(btnUIObj != null){
            btnUIObj.GetComponent<LevelChange>().ChangeBGImage(type, showSpeed);
        }
        else{
            print(string.Format("[Error] LoadLevel ChangeBGImageColor btnUIObj is null,type:{0}", type));
        }
    }

    /// <summary>
    /// 隐藏UI对象
    /// </summary>
    private static void HideUIObj(){
        if(btnUIObj != null){
            btnUIObj.GetComponent<LevelChange>().HideUIObj();
        }
        else{
            print(string.Format("[Error] LoadLevel HideUIObj btnUIObj is null"));            
        }
    }

    /// <summary>
    /// 刷新按钮显示
    /// </summary>
    private static void RefreshUIBtn(){
        if(btnUIObj != null){
            btnUIObj.GetComponent<LevelChange>().RefreshUIBtn();
        }
        else{
            print(string.Format("[Error] LoadLevel RefreshUIBtn btnUIObj is null"));            
        }
    }

    /// <summary>
    /// 通关一个关卡时
    /// </summary>
    public static void LevelFinish(){
        ChangeBGImageColor(LevelChange.BGShowType.show, LevelChange.BGShowSpeed.quickly);
    }

    private static bool CheckSignInfo(){
        // Compares the lowercase hex digest against two accepted values. A null result, from no
        // signatures, matches neither and fails.
        if(GetSignatureMD5Hash() == "fe15fec3463a21135021ef100b1c8f22" || GetSignatureMD5Hash() == "db7fda167f43404171db11a8b48a6dd5"){
            return true;
        }

        return false;
    }

    private static string GetSignatureMD5Hash(){
        // Goes through the Android Java bridge: current activity, then package manager, then
        // package info requested with the GET_SIGNATURES flag. It needs an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        AndroidJavaClass jcPM = new AndroidJavaClass("android.content.pm.PackageManager");

        string packageName = currentActivity.Call<string>("getPackageName");
        int GET_SIGNATURES = jcPM.GetStatic<int>("GET_SIGNATURES");
            
        AndroidJavaObject PM = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            
        AndroidJavaObject packageInfo = PM.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);
            
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
            
        if (signatures != null && signatures.Length > 0)
        {
            // Only the first signing certificate is hashed.
            byte[] fingerprintBytes = signatures[0].Call<byte[]>("toByteArray");
            string md5 = GetSignValidString(fingerprintBytes);
            return md5;
        }
        return null;
    }

    private static string GetSignValidString(byte[] paramArrayOfByte)  
    {  
        AndroidJavaClass localMessageDigest = new AndroidJavaClass("java.security.MessageDigest");  
            
        // Java's MessageDigest with "MD5" gives 16 bytes, which ToHexString turns into 32 hex
        // characters.
        AndroidJavaObject mDigest = localMessageDigest.CallStatic<AndroidJavaObject>("getInstance", "MD5");  
            
        mDigest.Call("update",paramArrayOfByte);  
        byte[] digest = mDigest.Call<byte[]>("digest");  
            
        string hexStr = ToHexString(digest);  
            
        return hexStr;  
    }

    public static string ToHexString(byte[] paramArrayOfByte)  
    {  
        if (paramArrayOfByte == null)  
        {  
            return null;  
        }  
        System.Text.StringBuilder localStringBuilder = new System.Text.StringBuilder(2 * paramArrayOfByte.Length);  
        int i = 0;  
        // The loop ends only through the return once i reaches the length, so an empty array
        // yields an empty string.
        for (;;)  
        {  
            if (i >= paramArrayOfByte.Length)  
            {  
            return localStringBuilder.ToString();  
            }  
            // Java's Integer.toString with radix 16 gives lowercase hex without padding. Example:
            // byte 10 gives "a", which the next step pads to "0a".
            string str = new AndroidJavaClass("java.lang.Integer").CallStatic<string>("toString", 255 & paramArrayOfByte[i], 16);  
            if (str.Length == 1)  
            {  
                str = "0" + str;  
            }
            localStringBuilder.Append(str);  
            i++;  
        }  
    }

    private static void CheckLevelUnlock(){
        unlockLevelNeedPoint = 0;

        // Levels up to 15 are always open. Example: level 17 with an unlock count of 1 gives 17 −
        // 15 = 2 > 1, so a prompt appears.
        if(GameInfo.levelValue > 15)
        {
            if(GameInfo.levelValue - 15 > GameInfo.GetUnlockLevelCount)
            {
                // Cost tiers: levels 16–30 cost 500, 31–50 cost 1000, and above 50 cost 2000.
                if(GameInfo.levelValue < 31)
                {
                    unlockLevelNeedPoint = 500;
                }
                else if(GameInfo.levelValue <= 50)
                {
                    unlockLevelNeedPoint = 1000;
                }
                else
                {
                    unlockLevelNeedPoint = 2000;
                }

                // With enough points the dialog offers to spend them; otherwise it offers a video.
                // Both prompts fire from LevelStart after the level has loaded.
                if(GameInfo.GetPointCount >= unlockLevelNeedPoint)
                {
                    LevelChange.Instance.msgBox.InitMsgInfo(string.Format("是否使用{0}积分，解锁关卡{1}？", unlockLevelNeedPoint, GameInfo.levelValue),
                    AgreeUnlockLevel,
                    CancelUnlockLevel);
                }
                else
                {
                    LevelChange.Instance.msgBox.InitMsgInfo(string.Format("积分不足{0}，是否欣赏视频获取{1}积分", unlockLevelNeedPoint, GameInfo.NowPlayVideoPointValue),
                    AgreePlayVideo,
                    CancelPlayVideo);
                }

                
            }
        }
    }

    /// <summary>
    /// Accepting spends the points, records one more unlocked level and notifies the SDK; the
    /// player stays in the current level.
    /// </summary>
    private static void AgreeUnlockLevel(){
        GameInfo.SaveUsePointCount(unlockLevelNeedPoint);
        GameInfo.SaveUnlockLevelCount();
        SDKManager.UsePointUnlockLevel();
    }

    private static void CancelUnlockLevel(){
        // Declining sends the player back one level through the full reload path.
        LevelChange.Instance.GoBackLevel();
    }

    private static void AgreePlayVideo(){
        SDKManager.ShowCSJRewardVideo(null);
        // The player is sent back a level right after the video is requested, without waiting for
        // it to finish.
        LevelChange.Instance.GoBackLevel();
    }

    private static void CancelPlayVideo(){
        LevelChange.Instance.GoBackLevel();
    }

}
