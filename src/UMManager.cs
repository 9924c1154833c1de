/*
 * Static helpers that forward game analytics to the Umeng SDK. InitSDK starts it with an app key
 * and channel; the level methods report progress by level number; the Event overloads record
 * custom events with no label, a label, or string attributes.
 */
using System.Collections.Generic;
using UnityEngine;

public class UMManager : MonoBehaviour
{
    public static void InitSDK()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "TapTap");
        // SDK logging is turned on with no build check.
        Umeng.Analytics.SetLogEnabled(true);

    }

    public static void StartLevel(int level)
    {
        // The level goes in as text, so 3 becomes "3", while SetUserLevel passes the int.
        Umeng.GA.StartLevel(level.ToString());

    }

    public static void FinishLevel(int level)
    {
        Umeng.GA.FinishLevel(level.ToString());
    }

    public static void FailLevel(int level)
    {
        Umeng.GA.FailLevel(level.ToString());
    }

    public static void SetUserLevel(int level)
    {
        Umeng.GA.SetUserLevel(level);
    }

    public static void Event(string eventID)
    {
        Umeng.Analytics.Event(eventID);
    }

    public static void Event(string eventID, string eventLabel)
    {
        Umeng.Analytics.Event(eventID, eventLabel);
    }

    public static void Event(string eventID, Dictionary<string, string> attributes)
    {
        Umeng.Analytics.Event(eventID, attributes);
    }

}
