/*
 * Plays the game through one xUnit test per job, and each test starts from the fresh launch that
 * GameTest's constructor makes on emptied PlayerPrefs. A test drives the host loop with Click,
 * StartLevel, Run and RunUntil, then checks scene names, UI state, saved PlayerPrefs and the
 * printed event lines. Tests that need saved progress write PlayerPrefs first and call Relaunch so
 * the game's statics read it. Times given to Run and RunUntil are seconds of host time advanced in
 * steps, not wall time. One test instead runs the separate example program twice as child
 * processes that share one prefs file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, played through the scenes and the host loop.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Job01_StartMakesTheUiOnceAndLoadsTheLevel()
    {
        // After only the 0.1 s that StartUi runs, the loader is still up, and the alpha range
        // accepts a background that is neither near clear nor near opaque.
        StartUi();
        Assert.Equal("1", Ui.showLevelText.text);
        Assert.InRange(Ui.BGImage.color.a, 0.01f, 0.9f);
        Assert.Contains("[Umeng] TapTap SetLogEnabled True", Output);
        Assert.Contains("[Umeng] TapTap Event CSJRewardLoadFinish", Output);
        // At about 1.4 s in, the loader scene is still showing, and by about 1.6 s Level_1 has
        // replaced it, so these two runs bracket the switch.
        Host.Run(1.3f);
        Assert.Equal("LoadLevel", Host.sceneName);
        Host.Run(0.2f);
        Assert.Equal("Level_1", Host.sceneName);
        Assert.Contains("StartLevel 1", Output);

        Click(Buttons.next);
        Host.Run(2f);
        Assert.Equal("Level_2", Host.sceneName);
        // Exactly one of each after a level change shows that the kept UI and background sound
        // survive the reload without a second copy.
        Assert.Single(GameObject.FindGameObjectsWithTag("ChangeLevelUI"));
        Assert.Single(GameObject.FindGameObjectsWithTag("BGSound"));
    }

    [Fact]
    public void Job02_LevelStartSetsUpCameraButtonsSoundAndChecks()
    {
        // Saved values go in before Relaunch because Relaunch is what makes the game's statics
        // read PlayerPrefs again.
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 20);
        PlayerPrefs.SetFloat("GameAudioValue", 0.3f);
        Relaunch();
        // Set before StartLevel so the camera is sized against a 1440 by 1080 screen rather than
        // the stub's 1920.
        Screen.width = 1440;
        StartLevel(1);

        Assert.Equal(5, GameInfo.GetUnlockLevelCount);
        // The precision argument rounds both values to two decimals, so any size that rounds to
        // 6.67 passes.
        Assert.Equal(6.67f, LevelManager.GetLevelManagerObj.GetComponent<Camera>().orthographicSize, 2);
        Assert.False(Ui.showLevelText.gameObject.activeSelf);
        Assert.True(Ui.gameNameObj.activeSelf);
        Assert.False(Ui.btnBackObj.activeSelf);
        Assert.True(Ui.btnNextObj.activeSelf);
        Assert.False(Ui.btnRestartObj.activeSelf);
        Assert.Equal(0.3f, Piece<AudioSource>("Gear", "A").volume);
        Assert.True(Ui.originalUIObj.activeSelf);
        // The stub's identifier is not the game's package, so the piracy event is expected here.
        Assert.Contains("Event piracy package=com.example.gear,version=1.0", Output);
        Assert.Equal(0, OperateManager.instance.operateIndex);
        Host.Run(2f);
        Assert.False(Ui.BGImage.gameObject.activeSelf);
    }

    [Fact]
    public void Job03_TappedGearTurnsFreeGearWhichSlidesTheRack()
    {
        StartLevel(1);
        // Adds a big power gear at (20, 0) for this test. After 0.5 s it must stand at 22.5
        // degrees, half of gear A's 45, while F turns the other way.
        GearManager auto = Scenes.Gear("Auto", new Vector2(20f, 0f), GearType.power, GearSize.big, true);
        GearManager gearA = Piece<GearManager>("Gear", "A");
        GearManager gearF = Piece<GearManager>("Gear", "F");
        RackManager rack = Piece<RackManager>("Rack", "R");
        AudioSource rackSound = Piece<AudioSource>("RackMoveSound", "RackMoveSound");

        Click(gearA);
        Assert.True(gearA.GetRotateFlag);
        Assert.Equal("release", gearA.GetComponent<AudioSource>().clip.name);
        Host.Run(0.5f);
        // Precision 0 rounds both values to whole degrees, so about 44.5 to 45.5 passes. The rack
        // check at one decimal accepts any x that rounds to 1.6, up from the 1.4 that Job06 puts
        // it back to.
        Assert.Equal(45f, gearA.transform.rotation.eulerAngles.z, 0);
        Assert.Equal(22.5f, auto.transform.rotation.eulerAngles.z, 0);
        Assert.True(gearF.transform.rotation.eulerAngles.z < -20f);
        Assert.Equal(1.64f, rack.transform.position.x, 1);
        Assert.True(rackSound.isPlaying);

        // Forcing Fail in mid-move must freeze the rack and stop its sound. The exact float
        // comparison below allows not even a tiny step.
        GameInfo.ChangeGameState(GameInfo.GameState.Fail);
        float x = rack.transform.position.x;
        Host.Run(0.2f);
        Assert.Equal(x, rack.transform.position.x);
        Assert.False(rackSound.isPlaying);

        // Once back in Normal, resetting A alone must also bring F and the rack to rest.
        GameInfo.ChangeGameState(GameInfo.GameState.Normal);
        gearA.ResetGear(false);
        Host.Run(0.1f);
        Assert.False(gearF.GetRotateFlag);
        Assert.False(rack.GetMoveFlag);
    }

    [Fact]
    public void Job04_SwitchOnTargetLightsTheLightAndWins()
    {
        StartLevel(1);
        TargetPointOffset target = Piece<TargetPointOffset>("SwitchTarget", "T");
        Transform key = Scenes.Find("MoveKey", "K").transform;
        LightMidManager point = Piece<LightMidManager>("LightPoint", "LightPoint");
        AudioSource winSound = Piece<AudioSource>("WinOrFailSound", "WinOrFailSound");

        // Host.Click takes the GameObject directly and gives the same tap as Click on a component.
        Host.Click(Scenes.Find("Gear", "A"));
        RunUntil(() => target.GetPointFlag);
        // Vector3 == is the stub's approximate test, so the key counts as on the target when
        // within 1e-5.
        Assert.True(key.position == target.transform.position);
        Assert.True(target.GetComponent<AudioSource>().isPlaying);
        Assert.True(key.GetComponent<AudioSource>().isPlaying);
        RunUntil(() => point.GetLightOpenFlag);
        Assert.Equal("lightOpened", point.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0.4f, point.transform.localScale.x);
        RunUntil(() => GameInfo.nowGameState == GameInfo.GameState.Win);
        Assert.Contains("FinishLevel 1", Output);
        Assert.Equal(1, PlayerPrefs.GetInt("GearPlayerWinCount"));
        // The best score text must hold level 1's entry as "1": followed by a non-zero digit, so a
        // recorded score of zero fails.
        Assert.Matches("\"1\":[1-9]", PlayerPrefs.GetString("GearPlayerBestScore"));
        Assert.Contains("nowLevelPlayCount", PlayerPrefs.GetString("GearPlayerTotalTime"));

        // After the win the game moves on by itself. Once the loader is up, level 2 must be both
        // the current level and the highest unlocked one.
        RunUntil(() => Host.sceneName == "LoadLevel");
        Assert.Equal(2, GameInfo.levelValue);
        Assert.Equal(2, PlayerPrefs.GetInt("GearPlayerMaxActivedLevel"));
        Assert.Contains("SetUserLevel 2", Output);
        Assert.Equal("win", winSound.clip.name);
        Assert.True(Ui.BGImage.gameObject.activeSelf);
    }

    [Fact]
    public void Job05_RacksTouchingFailAndReloadTheLevel()
    {
        StartLevel(1);
        Camera camera = LevelManager.GetLevelManagerObj.GetComponent<Camera>();
        AudioSource failSound = Piece<AudioSource>("WinOrFailSound", "WinOrFailSound");

        // Tapping B rather than A must end in Fail, with the fail events printed and the counts
        // saved.
        Host.Click(Scenes.Find("Gear", "B"));
        RunUntil(() => GameInfo.nowGameState == GameInfo.GameState.Fail);
        Assert.Contains("FailLevel 1", Output);
        Assert.Contains("FailCount", Output);
        Assert.True(PlayerPrefs.GetInt("GearPlayerFailCount") > 0);
        Assert.Contains("nowLevelPlayCount", PlayerPrefs.GetString("GearPlayerTotalTime"));
        Assert.True(failSound.isPlaying);
        Assert.Equal("fail", failSound.clip.name);
        RunUntil(() => Host.sceneName == "LoadLevel");
        // By the time the loader is up, the camera size must be within 4 to 4.1 and the level
        // number kept for the retry.
        Assert.InRange(camera.orthographicSize, 4f, 4.1f);
        Assert.Equal(1, GameInfo.levelValue);
    }

    [Fact]
    public void Job06_UndoSpendsPointsAndPutsThePiecesBack()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 6);
        Relaunch();
        StartLevel(1);
        GearManager gearA = Piece<GearManager>("Gear", "A");
        RackManager rack = Piece<RackManager>("Rack", "R");
        TargetPointOffset target = Piece<TargetPointOffset>("SwitchTarget", "T");

        Click(gearA);
        RunUntil(() => target.GetPointFlag);
        // The extra 0.2 s lets the beam switch on before the undo, so its turning off can be seen.
        Host.Run(0.2f);
        GameObject beam = Scenes.Find("LightLine", "LeftLine");
        Assert.True(beam.activeSelf);
        Click(Buttons.undo);
        Assert.True(Ui.msgBox.gameObject.activeSelf);
        // Everything is checked straight after agree with no host step between, so the undo must
        // put every piece back within the click itself.
        Click(Buttons.agree);

        Assert.Equal(0, GameInfo.GetPointCount);
        Assert.Contains("UsePointGoBack", Output);
        Assert.False(gearA.GetRotateFlag);
        Assert.Equal(1.4f, rack.transform.position.x, 3);
        Assert.Equal(1.4f, Scenes.Find("MoveKey", "K").transform.position.x, 3);
        Assert.False(target.GetPointFlag);
        Assert.False(beam.activeSelf);
        Assert.Equal(3f, beam.transform.position.x, 3);
        Host.Run(3f);
        Assert.Equal(GameInfo.GameState.Normal, GameInfo.nowGameState);
    }

    [Fact]
    public void Job07_LevelButtonsChangeLevelPauseAndRestart()
    {
        StartLevel(1);
        GearManager gearA = Piece<GearManager>("Gear", "A");
        // Pause stops scaled time and shows the panel, and a tap on A while paused must not start
        // it.
        Click(Buttons.pause);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Ui.popUIObj.activeSelf);
        Click(gearA);
        Assert.False(gearA.GetRotateFlag);
        Click(Buttons.close);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Ui.popUIObj.activeSelf);

        // One step after next, the loader is up and the saved current level is already 2. Back
        // then returns the level to 1.
        Click(Buttons.next);
        Host.Step();
        Assert.Equal("LoadLevel", Host.sceneName);
        Assert.Equal(2, PlayerPrefs.GetInt("GearPlayerNowLevel"));
        Click(Buttons.back);
        Assert.Equal(1, GameInfo.levelValue);

        Click(Buttons.pause);
        // Restart from the pause panel must restore the time scale of 1 itself before Level_1 is
        // reloaded.
        Click(Buttons.restart);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(2f);
        Assert.Equal("Level_1", Host.sceneName);
    }

    [Fact]
    public void Job08_LevelPastFifteenIsUnlockedWithPoints()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 16);
        PlayerPrefs.SetInt("RepairUnlockLevelFlag", 1);
        Relaunch();
        StartLevel(16);
        int points = GameInfo.GetPointCount;

        Assert.True(Ui.msgBox.gameObject.activeSelf);
        Assert.Contains("500", Ui.msgBox.msgText.text);
        Click(Buttons.agree);
        Assert.Equal(points - 500, GameInfo.GetPointCount);
        Assert.Equal(1, GameInfo.GetUnlockLevelCount);
        Assert.Contains("UsePointUnlockLevel", Output);
        Assert.Equal(16, GameInfo.levelValue);
    }

    [Fact]
    public void Job09_RewardVideoCreditsPointsAndRefreshesThePanel()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 10);
        Relaunch();
        StartLevel(10);
        // Tapping A on level 10 must, within the run, open a message box with time stopped, and
        // agreeing must credit 600 video points.
        Host.Click(Scenes.Find("Gear", "A"));
        RunUntil(() => Ui.msgBox.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Click(Buttons.agree);
        Assert.Equal(600, PlayerPrefs.GetInt("PlayVideoPointKey"));
        // The dot does not match a newline, so (.|\n)* lets the pattern span lines. The match
        // checks that these six events appear in this order.
        Assert.Matches("CSJRewardShow(.|\n)*CSJRewardVerify(.|\n)*CSJRewardComplete(.|\n)*CSJRewardClose(.|\n)*CSJRewardLoadFinish(.|\n)*CSJClickShowRewardVideo", Output);

        Click(Buttons.pause);
        Setting setting = Ui.popUIObj.GetComponent<Setting>();
        // A second video takes the stored total from 600 to 1300, so it was worth 700, and the
        // panel then offers 800. Each video here is worth 100 more than the one before, starting
        // at the 600 that Job10 shows.
        Click(Buttons.video);
        Assert.Equal(1300, PlayerPrefs.GetInt("PlayVideoPointKey"));
        Assert.Equal("积分：" + GameInfo.GetPointCount, setting.pointText.text);
        Assert.Equal("欣赏+800", setting.playGetPointText.text);
    }

    [Fact]
    public void Job10_PanelTabsLevelSelectVolumePointsAndAchievements()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 12);
        Relaunch();
        // The highest level is 12 while level 3 is played, so 2 and 12 must show unlocked, 3
        // current, and 13 and up locked.
        StartLevel(3);
        Click(Buttons.pause);
        Host.Step();
        Setting setting = Ui.popUIObj.GetComponent<Setting>();
        Assert.Contains("Event ShowSettingUI", Output);

        // Fires the level tab's event with true, as switching to that tab would.
        setting.toggleLevel.onValueChanged.Invoke(true);
        Assert.True(setting.chooseLevelObj.activeSelf);
        Assert.Equal(0.86f, setting.toggleLevel.transform.Find("Label").GetComponent<Text>().color.r);
        Func<int, string> style = level => setting.levelRootTran.Find(level.ToString()).GetComponent<Image>().sprite.name;
        Assert.Equal(new[] { "levelUnlocked", "levelCurrent", "levelUnlocked", "levelLocked", "levelLocked" }, new[] { style(2), style(3), style(12), style(13), style(60) });
        // Tapping locked 13 must leave the current mark on 3, so the jump that follows reloads
        // level 3.
        Click(setting.levelRootTran.Find("13"));
        Assert.Equal("levelCurrent", style(3));
        Click(Buttons.jump);
        Host.Step();
        Assert.Equal(3, GameInfo.levelValue);
        Assert.Equal("LoadLevel", Host.sceneName);
        Click(Buttons.pause);
        Click(setting.levelRootTran.Find("12"));
        Assert.Equal(new[] { "levelUnlocked", "levelCurrent" }, new[] { style(3), style(12) });
        // Choosing 12 and then closing must drop the choice: on reopening, 3 is current again and
        // jump keeps level 3.
        Click(Buttons.close);
        Click(Buttons.pause);
        Assert.Equal(new[] { "levelCurrent", "levelUnlocked" }, new[] { style(3), style(12) });
        Click(Buttons.jump);
        Assert.Equal(3, GameInfo.levelValue);
        Click(Buttons.pause);
        Click(setting.levelRootTran.Find("12"));
        Click(Buttons.jump);
        Host.Step();
        Assert.Equal(12, GameInfo.levelValue);
        Assert.Equal("LoadLevel", Host.sceneName);

        // The stub Slider fires onValueChanged on a change, so these assignments must save both
        // values and set both volumes straight away.
        setting.musicSliderObj.GetComponent<Slider>().value = 0.4f;
        setting.audioSliderObj.GetComponent<Slider>().value = 0.2f;
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("GameMusicValue"));
        Assert.Equal(0.4f, Piece<AudioSource>("BGSound", "BGSound").volume);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("GameAudioValue"));
        Assert.Equal(0.2f, Ui.GetComponent<AudioSource>().volume);
        // Closing and reopening the panel must show the saved music value and leave both prefs and
        // both volumes as they were set.
        Click(Buttons.close);
        Click(Buttons.pause);
        Assert.Equal(0.4f, setting.musicSliderObj.GetComponent<Slider>().value);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("GameMusicValue"));
        Assert.Equal(0.4f, Piece<AudioSource>("BGSound", "BGSound").volume);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("GameAudioValue"));
        Assert.Equal(0.2f, Ui.GetComponent<AudioSource>().volume);
        // With highest level 12 and no video watched, the panel shows 1200 points and a next video
        // worth 600.
        Assert.Equal("积分：1200", setting.pointText.text);
        Assert.Equal("欣赏+600", setting.playGetPointText.text);
        Transform first = setting.achievementRootTran.Find("1");
        Assert.StartsWith("<color=#DB8A53>", first.Find("Text").GetComponent<Text>().text);
        Assert.Equal("achievementUnlocked1", first.GetComponent<Image>().sprite.name);
        Assert.Equal("achievementLocked2", setting.achievementRootTran.Find("2").GetComponent<Image>().sprite.name);
        Assert.NotNull(setting.achievementRootTran.Find("15"));
    }

    [Fact]
    public void Job11_StoreLinksOpenTheirAddressAndReport()
    {
        StartLevel(1);
        // The original UI shows once at level start. Each link below is clicked once in the
        // settings panel and once in the original UI, so each event and address must appear twice.
        Assert.Equal(1, Count("Event ShowOriginalUI"));
        string[] events = { "JumpToSteam", "JumpToAppstore", "JumpToGoogle", "JumpToTapTap" };
        string[] hosts = { "store.steampowered.com", "apps.apple.com", "play.google.com", "www.taptap.com" };
        for (int i = 0; i < 4; i++)
        {
            Click(Buttons.settingUrl[i]);
            Click(Buttons.originalUrl[i]);
            Assert.Equal(2, Count("Event " + events[i]));
            Assert.Equal(2, Count("OpenURL https://" + hosts[i]));
        }
        // With the original UI hidden, the next level must show it again, bringing the count to 2.
        Ui.originalUIObj.SetActive(false);
        Click(Buttons.next);
        Host.Run(2f);
        Assert.Equal(2, Count("Event ShowOriginalUI"));
    }

    [Fact]
    public void Job12_ThanksScreenShowsBestAndTotalTimes()
    {
        // Saves a win on level 1 in 65 s and a fail on level 2 in 3600 s. The best time must read
        // 00:01:05, which is the 65 s win, and the total 01:01:05, which is 65 + 3600 = 3665 s.
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 65);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, 2, 3600);
        StartUi();
        // Level 0 leads to the Thanks scene rather than a numbered level.
        GameInfo.levelValue = 0;
        StartLevel(0);
        Assert.Equal("Thanks", Host.sceneName);
        Assert.Equal("Thanks", Ui.showLevelText.text);
        Assert.Equal("00:01:05", LevelManager.GetLevelManagerObj.thanksScoreText.text);
        Assert.Equal("01:01:05", LevelManager.GetLevelManagerObj.thanksTotalTimeText.text);
    }

    [Fact]
    public void Job13_ProgressAndSavedTimesAreReadBackByANewProgram()
    {
        // A new file in the temp folder means the two runs share only each other's saves.
        string prefsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
        string first = RunExample(prefsPath);
        string second = RunExample(prefsPath);
        File.Delete(prefsPath);

        // The second run must start at level 2 and report totals that include the first run's win,
        // which shows it read back the file the first run wrote.
        Assert.Contains("Level 1 started", first);
        Assert.Contains("Level 2 started", second);
        Assert.Contains("WinCount 2", second);
        Assert.Contains("points 200", second);
        // Takes the text between "best time " and the next comma in each run's output and parses
        // it as a TimeSpan. The second run's value must be the larger.
        TimeSpan bestFirst = TimeSpan.Parse(Regex.Match(first, "best time (\\S+),").Groups[1].Value);
        TimeSpan bestSecond = TimeSpan.Parse(Regex.Match(second, "best time (\\S+),").Groups[1].Value);
        Assert.True(bestSecond > bestFirst);
        Assert.Contains("Quit", second);
    }

    private static string RunExample(string prefsPath)
    {
        // Finds Example.dll by swapping the tests/bin folder in this test's own output path for
        // example/bin, so both builds must sit at matching places under one root.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", AppContext.BaseDirectory.Replace("/tests/bin/", "/example/bin/") + "Example.dll");
        start.Environment["PLAYERPREFS_PATH"] = prefsPath;
        start.RedirectStandardOutput = true;
        using (Process process = Process.Start(start))
        {
            // Reading all the output before WaitForExit keeps the child from blocking on a full
            // output pipe.
            string text = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return text;
        }
    }

    [Fact]
    public void Job14_PointsCountPassedLevelsAchievementsVideosLessSpent()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 31);
        PlayerPrefs.SetInt("PlayVideoPointKey", 600);
        Relaunch();
        // In the order of the test name, the expected sum is 3000 for passed levels, 600 for
        // achievements and 600 for videos (saved above), less the 500 spent here.
        GameInfo.SaveUsePointCount(500);
        Assert.Equal(3000 + 600 + 600 - 500, GameInfo.GetPointCount);
    }

    [Fact]
    public void Job15_WinningTheLastLevelUnlocksEveryAchievement()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 60);
        Relaunch();
        StartLevel(60);
        Host.Click(Scenes.Find("Gear", "A"));
        // On the last level A leads to the win, and the loader then comes up with level 0, the
        // Thanks level that Job12 uses.
        RunUntil(() => Host.sceneName == "LoadLevel");

        Assert.Equal(0, GameInfo.levelValue);
        Assert.True(GameInfo.playerPassAllLevelFlag);
        Assert.Equal(1, PlayerPrefs.GetInt("GearPlayerPassAllLevel"));
        Assert.Contains("Event FirstPassAllTime", Output);
        Assert.Contains("Event WinCount 1", Output);
        Assert.Contains("Event GameTime", Output);
        for (int i = 1; i <= 15; i++)
        {
            // The newline stops the count for 1 from also matching 10 to 15, which would give 7
            // instead of 1.
            Assert.Equal(1, Count("Event UnlockAchievement " + i + Environment.NewLine));
        }
    }

    [Fact]
    public void Job16_EscapeQuits()
    {
        StartUi();
        Assert.False(Host.quitFlag);
        // The key press must be acted on within the next second of host time by setting the stub's
        // quit flag.
        Host.PressKey(KeyCode.Escape);
        Host.Run(1f);
        Assert.True(Host.quitFlag);
    }

    [Fact]
    public void Job17_MessageBoxRunsTheLatestCallbackAndHides()
    {
        StartUi();
        string answers = string.Empty;
        Ui.msgBox.InitMsgInfo("first", () => answers += "agree1", () => answers += "cancel1");
        // The second InitMsgInfo replaces the first, so agree runs only agree2. A later null agree
        // callback is accepted, and cancel then runs cancel3, which gives "agree2cancel3".
        Ui.msgBox.InitMsgInfo("second", () => answers += "agree2", () => answers += "cancel2");
        Assert.Equal("second", Ui.msgBox.msgText.text);
        Click(Buttons.agree);
        Assert.False(Ui.msgBox.gameObject.activeSelf);
        Ui.msgBox.InitMsgInfo("third", null, () => answers += "cancel3");
        Click(Buttons.cancel);
        Assert.Equal("agree2cancel3", answers);
        Assert.False(Ui.msgBox.gameObject.activeSelf);
    }

    [Fact]
    public void Job18_LevelInputSetsTheLevel()
    {
        StartUi();
        Ui.inputLevelText.text = "7";
        Click(Buttons.levelInput);
        Assert.Equal(7, GameInfo.levelValue);
        Ui.inputLevelText.text = string.Empty;
        // An empty entry must leave the level at 7.
        Click(Buttons.levelInput);
        Assert.Equal(7, GameInfo.levelValue);
    }

    [Fact]
    public void Job19_WinOrFailSoundAndClickSound()
    {
        StartLevel(1);
        WinOrFailSoundManager manager = Piece<WinOrFailSoundManager>("WinOrFailSound", "WinOrFailSound");
        AudioSource sound = manager.GetComponent<AudioSource>();
        manager.PlayFailOrWinAudio(true);
        Assert.Equal("win", sound.clip.name);
        sound.clip = null;
        // A second win call must not set the clip again, so the clip cleared by hand stays null. A
        // fail call then sets the fail clip and plays it.
        manager.PlayFailOrWinAudio(true);
        Assert.Null(sound.clip);
        manager.PlayFailOrWinAudio(false);
        Assert.Equal("fail", sound.clip.name);
        Assert.True(sound.isPlaying);

        // Stopping the UI source first means the click on next must start its sound again.
        Ui.GetComponent<AudioSource>().Stop();
        Click(Buttons.next);
        Assert.True(Ui.GetComponent<AudioSource>().isPlaying);
    }
}
