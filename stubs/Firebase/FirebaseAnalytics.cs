// Stand-in for the Firebase Analytics SDK for Unity (Firebase.Analytics): plain; only records the calls made, sends nothing.
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        // Each call as "name(arguments)", in order.
        public static List<string> Calls = new List<string>();

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Calls.Add("SetAnalyticsCollectionEnabled(" + (enabled ? "true" : "false") + ")");
        }

        public static void SetUserId(string userId)
        {
            Calls.Add("SetUserId(" + userId + ")");
        }

        public static void LogEvent(string name)
        {
            Calls.Add("LogEvent(" + name + ")");
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Calls.Add("LogEvent(" + name + ", " + parameterName + ", " + parameterValue + ")");
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Calls.Add("LogEvent(" + name + ", " + parameterName + ", "
                + parameterValue.ToString("R", CultureInfo.InvariantCulture) + ")");
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            Calls.Add("SetCurrentScreen(" + screenName + ", " + screenClass + ")");
        }
    }
}
