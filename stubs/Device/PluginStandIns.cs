// Stand-in helper for the plug-in stand-ins (analytics, push, device, store): one printed line per call, kept for tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class PluginStandIns
{
    // Every call line of every plug-in stand-in, in order.
    public static readonly List<string> AllCalls = new List<string>();

    public static void Record(List<string> calls, string line)
    {
        calls.Add(line);
        AllCalls.Add(line);
        UnityEngine.Debug.Log(line);
    }

    public static string Format<T>(IEnumerable<KeyValuePair<string, T>> pairs)
    {
        if (pairs == null) return "null";
        return "{" + string.Join(", ", pairs.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
    }

    // Clears the calls and static state of the plug-in stand-ins (for tests, next to Engine.Reset).
    public static void Reset()
    {
        AllCalls.Clear();
        UnityEngine.Purchasing.StandInStore.Reset();
        UnityEngine.Analytics.Analytics.Calls.Clear();
        KHD.FlurryAnalytics.Calls.Clear();
        mixpanel.Mixpanel.Calls.Clear();
        OneSignal.Reset();
        DeviceStandIns.Reset();
    }
}
