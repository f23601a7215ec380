using UnityEngine;

/// <summary>
/// Writes a line to the log. Called as Logger.Log and as JALLEVIO.Logger.Log.
/// </summary>
public class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }
}

namespace JALLEVIO
{
    public class Logger : global::Logger
    {
    }
}
