// Stand-in for the Umeng analytics SDK (not the SDK itself): once logging is on, each call prints
// one "[Umeng] ..." line with the channel and its arguments. Nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        private static string channel = string.Empty;

        private static bool logEnabled;

        /// <summary>
        /// The app key is only printed; just the channel is kept, for later log lines.
        /// </summary>
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            channel = channelId;
            Log("StartWithAppKeyAndChannelId", appKey);
        }

        public static void SetLogEnabled(bool value)
        {
            logEnabled = value;
            Log("SetLogEnabled", value.ToString());
        }

        public static void Event(string eventId)
        {
            Log("Event", eventId);
        }

        public static void Event(string eventId, string label)
        {
            Log("Event", eventId, label);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> item in attributes)
            {
                pairs.Add(item.Key + "=" + item.Value);
            }
            Log("Event", eventId, string.Join(",", pairs));
        }

        internal static void Log(string call, params string[] args)
        {
            if (logEnabled)
            {
                Console.WriteLine("[Umeng] " + channel + " " + call + " " + string.Join(" ", args));
            }
        }
    }

    public static class GA
    {
        public static void StartLevel(string level)
        {
            Analytics.Log("StartLevel", level);
        }

        public static void FinishLevel(string level)
        {
            Analytics.Log("FinishLevel", level);
        }

        public static void FailLevel(string level)
        {
            Analytics.Log("FailLevel", level);
        }

        public static void SetUserLevel(int level)
        {
            Analytics.Log("SetUserLevel", level.ToString());
        }
    }
}
