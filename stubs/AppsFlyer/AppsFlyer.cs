// Stand-in for the AppsFlyer SDK for Unity: attribution, plain; the calls do nothing.

public class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appId)
    {
    }

    public static void setCollectIMEI(bool collect)
    {
    }

    public static void init(string devKey)
    {
    }

    public static void trackAppLaunch()
    {
    }
}
