// Stand-in for the Firebase Analytics SDK for Unity (Firebase.Analytics): plain; the calls send nothing.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string ParameterValue = "value";

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
        }

        public static void SetUserId(string userId)
        {
        }

        public static void LogEvent(string name)
        {
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
        }
    }
}
