// The host's part: builds in code the scenes and prefabs that the engine would load from its
// files, the plainest ones that run every script, with blank placeholder art and sound.
// Host.sceneLoader calls Load.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load builds each scene in code when the host asks for it: LoadLevel gets the hidden UI and audio
/// prefabs, Thanks gets a camera with two texts, and any other name gets the one test level.
/// Program uses Find to reach a gear by tag and name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Stands for the inspector's button wiring, which a copy of the prefab does not carry over.
    /// </summary>
    public class Wiring : MonoBehaviour
    {
        public LevelChange levelChange;
        public Setting setting;
        public MsgBox msgBox;
        public Original original;
        public Button next, back, restart, pause, undo, levelInput, close, jump, video, agree, cancel;
        public Button[] settingUrl = new Button[4];
        public Button[] originalUrl = new Button[4];

        /// <summary>
        /// The host sends Start only to a behaviour whose object is active in the hierarchy, so
        /// these listeners are not added while the UI sits under the inactive Prefabs root. Every
        /// field above must be set by then, or Start throws on the first null.
        /// </summary>
        void Start()
        {
            next.onClick.AddListener(levelChange.GoNextLevel);
            back.onClick.AddListener(levelChange.GoBackLevel);
            restart.onClick.AddListener(levelChange.RestartLevel);
            pause.onClick.AddListener(levelChange.ClickToPause);
            undo.onClick.AddListener(levelChange.ClickToGoBack);
            levelInput.onClick.AddListener(levelChange.LevelTextChange);
            // close and jump each get two listeners, called in the order added: the Setting
            // handler first, then LevelChange.ClickToPlay.
            close.onClick.AddListener(setting.ClickToClose);
            close.onClick.AddListener(levelChange.ClickToPlay);
            jump.onClick.AddListener(setting.ClickToJumpLevel);
            jump.onClick.AddListener(levelChange.ClickToPlay);
            video.onClick.AddListener(setting.ClickToPlayVideo);
            agree.onClick.AddListener(msgBox.ClickToAgree);
            cancel.onClick.AddListener(msgBox.ClickToCancel);
            for (int i = 0; i < 4; i++)
            {
                // A fresh copy is made on each pass. The for variable is one shared variable, so
                // lambdas that captured i directly would all see 4 once the loop ends.
                int value = i;
                settingUrl[i].onClick.AddListener(() => setting.ClickToTurnTargetUrl(value));
                originalUrl[i].onClick.AddListener(() => original.ClickToUrl(value));
            }
        }
    }

    /// <summary>
    /// Called by Host.LoadScene after it has destroyed every root that is not kept, so each branch
    /// builds into a scene that is empty apart from kept objects.
    /// </summary>
    public static void Load(string sceneName)
    {
        if (sceneName == "LoadLevel")
        {
            // Prefabs is made inactive before its children exist, so UI, Audio and everything
            // under them are inactive in the hierarchy. AddComponent sends them no OnEnable, the
            // host never Starts or Updates them, and tag searches skip them.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // LoadLevel is an active root, so its Start and Update run from the next Step, holding
            // references to the hidden UI and Audio objects.
            LoadLevel loadLevel = new GameObject("LoadLevel").AddComponent<LoadLevel>();
            loadLevel.UIObj = BuildUI(prefabs.transform);
            loadLevel.audioManagerObj = Child("Audio", prefabs.transform);
            // Sound gives each object a tag equal to its name; these two are then parented under
            // Audio.
            Sound("BGSound").transform.SetParent(loadLevel.audioManagerObj.transform);
            Sound("BGRandomSound").transform.SetParent(loadLevel.audioManagerObj.transform);
        }
        else if (sceneName == "Thanks")
        {
            // Thanks gets only the camera's LevelManager with its two texts, with no UI prefab and
            // no sound objects.
            LevelManager levelManager = MainCamera();
            levelManager.thanksScoreText = Text("thanksScoreText", levelManager.transform);
            levelManager.thanksTotalTimeText = Text("thanksTotalTimeText", levelManager.transform);
        }
        else
        {
            // Any other scene name, each Level_N included, gets the same level.
            BuildLevel();
        }
    }

    /// <summary>
    /// Every "Level_N": tapping A turns F, which slides R until its switch K reaches T and the
    /// light L is lit; tapping B slides R2 into R3 and the level fails.
    /// </summary>
    private static void BuildLevel()
    {
        // MainCamera leaves allLightObj empty; it is replaced below with the one light.
        LevelManager levelManager = MainCamera();
        Sound("RackMoveSound").AddComponent<RackMoveSound>();
        WinOrFailSoundManager winOrFail = Sound("WinOrFailSound").AddComponent<WinOrFailSoundManager>();
        winOrFail.winOrFailClipArr = new[] { new AudioClip("fail"), new AudioClip("win") };

        // With 1-unit boxes at scale 1, A at x 0 and F at x 0.9 overlap, since the doubled gap
        // (1.8) is under the summed widths (2). A stays clear of R, whose centre is 1.4 away (2.8
        // against 2).
        Gear("A", new Vector2(0f, 0f), GearType.power, GearSize.small);
        Gear("F", new Vector2(0.9f, 0f), GearType.free, GearSize.big);
        // R at (1.4, 0.6) overlaps F: the doubled x gap is 1.0 against 2, and the doubled y gap is
        // 1.2 against 1 + 0.4 = 1.4.
        RackManager rack = Rack("R", new Vector2(1.4f, 0.6f), RackMoveDir.horizontal);
        // K is a child of R and moves with it. K starts 0.3 left of T, and with both boxes 0.2
        // wide it overlaps T once the gap falls under 0.2, that is, after R has slid more than 0.1
        // to the right.
        Piece("K", "MoveKey", new Vector2(1.4f, 0.85f), new Vector2(0.2f, 0.2f), rack.transform).AddComponent<MoveSwitchManager>();
        // T has no parent, so it stays where it is while K moves toward it.
        GameObject target = Piece("T", "SwitchTarget", new Vector2(1.7f, 0.85f), new Vector2(0.2f, 0.2f), null);
        target.AddComponent<TargetPointOffset>();
        // The light sits at x 4, away from every other piece.
        levelManager.allLightObj = new[] { Light("L", new Vector2(4f, 0f), target) };

        // The failing path: B and R2 overlap (doubled y gap 1.2 against 1.4). R2 and R3 start 1.3
        // apart (2.6 against 2), so the two solid racks raise OnCollisionEnter2D once R2 has slid
        // more than 0.3 to the left.
        Gear("B", new Vector2(0f, -3f), GearType.power, GearSize.small);
        Rack("R2", new Vector2(0f, -2.4f), RackMoveDir.horizontal);
        Rack("R3", new Vector2(-1.3f, -2.4f), RackMoveDir.horizontal);
    }

    /// <summary>
    /// The active object of that tag and name, else null.
    /// </summary>
    public static GameObject Find(string tag, string name)
    {
        // Searches only active, undestroyed objects, kept ones included. An inactive gear gives
        // null, and of two with the same name the first in tree order is returned.
        return Array.Find(GameObject.FindGameObjectsWithTag(tag), obj => obj.name == name);
    }

    /// <summary>
    /// A level piece: an AudioSource and a box collider, a trigger on all but racks.
    /// </summary>
    public static GameObject Piece(string name, string tag, Vector2 position, Vector2 size, Transform parent)
    {
        GameObject obj = new GameObject(name);
        obj.tag = tag;
        if (parent != null)
        {
            obj.transform.SetParent(parent);
        }
        obj.transform.position = position;
        // Each piece has its own AudioSource with a blank clip named after it; MoveSwitchManager,
        // for one, plays this source.
        obj.AddComponent<AudioSource>().clip = new AudioClip(name);
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.size = size;
        // A pair counts as a trigger pair if either side is a trigger, so only rack against rack
        // makes a solid contact; every other overlap gives OnTriggerStay2D.
        box.isTrigger = tag != "Rack";
        return obj;
    }

    public static GearManager Gear(string name, Vector2 position, GearType type, GearSize size, bool autoRotate = false)
    {
        GearManager gear = Piece(name, "Gear", position, new Vector2(1f, 1f), null).AddComponent<GearManager>();
        gear.gearType = type;
        gear.gearSize = size;
        // autoRotate stays false unless the caller passes true.
        gear.powerGearAutoRotateFlag = autoRotate;
        gear.audioClipArr = new[] { new AudioClip("press"), new AudioClip("release") };
        return gear;
    }

    public static RackManager Rack(string name, Vector2 position, RackMoveDir dir, Transform parent = null)
    {
        // The long side lies along the move axis: 1 by 0.4 when horizontal, 0.4 by 1 when
        // vertical.
        Vector2 size = dir == RackMoveDir.horizontal ? new Vector2(1f, 0.4f) : new Vector2(0.4f, 1f);
        GameObject obj = Piece(name, "Rack", position, size, parent);
        obj.AddComponent<Rigidbody2D>();
        RackManager rack = obj.AddComponent<RackManager>();
        rack.initDir = dir;
        return rack;
    }

    private static GameObject Light(string name, Vector2 position, GameObject target)
    {
        GameObject light = new GameObject(name);
        light.transform.position = position;
        LightManager lightManager = light.AddComponent<LightManager>();
        // The light is given T, the fixed target, as its switch object rather than the moving K.
        lightManager.allMoveSwitchObj = new[] { target };
        GameObject point = Piece("LightPoint", "LightPoint", position, new Vector2(0.2f, 0.2f), light.transform);
        LightMidManager lightMid = point.AddComponent<LightMidManager>();
        lightMid.lightClosed = new Sprite("lightClosed");
        lightMid.lightOpend = new Sprite("lightOpened");
        point.AddComponent<SpriteRenderer>().sprite = lightMid.lightClosed;
        GameObject left = Piece("LeftLine", "LightLine", position + Vector2.left, new Vector2(0.2f, 0.2f), light.transform);
        GameObject right = Piece("RightLine", "LightLine", position + Vector2.right, new Vector2(0.2f, 0.2f), light.transform);
        // Both lines are switched off before LightLineMove is added, so AddComponent sends it no
        // OnEnable. Each line's target is the other line.
        left.SetActive(false);
        right.SetActive(false);
        left.AddComponent<LightLineMove>().targetTran = right.transform;
        right.AddComponent<LightLineMove>().targetTran = left.transform;
        lightManager.allLightLine = new[] { left, right };
        return light;
    }

    /// <summary>
    /// Builds the object tagged MainCamera, carrying a Camera and the LevelManager. The empty
    /// allLightObj means scenes without lights, such as Thanks, still have an array rather than
    /// null.
    /// </summary>
    private static LevelManager MainCamera()
    {
        GameObject cameraObj = new GameObject("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>();
        LevelManager levelManager = cameraObj.AddComponent<LevelManager>();
        levelManager.allLightObj = new GameObject[0];
        return levelManager;
    }

    private static GameObject Sound(string tag)
    {
        GameObject obj = new GameObject(tag);
        obj.tag = tag;
        obj.AddComponent<AudioSource>();
        return obj;
    }

    /// <summary>
    /// Made as a new object and then parented; passing active false hides it and everything below
    /// it from searches and host messages.
    /// </summary>
    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        obj.SetActive(active);
        return obj;
    }

    private static Text Text(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<Text>();
    }

    private static Button Button(string name, Transform parent)
    {
        return Child(name, parent).AddComponent<Button>();
    }

    /// <summary>
    /// The UI prefab (tag ChangeLevelUI): buttons, backdrop, texts, the store-links panel, the
    /// message box and the pop-up panel.
    /// </summary>
    private static GameObject BuildUI(Transform prefabs)
    {
        GameObject ui = Child("UI", prefabs);
        ui.tag = "ChangeLevelUI";
        LevelChange levelChange = ui.AddComponent<LevelChange>();
        ui.AddComponent<AudioSource>().clip = new AudioClip("click");
        Wiring wiring = ui.AddComponent<Wiring>();
        wiring.levelChange = levelChange;
        levelChange.BGImage = Child("BGImage", ui.transform).AddComponent<Image>();
        levelChange.showLevelText = Text("showLevelText", ui.transform);
        levelChange.inputLevelText = Text("inputLevelText", ui.transform);
        // The level input text doubles as a button, so tapping it calls
        // LevelChange.LevelTextChange.
        wiring.levelInput = levelChange.inputLevelText.gameObject.AddComponent<Button>();
        wiring.next = Button("btnNext", ui.transform);
        wiring.back = Button("btnBack", ui.transform);
        wiring.restart = Button("btnRestart", ui.transform);
        wiring.pause = Button("btnPause", ui.transform);
        wiring.undo = Button("btnUndo", ui.transform);
        // LevelChange gets the buttons' GameObjects and Wiring their Button components; both refer
        // to the same objects.
        levelChange.btnNextObj = wiring.next.gameObject;
        levelChange.btnBackObj = wiring.back.gameObject;
        levelChange.btnRestartObj = wiring.restart.gameObject;
        levelChange.btnPauseObj = wiring.pause.gameObject;
        levelChange.gameNameObj = Child("gameName", ui.transform);

        levelChange.originalUIObj = Child("originalUI", ui.transform, false);
        wiring.original = levelChange.originalUIObj.AddComponent<Original>();

        GameObject msgBoxObj = Child("msgBox", ui.transform, false);
        levelChange.msgBox = wiring.msgBox = msgBoxObj.AddComponent<MsgBox>();
        levelChange.msgBox.msgText = Text("msgText", msgBoxObj.transform);
        wiring.agree = Button("btnAgree", msgBoxObj.transform);
        wiring.cancel = Button("btnCancel", msgBoxObj.transform);

        levelChange.popUIObj = Child("popUI", ui.transform, false);
        // BuildSetting must run before the loop below, which puts the setting URL buttons under
        // setting.urlObj.
        Setting setting = wiring.setting = BuildSetting(levelChange.popUIObj, wiring);
        for (int i = 0; i < 4; i++)
        {
            // Both panels name their buttons url0 to url3, so the names repeat under the two
            // parents.
            wiring.originalUrl[i] = Button("url" + i, levelChange.originalUIObj.transform);
            wiring.settingUrl[i] = Button("url" + i, setting.urlObj.transform);
        }
        return ui;
    }

    private static Setting BuildSetting(GameObject popUI, Wiring wiring)
    {
        Setting setting = popUI.AddComponent<Setting>();
        // The array order decides which toggle and content each Setting field gets below: index 0
        // is Url, through index 5, Achievement.
        string[] tabs = { "Url", "Level", "Setting", "Contect", "Point", "Achievement" };
        Toggle[] toggles = new Toggle[tabs.Length];
        GameObject[] contents = new GameObject[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            toggles[i] = Child("toggle" + tabs[i], popUI.transform).AddComponent<Toggle>();
            Text("Label", toggles[i].transform);
            // Each content panel starts inactive while its toggle stays active.
            contents[i] = Child(tabs[i] + "Content", popUI.transform, false);
        }
        setting.toggleUrl = toggles[0];
        setting.toggleLevel = toggles[1];
        setting.toggleSetting = toggles[2];
        setting.toggleContect = toggles[3];
        setting.togglePoint = toggles[4];
        setting.toggleAchievement = toggles[5];
        setting.urlObj = contents[0];
        setting.chooseLevelObj = contents[1];
        setting.settingObj = contents[2];
        setting.contectObj = contents[3];
        setting.pointObj = contents[4];
        setting.achievementObj = contents[5];

        setting.levelRootTran = Child("levelRoot", contents[1].transform).transform;
        setting.levelItem = Child("levelItem", contents[1].transform, false);
        setting.levelItem.AddComponent<Image>();
        setting.levelItem.AddComponent<Button>();
        Text("Text", setting.levelItem.transform);
        // Three backgrounds, in the order unlocked, current, locked.
        setting.levelItemBGSpriteArr = new[] { new Sprite("levelUnlocked"), new Sprite("levelCurrent"), new Sprite("levelLocked") };
        wiring.jump = Button("btnJump", contents[1].transform);

        setting.musicSliderObj = Child("musicSlider", contents[2].transform);
        setting.musicSliderObj.AddComponent<Slider>();
        setting.audioSliderObj = Child("audioSlider", contents[2].transform);
        setting.audioSliderObj.AddComponent<Slider>();

        setting.pointText = Text("pointText", contents[4].transform);
        setting.playGetPointText = Text("playGetPointText", contents[4].transform);
        setting.getPointInfoTextObj = Child("getPointInfoText", contents[4].transform);
        setting.getPointInfoForPayTextObj = Child("getPointInfoForPayText", contents[4].transform);
        setting.usePointInfoTextObj = Child("usePointInfoText", contents[4].transform);
        wiring.video = Button("btnVideo", contents[4].transform);
        setting.getPointBtnObj = wiring.video.gameObject;

        setting.achievementRootTran = Child("achievementRoot", contents[5].transform).transform;
        setting.achievementItem = Child("achievementItem", contents[5].transform, false);
        setting.achievementItem.AddComponent<Image>();
        Text("Text", setting.achievementItem.transform);
        // One locked and one unlocked sprite per achievement, named from 1, so index i holds
        // achievement i + 1, as AchievementLogic numbers them.
        setting.achievementLockSprArr = new Sprite[GameInfo.achievementMaxValue];
        setting.achievementUnlockSprArr = new Sprite[GameInfo.achievementMaxValue];
        for (int i = 0; i < GameInfo.achievementMaxValue; i++)
        {
            setting.achievementLockSprArr[i] = new Sprite("achievementLocked" + (i + 1));
            setting.achievementUnlockSprArr[i] = new Sprite("achievementUnlocked" + (i + 1));
        }

        // btnClose hangs from popUI itself rather than from one tab, so it is there whichever
        // content is shown.
        wiring.close = Button("btnClose", popUI.transform);
        return setting;
    }
}
