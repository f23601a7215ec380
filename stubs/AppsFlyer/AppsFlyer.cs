// Stand-in for the AppsFlyer SDK for Unity: attribution, plain; only records the calls made.
using System.Collections.Generic;

public class AppsFlyer
{
    // Each call as "name(argument)", in order.
    public static List<string> Calls = new List<string>();

    public static void setAppsFlyerKey(string key)
    {
        Calls.Add("setAppsFlyerKey(" + key + ")");
    }

    public static void setAppID(string appId)
    {
        Calls.Add("setAppID(" + appId + ")");
    }

    public static void setCollectIMEI(bool collect)
    {
        Calls.Add("setCollectIMEI(" + (collect ? "true" : "false") + ")");
    }

    public static void init(string devKey)
    {
        Calls.Add("init(" + devKey + ")");
    }

    public static void trackAppLaunch()
    {
        Calls.Add("trackAppLaunch()");
    }
}
