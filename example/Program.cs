// The start: plays the game on the engine stand-in. Loads "LoadLevel", taps gear A in the level
// that comes up, waits for the win and the next level, then presses Escape, which quits.
// PlayerPrefs.txt in the working directory keeps the progress between runs.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.sceneLoader = Scenes.Load;
SceneManager.LoadSceneAsync("LoadLevel");
RunUntilLevel();
Console.WriteLine("Level {0} started", GameInfo.levelValue);
GameObject gearA = Scenes.Find("Gear", "A");
if (gearA != null)
{
    Host.Click(gearA);
    RunUntil(() => Host.sceneName == "LoadLevel");
    Console.WriteLine("Level won: next level {0}, best time {1}, points {2}", GameInfo.levelValue, GameInfo.GetPlayerPassAllLevelBestScore(), GameInfo.GetPointCount);
    RunUntilLevel();
    Console.WriteLine("Level {0} started", GameInfo.levelValue);
}
Host.PressKey(KeyCode.Escape);
Host.Run(1f);
Console.WriteLine(Host.quitFlag ? "Quit" : "Still running");

static void RunUntil(Func<bool> done)
{
    for (int i = 0; i < 5000 && !done() && !Host.quitFlag; i++)
    {
        Host.Step();
    }
}

static void RunUntilLevel()
{
    RunUntil(() => Host.sceneName != null && Host.sceneName != "LoadLevel");
    Host.Step();
}
