// Stand-in for the OneSignal push SDK: prints and keeps each call; registering reports a player id and push token.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public const string StandInPlayerId = "standin-player-id";
    public const string StandInPushToken = "standin-push-token";

    public static readonly List<string> Calls = new List<string>();
    // Stand-in only: the tags as the server would hold them.
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static bool Registered { get; private set; }
    public static bool Subscribed { get; private set; }

    public static IdsAvailableCallback idsAvailableDelegate;
    static IdsAvailableCallback pendingIdsCallback;
    static NotificationOpened openedHandler;

    public class UnityBuilder
    {
        NotificationOpened opened;

        public UnityBuilder Settings(Dictionary<string, bool> settings)
        {
            PluginStandIns.Record(Calls, "[OneSignal] Settings " + PluginStandIns.Format(settings));
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            opened = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
            PluginStandIns.Record(Calls, "[OneSignal] EndInit");
        }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber)
    {
        PluginStandIns.Record(Calls, "[OneSignal] StartInit " + appID + " " + googleProjectNumber);
        return new UnityBuilder();
    }

    // Answers once the device is registered (at once if it already is).
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate)
    {
        PluginStandIns.Record(Calls, "[OneSignal] IdsAvailable");
        pendingIdsCallback = inIdsAvailableDelegate;
        if (Registered) ReportIds();
    }

    public static void RegisterForPushNotifications()
    {
        PluginStandIns.Record(Calls, "[OneSignal] RegisterForPushNotifications");
        Registered = Subscribed = true;
        ReportIds();
    }

    static void ReportIds()
    {
        var once = pendingIdsCallback;
        pendingIdsCallback = null;
        if (idsAvailableDelegate != null) idsAvailableDelegate(StandInPlayerId, StandInPushToken);
        if (once != null) once(StandInPlayerId, StandInPushToken);
    }

    public static void SetSubscription(bool enable)
    {
        Subscribed = enable;
        PluginStandIns.Record(Calls, "[OneSignal] SetSubscription " + enable);
    }

    public static void SendTag(string tagName, string tagValue)
    {
        Tags[tagName] = tagValue;
        PluginStandIns.Record(Calls, "[OneSignal] SendTag " + tagName + "=" + tagValue);
    }

    public static void SendTags(Dictionary<string, string> tags)
    {
        foreach (var pair in tags) Tags[pair.Key] = pair.Value;
        PluginStandIns.Record(Calls, "[OneSignal] SendTags " + PluginStandIns.Format(tags));
    }

    public static void DeleteTag(string key)
    {
        Tags.Remove(key);
        PluginStandIns.Record(Calls, "[OneSignal] DeleteTag " + key);
    }

    public static void DeleteTags(IList<string> keys)
    {
        foreach (var key in keys) Tags.Remove(key);
        PluginStandIns.Record(Calls, "[OneSignal] DeleteTags " + string.Join(", ", keys));
    }

    public static void ClearOneSignalNotifications() { PluginStandIns.Record(Calls, "[OneSignal] ClearOneSignalNotifications"); }

    // Stand-in only: the device opens a push notification; the handler given at init gets it.
    public static void OpenNotification(string title, string body = "")
    {
        PluginStandIns.Record(Calls, "[OneSignal] NotificationOpened " + title + (string.IsNullOrEmpty(body) ? "" : " / " + body));
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { title = title, body = body } }
        };
        if (openedHandler != null) openedHandler(result);
    }

    internal static void Reset()
    {
        Calls.Clear(); Tags.Clear();
        Registered = Subscribed = false;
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
