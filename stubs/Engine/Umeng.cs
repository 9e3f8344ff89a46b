// Stand-in for the Umeng analytics SDK (Umeng.Analytics and Umeng.GA): it sends nothing. It
// remembers that a session was started and, with logging on (SetLogEnabled), writes each call as
// a line to the engine's log.
using StandIn;

namespace Umeng
{
    public class Analytics
    {
        static bool logEnabled;

        /// <summary>The app key of the started session; null before one starts.</summary>
        static string sessionAppKey;

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            sessionAppKey = appKey;
            Write("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value) { logEnabled = value; }

        public static void Event(string eventId) { Write("Event " + eventId); }

        protected static void Write(string call)
        {
            if (!logEnabled) return;
            Engine.Log.WriteLine("[Umeng] " + call + (sessionAppKey == null ? " (no session)" : string.Empty));
        }
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) { Write("StartLevel " + level); }

        public static void FinishLevel(string level) { Write("FinishLevel " + level); }
    }
}
