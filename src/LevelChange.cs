/*
 * Drives the level UI that LoadLevel keeps alive across scenes. It steps the current level forward
 * or back with wrap-around, reloads through the "LoadLevel" scene, pauses by setting
 * Time.timeScale to 0 and opening the pop-up menu, and shows or hides the level label, logo and
 * navigation buttons from GameInfo's progress values. ChangeBGImage picks a speed pair, resets the
 * background alpha and raises BGChangeFlag; Update then moves the alpha toward 1 or 0 each frame
 * until it drops the flag. Start publishes the component as Instance, which LoadLevel's static
 * callbacks depend on. Dialogs go through msgBox, with time frozen while they wait.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelChange : MonoBehaviour {
    /// <summary>
    /// With none, any running fade stops where it is. Show fades from transparent to opaque. Hide
    /// fades from opaque to transparent and then deactivates the image.
    /// </summary>
    public enum BGShowType
    {
        /// <summary>
        /// 背景不动
        /// </summary>
        none,
        /// <summary>
        /// 展现
        /// </summary>
        show,
        /// <summary>
        /// 隐藏
        /// </summary>
        hide
    }
      
    /// <summary>
    /// Chooses which constant pair ChangeBGImage copies into colorChangeValue and
    /// colorChangeValue2.
    /// </summary>
    public enum BGShowSpeed
    {
        normal,
        quickly
    }

    /// <summary>
    /// 关卡文字
    /// </summary>
    public Text inputLevelText;
    /// <summary>
    /// 背景图片的image
    /// </summary>
    public Image BGImage;
    /// <summary>
    /// 展示关卡信息的文字
    /// </summary>
    public Text showLevelText;

    /// <summary>
    /// 跳转下一关按钮
    /// </summary>
    public GameObject btnNextObj;
    /// <summary>
    /// 跳转上一关按钮
    /// </summary>
    public GameObject btnBackObj;
    /// <summary>
    /// 重启关卡按钮
    /// </summary>
    public GameObject btnRestartObj;
    /// <summary>
    /// 弹出关卡菜单按钮
    /// </summary>
    public GameObject btnPauseObj;
    /// <summary>
    /// gear logo
    /// </summary>
    public GameObject gameNameObj;
    /// <summary>
    /// originalUI
    /// </summary>
    public GameObject originalUIObj;

    /// <summary>
    /// Shared dialog, used here for the point notice and by LoadLevel (through Instance) for unlock
    /// prompts.
    /// </summary>
    public MsgBox msgBox;

    public GameObject popUIObj;

    /// <summary>
    /// 背景特效显示类型
    /// </summary>
    BGShowType BGShowValue;
    /// <summary>
    /// 背景特效显示工作变量
    /// </summary>
    bool BGChangeFlag;
    /// <summary>
    /// 背景显示value
    /// </summary>
    const float colorChangeNormalValue = 0.55f;
    /// <summary>
    /// Faster rate, in alpha per second, used for the half of a fade nearest its end. At normal
    /// speed a show takes about 0.5/0.55 ≈ 0.91 s plus 0.5/1.5 ≈ 0.33 s, roughly 1.24 s. Quick
    /// speed takes about 0.63 s plus 0.25 s.
    /// </summary>
    const float colorChangeNormalValue2 = 1.5f;

    /// <summary>
    /// 背景快速消失value
    /// </summary>
    const float colorChangeQuicklyValue = 0.8f;
    const float colorChangeQuicklyValue2 = 2.0f;

    /// <summary>
    /// Next alpha, recomputed from the image's current alpha every frame of a fade.
    /// </summary>
    float colorAlphaValue;
    /// <summary>
    /// Working rates start at the normal pair and are overwritten by every ChangeBGImage call.
    /// </summary>
    float colorChangeValue = 0.55f;
    float colorChangeValue2 = 1.5f;

    /// <summary>
    /// Null until this component's Start has run; if several instances start, the last one wins.
    /// </summary>
    public static LevelChange Instance {get; private set;}

    // Start is called before the first frame update
    void Start() {
        Instance = this;
        // Achievements and SDK are initialised once per Start. The UI object carrying this
        // component is created only once by LoadLevel, so this normally happens once.
        AchievementLogic.InitAchievementInfo();
        SDKManager.InitSDK();
    }

    // Update is called once per frame
    void Update() {
        // Escape quits the application at any point, even during a fade or an open dialog.
        if(Input.GetKeyDown(KeyCode.Escape)){
            Application.Quit();
        }

        // The fade advances only while this flag is up; ChangeBGImage raises it and reaching
        // either end clears it.
        if(BGChangeFlag){
            switch(BGShowValue){
                case BGShowType.none:
                    BGChangeFlag = false;
                    break;
                case BGShowType.show:
                    // 选择颜色变化速率，到达差不多时使用另外一组参数，平滑过渡
                    if(BGImage.color.a >= 0.5f){
                        colorAlphaValue = BGImage.color.a + colorChangeValue2 * Time.deltaTime;
                    }
                    else{
                        colorAlphaValue = BGImage.color.a + colorChangeValue * Time.deltaTime;
                        
                    }
                    
                    // Clamps at fully opaque and ends the fade; the image stays active.
                    if(colorAlphaValue >= 1.0f){
                        colorAlphaValue = 1.0f;
                        BGChangeFlag = false;
                    }
                    // Only alpha changes; the image's RGB is preserved.
                    BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                    break;
                    case BGShowType.hide:
                    if(BGImage.color.a <= 0.5f){
                        colorAlphaValue = BGImage.color.a - colorChangeValue2 * Time.deltaTime;
                    }
                    else{
                        colorAlphaValue = BGImage.color.a - colorChangeValue * Time.deltaTime;
                    }

                    // Reaching zero ends the fade and deactivates the image, so a hidden
                    // background is not left active at alpha 0.
                    if(colorAlphaValue <= 0.0f){
                        colorAlphaValue = 0.0f;
                        BGChangeFlag = false;
                        BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                        BGImage.gameObject.SetActive(false);
                    }
                    else{
                        BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, colorAlphaValue);
                    }
                    break;
                default:
                    BGChangeFlag = false;
                    break;
            }
        }
    }

    /// <summary>
    /// 跳转下一关
    /// </summary>
    public void GoNextLevel(){
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();

        // From the last level the value wraps to 0, which LoadLevel treats as the "Thanks" ending
        // rather than a level.
        if(GameInfo.levelValue < GameInfo.levelMaxValue){
            GameInfo.levelValue += 1;
        }
        else{
            GameInfo.levelValue = 0;
        }
        // The scene load is only started here. The level is saved in the same frame, before the
        // new scene runs.
        SceneManager.LoadSceneAsync("LoadLevel");
        GameInfo.SavePlayerNowLevelInfo();
    }

    /// <summary>
    /// 跳转上一关
    /// </summary>
    public void GoBackLevel(){
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();
        
        // From 0 the value wraps to levelMaxValue. From level 1 it goes to 0, the "Thanks" screen.
        if(GameInfo.levelValue > 0){
            GameInfo.levelValue -= 1;
        }
        else{
            GameInfo.levelValue = GameInfo.levelMaxValue;
        }
        SceneManager.LoadSceneAsync("LoadLevel");
        GameInfo.SavePlayerNowLevelInfo();
    }

    /// <summary>
    /// 重启当前关卡
    /// </summary>
    public void RestartLevel(){
        // Restores timeScale and closes the menu first, so a restart from the pause menu does not
        // load a frozen level.
        ClickToPlay();
        GameInfo.ChangeGameState(GameInfo.GameState.ChangeLevel);
        HideGameNameLogo();
        PlayUIAudio();
        SceneManager.LoadSceneAsync("LoadLevel");
    }

    /// <summary>
    /// 点击设置按钮
    /// </summary>
    public void ClickToPause(){
        // With timeScale 0, Time.deltaTime is 0. This also halts the background fade and any
        // scaled WaitForSeconds.
        Time.timeScale = 0;
        ShowOrHidePopUI(true);
    }

    public void ClickToPlay(){
        Time.timeScale = 1;
        ShowOrHidePopUI(false);
    }

    /// <summary>
    /// 显示或关闭弹出菜单
    /// </summary>
    /// <param name="flag"></param>
    private void ShowOrHidePopUI(bool flag){
        // The GameInfo flag is set even when no pop-up object is assigned.
        GameInfo.settingUIOpenFlag = flag;
        if(popUIObj != null){
            popUIObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 悔棋
    /// </summary>
    public void ClickToGoBack(){
        // Undo only works in the Normal state, so presses during a level change are ignored.
        if(GameInfo.nowGameState == GameInfo.GameState.Normal){
            OperateManager.instance.GoBackToLast();
        }
    }

    public void PlayUIAudio(){
        // Needs an AudioSource on this same GameObject.
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// 输入框文字发生变化
    /// </summary>
    public void LevelTextChange(){
        if(inputLevelText != null){
            // Empty input is ignored, so clearing the field keeps the previous level.
            if(!string.IsNullOrEmpty(inputLevelText.text)){
                GameInfo.levelValue = int.Parse(inputLevelText.text);
            }
        }
    }

    /// <summary>
    /// 背景颜色变化
    /// </summary>
    /// <param name="type"></param>
    public void ChangeBGImage(BGShowType type, BGShowSpeed showSpeed = BGShowSpeed.normal){
        
        // The speed is applied before the type is checked, so even a none call changes the rates
        // for later fades.
        if(showSpeed == BGShowSpeed.normal){
            colorChangeValue = colorChangeNormalValue;
            colorChangeValue2 = colorChangeNormalValue2;
        }
        else{
            colorChangeValue = colorChangeQuicklyValue;
            colorChangeValue2 = colorChangeQuicklyValue2;
        }

        switch(type){
            case BGShowType.none:
                break;
            case BGShowType.show:                
                BGImage.gameObject.SetActive(true);
                // Show always restarts from alpha 0 and hide from alpha 1, whatever the current
                // alpha, so interrupting a fade makes the image jump.
                BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, 0);                
                BGChangeFlag = true;
                break;
            case BGShowType.hide:
                BGImage.gameObject.SetActive(true);
                BGImage.color = new Color(BGImage.color.r, BGImage.color.g, BGImage.color.b, 1);
                BGChangeFlag = true;
                break;
        }  
        // For none the flag is not raised here. If a fade was running, Update sees none on the
        // next frame and stops it at its current alpha.
        BGShowValue = type;
    }

    /// <summary>
    /// 显示关卡信息
    /// </summary>
    /// <param name="levelInfo"></param>
    public void ShowLevelInfo(string levelInfo){
        // Showing a level label always removes the title logo first.
        HideGameNameLogo();

        showLevelText.gameObject.SetActive(true);
        showLevelText.text = levelInfo;
    }

    /// <summary>
    /// 关闭关卡信息显示
    /// </summary>
    public void HideUIObj(){
        showLevelText.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新显示的ui按钮
    /// </summary>
    public void RefreshUIBtn(){
        
        // The title logo appears only on level 1.
        if(GameInfo.levelValue == 1)
        {            
            gameNameObj.SetActive(true);
        }
        else
        {
            gameNameObj.SetActive(false);
        }

        // On level 1 the back button stays hidden until all levels are passed, because going back
        // from 1 wraps to 0.
        if(GameInfo.levelValue == 1 && !GameInfo.playerPassAllLevelFlag)
        {
            btnBackObj.SetActive(false);
        }
        else
        {
            btnBackObj.SetActive(true);
        }

        // Example: max activated level 5. On level 3, next shows and restart hides. On level 5
        // with not all levels passed, restart shows and next hides. If the level is above the max,
        // neither branch runs and both buttons keep their previous state.
        if(GameInfo.playerMaxActivedLevelValue > GameInfo.levelValue){
            btnRestartObj.SetActive(false);
            btnNextObj.SetActive(true);
        }
        else if(GameInfo.playerMaxActivedLevelValue == GameInfo.levelValue){
            if(GameInfo.playerPassAllLevelFlag){
                btnRestartObj.SetActive(false);
                btnNextObj.SetActive(true);
            }
            else{
                btnRestartObj.SetActive(true);
                btnNextObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 隐藏游戏标题logo
    /// </summary>
    private void HideGameNameLogo(){
        if(gameNameObj.activeSelf){
            gameNameObj.SetActive(false);
        }
    }

    /// <summary>
    /// 显示originalUI
    /// </summary>
    public void ShowOriginalUI(){
        if(originalUIObj != null){
            originalUIObj.SetActive(true);
        }
    }

    public void ShowGetPointNotice(){
        // The notice is offered only for levels 11 to 14.
        if(GameInfo.levelValue > 10 && GameInfo.levelValue < 15){
            msgBox.InitMsgInfo(string.Format("恭喜通过关卡,获得{0}积分\n是否欣赏视频,获得更多积分({1})？", GameInfo.passLevelGetPoint, GameInfo.NowPlayVideoPointValue),
                AgreePlayVideo,
                CancelPlayVideo);
            // Time stays frozen until either button is pressed; both callbacks set it back to 1.
            Time.timeScale = 0;
        }
    }

    private void AgreePlayVideo(){
        Time.timeScale = 1;
        // Shows the reward video with a null argument.
        SDKManager.ShowCSJRewardVideo(null);
    }

    private void CancelPlayVideo(){
        Time.timeScale = 1;
    }
}
