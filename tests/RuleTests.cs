/*
 * Checks the game's scoring, timing, level-unlock, undo, rack and achievement rules at their
 * boundary values. Each test drives the game through the GameTest helpers. Several tests write
 * PlayerPrefs keys directly and then call Relaunch, so the game starts from that saved state.
 * Host.Run and Host.Step advance simulated time so that scenes load and moving parts act before
 * the assertions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on, at their edges.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PointsAtFiftyAndFiftyOnePassedAllPassedAndSpentEdges()
    {
        // The total grows by 100 per activated level, plus 1500, plus 500 for each level past 51.
        // At 51 that is 5000 + 1500 with no extra; at 52 one extra 500 is added.
        GameInfo.playerMaxActivedLevelValue = 51;
        Assert.Equal(5000 + 1500, GameInfo.GetPointCount);
        GameInfo.playerMaxActivedLevelValue = 52;
        Assert.Equal(5100 + 1500 + 500, GameInfo.GetPointCount);
        GameInfo.playerMaxActivedLevelValue = 60;
        Assert.Equal(5900 + 1500 + 9 * 500, GameInfo.GetPointCount);
        // Passing every level counts as level 61 in the formula: 6000 + 1500 + 10 × 500 = 12500.
        GameInfo.playerPassAllLevelFlag = true;
        Assert.Equal(6000 + 1500 + 10 * 500, GameInfo.GetPointCount);

        // A negative spent value is stored, and then zero and negative amounts are saved. The
        // total must still be 12500, so none of these lowers it.
        PlayerPrefs.SetInt("UsePointKey", -300);
        GameInfo.SaveUsePointCount(0);
        GameInfo.SaveUsePointCount(-5);
        Assert.Equal(12500, GameInfo.GetPointCount);
        GameInfo.SaveUsePointCount(100);
        Assert.Equal(12400, GameInfo.GetPointCount);
    }

    [Fact]
    public void TimesKeepTheLowerBestAndFormatAsHoursMinutesSeconds()
    {
        // Before any win, both time strings are empty rather than "00:00:00".
        Assert.Equal(string.Empty, GameInfo.GetPlayerPassAllLevelBestScore());
        Assert.Equal(string.Empty, GameInfo.GetPlayGameTotalTime());
        // 3725 seconds is 1 h 2 min 5 s. The later 4000 must not replace it as the best time, but
        // 59 must.
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 3725);
        Assert.Equal("01:02:05", GameInfo.GetPlayerPassAllLevelBestScore());
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 4000);
        Assert.Equal("01:02:05", GameInfo.GetPlayerPassAllLevelBestScore());
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, 59);
        Assert.Equal("00:00:59", GameInfo.GetPlayerPassAllLevelBestScore());
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Fail, 1, 1);
        // A win on level 61 and a win with −1 seconds are both ignored, while the failed run's 1
        // second still counts. The total is 3725 + 4000 + 59 + 1 = 7785 s, which is 02:09:45.
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 61, 5);
        GameInfo.RecordPlayerNowLevelTimeInfo(GameInfo.GameState.Win, 1, -1);
        Assert.Equal("02:09:45", GameInfo.GetPlayGameTotalTime());
        // Only the three valid wins are counted.
        Assert.Equal(3, PlayerPrefs.GetInt("GearPlayerWinCount"));
    }

    [Fact]
    public void UnlockCostFollowsTheLevelAndSkipsUnlockedLevels()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 60);
        PlayerPrefs.SetInt("RepairUnlockLevelFlag", 1);
        Relaunch();
        StartLevel(15);
        // Levels up to 15 open with no unlock prompt.
        Assert.False(Ui.msgBox.gameObject.activeSelf);
        int[] levels = { 16, 30, 31, 50, 51 };
        // The cost is 500 for levels 16–30, 1000 for levels 31–50 and 2000 from level 51.
        int[] costs = { 500, 500, 1000, 1000, 2000 };
        for (int i = 0; i < levels.Length; i++)
        {
            LoadLevelScene(levels[i]);
            Assert.Equal(string.Format("是否使用{0}积分，解锁关卡{1}？", costs[i], levels[i]), Ui.msgBox.msgText.text);
        }
        // With one unlock already recorded, level 16 counts as unlocked and opens with no prompt.
        // The box is hidden first so that the assertion reflects this load only.
        PlayerPrefs.SetInt("UnlockLevelCountKey", 1);
        Ui.msgBox.gameObject.SetActive(false);
        LoadLevelScene(16);
        Assert.False(Ui.msgBox.gameObject.activeSelf);
    }

    private static void LoadLevelScene(int level)
    {
        // The level must be set before the scene loads, because the scene reads it at start.
        GameInfo.levelValue = level;
        SceneManager.LoadSceneAsync("Level_" + level);
        // 0.04 s is enough for the scene to load and show any prompt.
        Host.Run(0.04f);
    }

    [Fact]
    public void UnlockCancelOrTooFewPointsGoBackALevel()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 16);
        PlayerPrefs.SetInt("RepairUnlockLevelFlag", 1);
        Relaunch();
        StartLevel(16);
        // Cancelling the unlock sends the player to the LoadLevel scene, one level back, with
        // nothing unlocked.
        Click(Buttons.cancel);
        Host.Step();
        Assert.Equal("LoadLevel", Host.sceneName);
        Assert.Equal(15, GameInfo.levelValue);
        Assert.Equal(0, GameInfo.GetUnlockLevelCount);

        // After 1200 points are spent, the balance is below the 500 cost, so the prompt offers a
        // video instead.
        GameInfo.SaveUsePointCount(1200);
        StartLevel(16);
        Assert.Equal("积分不足500，是否欣赏视频获取600积分", Ui.msgBox.msgText.text);
        // Agreeing plays the video and credits 600 points, but the level still goes back to 15 and
        // is not unlocked.
        Click(Buttons.agree);
        Assert.Equal(15, GameInfo.levelValue);
        Assert.Equal(600, PlayerPrefs.GetInt("PlayVideoPointKey"));
        Assert.Equal(0, GameInfo.GetUnlockLevelCount);
    }

    [Fact]
    public void LevelsWrapBetweenSixtyAndZero()
    {
        StartUi();
        GameInfo.levelValue = 60;
        Click(Buttons.next);
        // Next from 60 wraps to 0, and back from 0 wraps to 60.
        Assert.Equal(0, GameInfo.levelValue);
        Click(Buttons.back);
        Assert.Equal(60, GameInfo.levelValue);
    }

    [Fact]
    public void VideoRewardRisesBy100AndStopsAt800()
    {
        StartUi();
        List<int> totals = new List<int>();
        List<bool> results = new List<bool>();
        for (int i = 0; i < 4; i++)
        {
            SDKManager.ShowCSJRewardVideo(results.Add);
            totals.Add(PlayerPrefs.GetInt("PlayVideoPointKey"));
        }
        // The rewards go 600, 700, 800, then stay at 800, giving running totals of 600, 1300, 2100
        // and 2900. Each callback reports success.
        Assert.Equal(new[] { 600, 1300, 2100, 2900 }, totals);
        Assert.Equal(new[] { true, true, true, true }, results);
    }

    [Fact]
    public void UndoAsksOnlyAfterAMoveInPlayAndOffersAVideoBelow500()
    {
        PlayerPrefs.SetInt("GearPlayerMaxActivedLevel", 6);
        Relaunch();
        StartLevel(1);
        RackManager rack = Piece<RackManager>("Rack", "R");
        // Before any move, undo shows no prompt.
        Click(Buttons.undo);
        Assert.False(Ui.msgBox.gameObject.activeSelf);

        Host.Click(Scenes.Find("Gear", "A"));
        Host.Run(0.1f);
        Click(Buttons.undo);
        Assert.Equal("是否使用500积分，返回上一步？", Ui.msgBox.msgText.text);
        Click(Buttons.cancel);
        // Cancelling spends nothing and leaves the rack's move flag set.
        Assert.Equal(500, GameInfo.GetPointCount);
        Assert.True(rack.GetMoveFlag);

        // Spending 1 point drops the balance to 499, which is just under the cost, so the video
        // offer appears.
        GameInfo.SaveUsePointCount(1);
        Click(Buttons.undo);
        Assert.Equal("积分不足500，是否欣赏视频获取600积分", Ui.msgBox.msgText.text);
        Click(Buttons.cancel);
        Assert.True(rack.GetMoveFlag);

        // Once the game has failed, undo shows no prompt at all.
        GameInfo.ChangeGameState(GameInfo.GameState.Fail);
        Click(Buttons.undo);
        Assert.False(Ui.msgBox.gameObject.activeSelf);
    }

    [Fact]
    public void RackDirectionFollowsTheGearsSideAndTurnAndDrivesAFreeGear()
    {
        StartLevel(1);
        // The expected directions are: a rack above a counterclockwise gear moves left, below
        // moves right, to the right moves up and to the left moves down. Reversing the turn to
        // clockwise sends the rack above to the right.
        RackManager above = Rig(20f, false, Vector2.up, RackMoveDir.horizontal);
        RackManager below = Rig(24f, false, Vector2.down, RackMoveDir.horizontal);
        RackManager right = Rig(28f, false, Vector2.right, RackMoveDir.vertical);
        RackManager left = Rig(32f, false, Vector2.left, RackMoveDir.vertical);
        RackManager aboveClockWise = Rig(36f, true, Vector2.up, RackMoveDir.horizontal);
        // The free gear sits 0.6 above the top rack, as the rack sits 0.6 above its gear, so the
        // moving rack must turn it.
        GearManager free = Scenes.Gear("Free", new Vector2(20f, 11.2f), GearType.free, GearSize.small);
        Host.Run(0.2f);

        Assert.Equal(new[] { Vector2.left, Vector2.right, Vector2.up, Vector2.down, Vector2.right },
            new[] { above.GetMoveDir, below.GetMoveDir, right.GetMoveDir, left.GetMoveDir, aboveClockWise.GetMoveDir });
        Assert.True(above.transform.position.x < 20f);
        Assert.True(free.GetRotateFlag);
        Assert.True(free.GetRotateAngle < 0f);
    }

    /// <summary>
    /// An automatic power gear at (x, 10) with one rack beside it.
    /// </summary>
    private static RackManager Rig(float x, bool clockWise, Vector2 side, RackMoveDir dir)
    {
        // The final true makes the gear turn on its own. The flag picks its direction.
        Scenes.Gear("G" + x, new Vector2(x, 10f), GearType.power, GearSize.small, true).powerGearClockWiseFlag = clockWise;
        // The rack sits 0.6 units from the gear's centre, on the given side.
        return Scenes.Rack("R" + x, new Vector2(x, 10f) + side * 0.6f, dir);
    }

    [Fact]
    public void MidRacksMoveTheSharedTransformOneAtATime()
    {
        StartLevel(1);
        GameObject shared = new GameObject("Mid");
        shared.transform.position = new Vector2(40f, 10f);
        shared.AddComponent<RackMidManager>();
        GearManager first = Scenes.Gear("G1", new Vector2(40f, 10f), GearType.power, GearSize.small, true);
        Scenes.Gear("G2", new Vector2(44f, 10f), GearType.power, GearSize.small, true).powerGearClockWiseFlag = true;
        // Both racks share one transform, under gears that turn in opposite directions.
        foreach (RackManager rack in new[] { Scenes.Rack("M1", new Vector2(40f, 10.6f), RackMoveDir.horizontal, shared.transform), Scenes.Rack("M2", new Vector2(44f, 10.6f), RackMoveDir.horizontal, shared.transform) })
        {
            rack.isMidType = true;
            rack.midTypeMoveTran = shared.transform;
        }
        Host.Run(0.4f);
        float x = shared.transform.position.x;
        // The transform moves only about 0.2 units left, so only the first rack drives it and the
        // two pushes do not cancel.
        Assert.InRange(x, 39.75f, 39.85f);

        // Once the first gear is reset, the second rack takes over and moves the transform right
        // by more than 0.1.
        first.ResetGear(false);
        Host.Run(0.4f);
        Assert.True(shared.transform.position.x > x + 0.1f);
    }

    [Fact]
    public void AchievementsUnlockAtTheirPassedLevelsOnce()
    {
        StartUi();
        int[] passed = { 9, 10, 10, 50, 51, 60 };
        // One achievement unlocks per 10 passed levels up to 50. It goes to 6 at 51 and to 15 at
        // 60. Repeating 10 adds nothing.
        int[] unlocked = { 0, 1, 1, 5, 6, 15 };
        for (int i = 0; i < passed.Length; i++)
        {
            AchievementLogic.CheckAndUnlockAchievement(passed[i]);
            Assert.Equal(unlocked[i], Count("Event UnlockAchievement "));
        }
        // After a relaunch, passing 60 again unlocks nothing new.
        Relaunch();
        StartUi();
        AchievementLogic.CheckAndUnlockAchievement(60);
        Assert.Equal(15, Count("Event UnlockAchievement "));
    }
}
