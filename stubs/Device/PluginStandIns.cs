// Stand-in helper for the plug-in stand-ins (analytics, push, device, store): one printed line per call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class PluginStandIns
{
    // Prints a call line; also keeps it in `calls` for the stand-ins whose call list a test reads.
    internal static void Print(string line, List<string> calls = null)
    {
        calls?.Add(line);
        UnityEngine.Debug.Log(line);
    }

    internal static string Format<T>(IEnumerable<KeyValuePair<string, T>> pairs)
    {
        if (pairs == null) return "null";
        return "{" + string.Join(", ", pairs.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
    }

    // Clears the calls and static state of the plug-in stand-ins (for tests, next to Engine.Reset).
    public static void Reset()
    {
        UnityEngine.Purchasing.StandInStore.Reset();
        KHD.FlurryAnalytics.Calls.Clear();
        OneSignal.Reset();
    }
}
