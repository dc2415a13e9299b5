// Stand-in for the OneSignal push SDK: prints and keeps each call; registering reports a player id and push token.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public const string StandInPlayerId = "standin-player-id";
    const string StandInPushToken = "standin-push-token";

    // Kept for tests: the calls, and the tags as the server would hold them.
    public static readonly List<string> Calls = new List<string>();
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    static bool registered;

    public static IdsAvailableCallback idsAvailableDelegate;
    static IdsAvailableCallback pendingIdsCallback;
    static NotificationOpened openedHandler;

    static void Print(string line) { PluginStandIns.Print("[OneSignal] " + line, Calls); }

    public class UnityBuilder
    {
        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            Print("Settings " + PluginStandIns.Format(settings));
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            openedHandler = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit() { Print("EndInit"); }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber)
    {
        Print("StartInit " + appID + " " + googleProjectNumber);
        return new UnityBuilder();
    }

    // Answers once the device is registered (at once if it already is).
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        Print("IdsAvailable");
        pendingIdsCallback = inIdsAvailableDelegate;
        if (registered) ReportIds();
    }

    public static void RegisterForPushNotifications()
    {
        Print("RegisterForPushNotifications");
        registered = true;
        ReportIds();
    }

    static void ReportIds()
    {
        var once = pendingIdsCallback;
        pendingIdsCallback = null;
        idsAvailableDelegate?.Invoke(StandInPlayerId, StandInPushToken);
        once?.Invoke(StandInPlayerId, StandInPushToken);
    }

    /// <summary>
    /// SetSubscription, like ClearOneSignalNotifications, only prints here, while the OneSignal SDK
    /// changes the device's push subscription and clears its notifications.
    /// </summary>
    public static void SetSubscription(bool enable) { Print("SetSubscription " + enable); }

    /// <summary>
    /// Tags are only kept in the static Tags dictionary and printed, whereas the OneSignal SDK
    /// sends them to its server.
    /// </summary>
    public static void SendTag(string tagName, string tagValue)
    {
        Tags[tagName] = tagValue;
        Print("SendTag " + tagName + "=" + tagValue);
    }

    public static void SendTags(Dictionary<string, string> tags)
    {
        foreach (var pair in tags) Tags[pair.Key] = pair.Value;
        Print("SendTags " + PluginStandIns.Format(tags));
    }

    public static void DeleteTag(string key)
    {
        Tags.Remove(key);
        Print("DeleteTag " + key);
    }

    public static void DeleteTags(IList<string> keys)
    {
        foreach (var key in keys) Tags.Remove(key);
        Print("DeleteTags " + string.Join(", ", keys));
    }

    public static void ClearOneSignalNotifications() { Print("ClearOneSignalNotifications"); }

    // Stand-in only: the device opens a push notification; the handler given at init gets it.
    public static void OpenNotification(string title, string body)
    {
        Print("NotificationOpened " + title + (string.IsNullOrEmpty(body) ? "" : " / " + body));
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { title = title, body = body } }
        };
        openedHandler?.Invoke(result);
    }

    internal static void Reset()
    {
        Calls.Clear(); Tags.Clear();
        registered = false;
        idsAvailableDelegate = null;
        pendingIdsCallback = null;
        openedHandler = null;
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public string title;
    public string body;
}
