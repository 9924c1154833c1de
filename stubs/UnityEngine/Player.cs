// Stand-in for the engine (not the engine itself): time, input, screen, application, logging and
// the inspector attributes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// deltaTime is 0.02 s of scaled time a frame, and fixedDeltaTime inside FixedUpdate.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1f;

        public static float fixedDeltaTime
        {
            get { return Host.frameTime; }
        }

        public static float deltaTime
        {
            get { return Host.inFixedStep ? fixedDeltaTime : Host.frameTime * timeScale; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(Host.scaledTime - Host.levelLoadTime); }
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keysDown.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width = 1920;

        public static int height = 1080;

        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// Not the game's own package: nothing here passes the package check in LoadLevel.
    /// </summary>
    public static class Application
    {
        public static string identifier
        {
            get { return "com.example.gear"; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        /// <summary>
        /// Stops the host loop.
        /// </summary>
        public static void Quit()
        {
            Host.quitFlag = true;
        }
    }

    public static class Debug
    {
        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
