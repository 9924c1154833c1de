using System;
using System.IO;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins as a new launch of the game on empty PlayerPrefs, on the scenes of
/// example/Scenes.cs, with the printed output captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private static readonly Type[] staticTypes = { typeof(GameInfo), typeof(AchievementLogic) };

    private readonly TextWriter consoleOut = Console.Out;

    private readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetTempFileName());
        Host.sceneLoader = Scenes.Load;
    }

    protected GameTest()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Relaunch();
    }

    public void Dispose()
    {
        Console.SetOut(consoleOut);
    }

    protected string Output
    {
        get { return output.ToString(); }
    }

    protected static LevelChange Ui
    {
        get { return LevelChange.Instance; }
    }

    protected static Scenes.Wiring Buttons
    {
        get { return Ui.GetComponent<Scenes.Wiring>(); }
    }

    /// <summary>
    /// Starts the program again on what PlayerPrefs hold: a new player loop, whose removed objects
    /// the game's statics see as null, and GameInfo and AchievementLogic read anew.
    /// </summary>
    protected static void Relaunch()
    {
        Host.Reset();
        foreach (Type type in staticTypes)
        {
            DynamicMethod runInitializer = new DynamicMethod("Relaunch", null, Type.EmptyTypes, type.Module, true);
            ILGenerator il = runInitializer.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            runInitializer.Invoke(null, null);
        }
    }

    /// <summary>
    /// Loads "LoadLevel" at that level and runs until the level's scene has started.
    /// </summary>
    protected static void StartLevel(int level)
    {
        GameInfo.levelValue = level;
        SceneManager.LoadSceneAsync("LoadLevel");
        RunUntil(() => Host.sceneName != null && Host.sceneName != "LoadLevel");
        Host.Step();
    }

    /// <summary>
    /// Loads "LoadLevel" and runs until the kept UI has started.
    /// </summary>
    protected static void StartUi()
    {
        SceneManager.LoadSceneAsync("LoadLevel");
        Host.Run(0.1f);
    }

    protected static void RunUntil(Func<bool> done, float seconds = 20f)
    {
        for (int i = 0; i < seconds / 0.02f && !done(); i++)
        {
            Host.Step();
        }
        Assert.True(done());
    }

    protected static T Piece<T>(string tag, string name)
    {
        return Scenes.Find(tag, name).GetComponent<T>();
    }

    protected static void Click(Component component)
    {
        Host.Click(component.gameObject);
    }

    protected int Count(string text)
    {
        return Output.Split(text).Length - 1;
    }
}
