/*
 * Runs a tabbed settings panel. Six toggles each show one content panel, and a level grid lets the
 * player pick an unlocked level and jump to it. An achievement list and a points readout are
 * painted from GameInfo, and two sliders set and save music and sound volume. Start builds the
 * level and achievement items and wires all listeners once, while OnEnable repaints volumes, level
 * states, achievements and points from GameInfo each time the panel is shown. Level and
 * achievement items are named by their number, and later repaints and clicks use that name to find
 * and identify them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Setting : MonoBehaviour
{ 
    [SerializeField] public Toggle toggleUrl;
    [SerializeField] public Toggle toggleLevel;
    [SerializeField] public Toggle toggleSetting;
    [SerializeField] public Toggle toggleContect;
    [SerializeField] public Toggle togglePoint;
    [SerializeField] public Toggle toggleAchievement;

    [SerializeField] public GameObject urlObj;
    [SerializeField] public GameObject chooseLevelObj;
    [SerializeField] public GameObject settingObj;
    [SerializeField] public GameObject contectObj;
    [SerializeField] public GameObject pointObj;
    [SerializeField] public GameObject achievementObj;


    private GameObject lastChooseToggleObj;
    private GameObject lastShowContentObj;

    /// <summary>
    /// Label color for a toggle that is on; a toggle that is off uses basicLevelTextColor instead.
    /// </summary>
    private Color chooseToggleColor = new Color(0.86f, 0.54f, 0.33f);

    [SerializeField] public Transform levelRootTran;
    [SerializeField] public GameObject levelItem;
    private Color basicLevelTextColor = new Color(0.6f, 0.6f, 0.6f);
    private Color choosedLevelTextColor = new Color(1f, 1f, 1f);
    private Color lockedLevelTextColor = new Color(0.94f, 0.94f, 0.94f);
    /// <summary>
    /// Backgrounds for level items: index 0 is an unlocked level, 1 is the current or chosen level,
    /// and 2 is a locked level.
    /// </summary>
    [SerializeField] public Sprite[] levelItemBGSpriteArr = new Sprite[3];
    /// <summary>
    /// Set to the current level whenever the level items are painted, so the jump button targets
    /// the highlighted level.
    /// </summary>
    private int chooseLevel = 1;
    /// <summary>
    /// Item currently drawn as chosen, kept so the next click can repaint it back to the unlocked
    /// look.
    /// </summary>
    private GameObject lastChooseLevelObj;

    [SerializeField] public GameObject musicSliderObj;
    [SerializeField] public GameObject audioSliderObj;

    [SerializeField] public GameObject achievementItem;
    [SerializeField] public Transform achievementRootTran;
    [SerializeField] public Sprite[] achievementLockSprArr;
    [SerializeField] public Sprite[] achievementUnlockSprArr;
    /// <summary>
    /// Indexed by achievement number minus one, in step with achievementLockSprArr and
    /// achievementUnlockSprArr.
    /// </summary>
    private readonly string[] achievementNameArr = {
        "尝试",
        "耐心",
        "执着",
        "坚定",
        "探索",
        "喜爱",
        "自信",
        "积极",
        "乐观",
        "勇敢",
        "挑战",
        "追求",
        "睿智",
        "优秀",
        "成功"
    };

    [SerializeField] public Text pointText;
    [SerializeField] public Text playGetPointText;
    [SerializeField] public GameObject getPointInfoTextObj;
    [SerializeField] public GameObject getPointInfoForPayTextObj;
    [SerializeField] public GameObject getPointBtnObj;
    [SerializeField] public GameObject usePointInfoTextObj;


    /// <summary>
    /// Becomes true once the level items exist. On first activation Unity calls OnEnable before
    /// Start, so UpdateLevelUI must skip that first call because there is nothing to repaint yet.
    /// </summary>
    private bool createlLevelFlag;

    // Start is called before the first frame update
    void Start()
    {
        InitUI();
    }

    private void OnEnable()
    {
        // On first activation this runs before Start has added the slider listeners, so setting
        // the slider values here does not write them back to PlayerPrefs.
        SetMusicInfo();
        UpdateLevelUI();
        InitAchievementUI();
        RefreshPointInfo();

        SDKManager.ShowSettingUI();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// ClickToTurnTargetUrl casts its int argument to this enum, so buttons pass 0 for steam
    /// through 3 for taptap and the member order must not change.
    /// </summary>
    public enum TargetUrlType
    {
        steam,
        appstore,
        googleplay,
        taptap
    }

    /// <summary>
    /// 初始化所有UI
    /// </summary>
    private void InitUI() 
    {
        // Items are created before the achievement repaint and listener setup so those later steps
        // find their targets.
        InitChooseLevelUI();
        InitAllListening();
        AddSliderListening();
        // OnEnable has already run InitAchievementUI on first show, so this call finds the items
        // by name and only repaints them.
        InitAchievementUI();
    }


    /// <summary>
    /// 设置音量数据
    /// </summary>
    private void SetMusicInfo() 
    {
        if (musicSliderObj != null) 
        {
            // Setting Slider.value invokes onValueChanged when the value differs, so on later
            // openings this calls MusicSliderChange and saves the same value again.
            musicSliderObj.GetComponent<Slider>().value = GameInfo.musicValue;
        }
        if (audioSliderObj != null)
        {
            audioSliderObj.GetComponent<Slider>().value = GameInfo.audioValue;
        }
    }


    #region 选关界面控制
    /// <summary>
    /// 初始化选关界面
    /// </summary>
    private void InitChooseLevelUI()
    {
        if (levelItem != null && levelRootTran != null)
        {
            // Levels run from 1 to levelMaxValue inclusive, giving one item per level.
            for (int i = 1; i <= GameInfo.levelMaxValue; i++)
            {
                GameObject levelItemTemp = Instantiate(levelItem);
                // The item name is its level number; UpdateLevelUI finds items by it and
                // ClickToChooseLevel parses it.
                levelItemTemp.name = i.ToString();
                levelItemTemp.transform.SetParent(levelRootTran);

                Image levelItemImg = levelItemTemp.GetComponent<Image>();
                Text levelItemText =levelItemTemp.transform.Find("Text").GetComponent<Text>();

                levelItemText.text = i.ToString();
                // The current level is checked first, so it is drawn as chosen even if it is above
                // playerMaxActivedLevelValue. For example, with levelValue 4 and max active 3,
                // item 4 is chosen and item 5 is locked.
                if (i == GameInfo.levelValue)
                {
                    levelItemImg.sprite = levelItemBGSpriteArr[1];
                    levelItemText.color = choosedLevelTextColor;
                    lastChooseLevelObj = levelItemTemp;
                    chooseLevel = i;
                }
                else if (i > GameInfo.playerMaxActivedLevelValue)
                {
                    levelItemImg.sprite = levelItemBGSpriteArr[2];
                    levelItemText.color = lockedLevelTextColor;
                }
                else 
                {
                    levelItemImg.sprite = levelItemBGSpriteArr[0];
                    levelItemText.color = basicLevelTextColor;
                }
                // Locked items get the listener too; ClickToChooseLevel ignores clicks above the
                // unlocked limit.
                levelItemTemp.GetComponent<Button>().onClick.AddListener(ClickToChooseLevel);
                levelItemTemp.SetActive(true);
            }
            createlLevelFlag = true;
        }
    }
    /// <summary>
    /// 更新选关界面UI显示
    /// </summary>
    private void UpdateLevelUI()
    {
        if (createlLevelFlag == false) return;

        for (int i = 1; i <= GameInfo.levelMaxValue; i++)
        {
            // Find returns null if no child has this name, and reading gameObject then throws, so
            // this depends on the names set at creation.
            GameObject levelItemTemp = levelRootTran.Find(i.ToString()).gameObject;

            Image levelItemImg = levelItemTemp.GetComponent<Image>();
            Text levelItemText = levelItemTemp.transform.Find("Text").GetComponent<Text>();

            // Every item is repainted, so an item chosen by an earlier click goes back to its
            // unlocked or locked look unless it is the current level.
            if (i == GameInfo.levelValue)
            {
                levelItemImg.sprite = levelItemBGSpriteArr[1];
                levelItemText.color = choosedLevelTextColor;
                lastChooseLevelObj = levelItemTemp;
                chooseLevel = i;
            }
            else if (i > GameInfo.playerMaxActivedLevelValue)
            {
                levelItemImg.sprite = levelItemBGSpriteArr[2];
                levelItemText.color = lockedLevelTextColor;
            }
            else
            {
                levelItemImg.sprite = levelItemBGSpriteArr[0];
                levelItemText.color = basicLevelTextColor;
            }
        }
    }

    private void InitAchievementUI()
    {
        if (achievementItem != null && achievementRootTran != null)
        {
            // 15个成就
            int levelValue = 0;
            int pointValue = 0;

            for (int i = 1; i <= GameInfo.achievementMaxValue; i++)
            {
                // Items made by an earlier call are found by name and painted again.
                Transform achievementItemTran = achievementRootTran.Find(i.ToString());
                // Creates a new item only when no child with this number exists, so repeated calls
                // do not add duplicates.
                GameObject achievementItemTemp = achievementItemTran != null ? achievementItemTran.gameObject : Instantiate(achievementItem);
                achievementItemTemp.name = i.ToString();
                achievementItemTemp.transform.SetParent(achievementRootTran);

                Image achievementItemImg = achievementItemTemp.GetComponent<Image>();
                Text achievementItemText = achievementItemTemp.transform.Find("Text").GetComponent<Text>();

                // Achievements 1 to 5 need levels 10, 20, 30, 40 and 50 and use their own point
                // entry. From 6 on, each needs one level more than the last (6 needs 51, 15 needs
                // 60) and all reuse achievementPoint[4].
                if (i <= 5)
                {
                    levelValue = i * 10;
                    pointValue = GameInfo.achievementPoint[i - 1];
                }
                else 
                {
                    levelValue = 50 + (i - 5);
                    pointValue = GameInfo.achievementPoint[4];
                }

                // The unlock state is computed again each time the panel opens.
                if (GameInfo.GetPassLevelValue >= levelValue)
                {
                    achievementItemImg.sprite = achievementUnlockSprArr[i-1];
                    // An unlocked name is wrapped in a rich-text color tag; locked names keep the
                    // default text color.
                    achievementItemText.text = string.Format("<color=#{0}>{1}</color>   (通过第{2}关，完成后获得{3}积分)", "DB8A53", achievementNameArr[i - 1], levelValue, pointValue);
                }
                else
                {
                    achievementItemImg.sprite = achievementLockSprArr[i-1];
                    achievementItemText.text = string.Format("{0}   (通过第{1}关，完成后获得{2}积分)", achievementNameArr[i - 1], levelValue, pointValue);
                }
                achievementItemTemp.SetActive(true);
            }
        }
    }

    private void RefreshPointInfo()
    {
        if (pointText != null)
        {
            // The points total and the per-video reward are read from GameInfo each time, so this
            // also serves as the refresh after a rewarded video.
            pointText.text = string.Format("积分：{0}", GameInfo.GetPointCount);
        }
        if (playGetPointText != null) 
        {
            playGetPointText.text = string.Format("欣赏+{0}", GameInfo.NowPlayVideoPointValue);
        }
        // These four objects are always set to the same visible state whenever points are
        // refreshed.
        if (getPointInfoTextObj != null)
        {
            getPointInfoTextObj.SetActive(true);
        }
        if (getPointInfoForPayTextObj != null)
        {
            getPointInfoForPayTextObj.SetActive(false);
        }
        if (getPointBtnObj != null)
        {
            getPointBtnObj.SetActive(true);
        }
        if (usePointInfoTextObj != null)
        {
            usePointInfoTextObj.SetActive(true);
        }
    }

    #endregion

    #region 按钮事件监听控制
    /// <summary>
    /// 初始化按钮事件监听
    /// </summary>
    private void InitAllListening() 
    {
        // 添加跳转相关监听界面
        if (toggleUrl != null) 
        {
            // Listeners are added only once, from Start, so enabling the panel again does not
            // register them twice.
            toggleUrl.onValueChanged.AddListener(ToggleUrlChangeValue);
        }

        // 添加关卡界面监听
        if (toggleLevel != null)
        {
            toggleLevel.onValueChanged.AddListener(ToggleLevelChangeValue);
        }

        // 添加设置界面监听
        if (toggleSetting != null)
        {
            toggleSetting.onValueChanged.AddListener(ToggleSettingChangeValue);
        }
        
        // 添加说明界面监听
        if (toggleContect != null)
        {
            toggleContect.onValueChanged.AddListener(ToggleContectChangeValue);
        }

        // 添加成就事件监听
        if (toggleAchievement != null)
        {
            toggleAchievement.onValueChanged.AddListener(ToggleAchievementChangeValue);
        }

        // 添加积分事件监听
        if (togglePoint != null)
        {
            togglePoint.onValueChanged.AddListener(TogglePointChangeValue);
        }
    }

    /// <summary>
    /// 设置界面关闭按钮监听
    /// </summary>
    public void ClickToClose()
    {
        GameInfo.PlayClickAudio();
        // Hiding the panel means OnEnable repaints everything from GameInfo the next time it is
        // shown.
        this.gameObject.SetActive(false);

        GameInfo.settingUIOpenFlag = false;

    }

    /// <summary>
    /// 点击跳转指定url
    /// </summary>
    /// <param name="value"></param>
    public void ClickToTurnTargetUrl(int value) 
    {
        GameInfo.PlayClickAudio();
        // An int outside 0 to 3 matches no case, so the url stays at its starting value and that
        // page is opened.
        TargetUrlType urlType = (TargetUrlType)value;
        string url = "https://store.steampowered.com/app/STEAM_APP_ID/Gear/";

        switch (urlType) 
        {
            case TargetUrlType.steam:
                url = "https://store.steampowered.com/app/STEAM_APP_ID/Gear/";
                SDKManager.JumpToSteam();
                break;
            case TargetUrlType.appstore:
                url = "https://apps.apple.com/cn/app/idAPPSTORE_APP_ID";
                SDKManager.JumpToAppstore();
                break;
            case TargetUrlType.googleplay:
                url = "https://play.google.com/store/apps/details?id=com.example.gear";
                SDKManager.JumpToGoogle();
                break;
            case TargetUrlType.taptap:
                url = "https://www.taptap.com/app/TAPTAP_APP_ID";
                SDKManager.JumpToTapTap();
                break;
        }
        
        if (url != string.Empty)
        {
            Application.OpenURL(url);
        }
    }

    /// <summary>
    /// 点击选择关卡
    /// </summary>
    public void ClickToChooseLevel()
    {
        GameInfo.PlayClickAudio();
        // The clicked level is taken from the EventSystem's selected object, which the button
        // click has just selected.
        GameObject click_levelItem = EventSystem.current.currentSelectedGameObject;
        // int.Parse throws if the item name is not a number, so level items must keep the names
        // InitChooseLevelUI gives them.
        int clickLevel = int.Parse(click_levelItem.name);
        // Clicks on locked levels leave the highlight and chooseLevel unchanged.
        if (clickLevel <= GameInfo.playerMaxActivedLevelValue)
        {
            chooseLevel = clickLevel;
            if (lastChooseLevelObj != null)
            {
                 // The previous highlight goes back to the unlocked look; this is right because
                 // only unlocked levels can be chosen here.
                 lastChooseLevelObj.GetComponent<Image>().sprite = levelItemBGSpriteArr[0];
                 lastChooseLevelObj.transform.Find("Text").GetComponent<Text>().color = basicLevelTextColor;
            }

            lastChooseLevelObj = click_levelItem;
            lastChooseLevelObj.GetComponent<Image>().sprite = levelItemBGSpriteArr[1];
            lastChooseLevelObj.transform.Find("Text").GetComponent<Text>().color = choosedLevelTextColor;
        }
    }

    /// <summary>
    /// 点击跳转关卡
    /// </summary>
    public void ClickToJumpLevel()
    {
        GameInfo.PlayClickAudio();
        // Checked again here because chooseLevel may come from UpdateLevelUI's current level
        // rather than from a click.
        if (chooseLevel <= GameInfo.playerMaxActivedLevelValue)
        {
            GameInfo.levelValue = chooseLevel;
            // GameInfo.levelValue is set first so that LoadLevel.LevelFinish and the scene loaded
            // next see the chosen level.
            LoadLevel.LevelFinish();

            SceneManager.LoadSceneAsync("LoadLevel");
            // Closing happens after the async load starts, so the panel hides and
            // settingUIOpenFlag clears while the scene loads.
            ClickToClose();
        }
    }


    /// <summary>
    /// 点击播放广告按钮
    /// </summary>
    public void ClickToPlayVideo()
    {
        // The result arrives later through PlayRewardVideoCallBack rather than from this call.
        SDKManager.ShowCSJRewardVideo(PlayRewardVideoCallBack);
    }

    private void PlayRewardVideoCallBack(bool flag) 
    {
        // Only a true result refreshes the points display; on false the readout keeps its old
        // values.
        if (flag)
        {
            RefreshPointInfo();
        }
    }


    #endregion

    #region 各功能界面切换
    /// <summary>
    /// 地址
    /// </summary>
    /// <param name="flag"></param>
    public void ToggleUrlChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (toggleUrl != null)
        {
            GameObject label = toggleUrl.transform.Find("Label").gameObject;
            // Toggle onValueChanged fires both when a toggle turns on and when it turns off, so
            // the label is recolored and the panel shown or hidden to match the new state.
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }
        if (urlObj != null)
        {
            urlObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 关卡
    /// </summary>
    /// <param name="flag"></param>
    public void ToggleLevelChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (toggleLevel != null)
        {
            GameObject label = toggleLevel.transform.Find("Label").gameObject;
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }

        if (chooseLevelObj != null)
        {
            chooseLevelObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="flag"></param>
    public void ToggleSettingChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (toggleSetting != null)
        {
            GameObject label = toggleSetting.transform.Find("Label").gameObject;
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }

        if (settingObj != null)
        {
            settingObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 更多内容
    /// </summary>
    /// <param name="flag"></param>
    public void ToggleContectChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (toggleContect != null)
        {
            GameObject label = toggleContect.transform.Find("Label").gameObject;
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }

        if (contectObj != null)
        {
            contectObj.SetActive(flag);
        }
    }
    
    /// <summary>
    /// 积分
    /// </summary>
    /// <param name="flag"></param>
    public void TogglePointChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (togglePoint != null)
        {
            GameObject label = togglePoint.transform.Find("Label").gameObject;
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }

        if (pointObj != null)
        {
            pointObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 成就
    /// </summary>
    /// <param name="flag"></param>
    public void ToggleAchievementChangeValue(bool flag)
    {
        GameInfo.PlayClickAudio();
        if (toggleAchievement != null)
        {
            GameObject label = toggleAchievement.transform.Find("Label").gameObject;
            label.GetComponent<Text>().color = flag ? chooseToggleColor : basicLevelTextColor;
        }

        if (achievementObj != null)
        {
            achievementObj.SetActive(flag);
        }
    }

    #endregion

    #region 调控音量

    /// <summary>
    /// 添加滑块监听
    /// </summary>
    private void AddSliderListening()
    {
        if (musicSliderObj != null)
        {
            // Both sliders share one pattern: save to PlayerPrefs, store in GameInfo, then apply
            // through GameInfo.
            musicSliderObj.GetComponent<Slider>().onValueChanged.AddListener(MusicSliderChange);
        }
        if (audioSliderObj != null)
        {
            audioSliderObj.GetComponent<Slider>().onValueChanged.AddListener(AudioSliderChange);
        }
    }

    public void MusicSliderChange(float value) 
    {
        print("MusicSliderChange value" + value);

        // Saved under this key first, then the GameInfo value is updated and the volume applied.
        PlayerPrefs.SetFloat("GameMusicValue", value);
        GameInfo.musicValue = value;
        GameInfo.ChangeMusicValue(value);
    }

    public void AudioSliderChange(float value)
    {
        print("AudioSliderChange value" + value);

        // Same steps as MusicSliderChange, but under a separate key and GameInfo value for sound
        // effects.
        PlayerPrefs.SetFloat("GameAudioValue", value);
        GameInfo.audioValue = value;
        GameInfo.ChangeAudioValue(value);
    }

    #endregion
}
