// Stand-in for the device and OS plug-ins (Stan's Assets SA.*, Android Native, iOS Native, Ultimate Mobile, app store page):
// each call prints and is kept; shares succeed, package and URL checks answer not installed, no launch notification.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Models;
using SA.Common.Pattern;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool succeeded) { IsSucceeded = succeeded; }
        public bool IsSucceeded { get; private set; }
    }
}

namespace SA.IOSNative.System
{
    public static class SharedApplication
    {
        public static bool CheckUrl(string url)
        {
            DeviceStandIns.Record("[iOSNative] CheckUrl " + url + " -> not installed");
            return false;
        }
    }
}

public static class DeviceStandIns
{
    public static readonly List<string> Calls = new List<string>();
    // Stand-in only: local notifications scheduled (Android and iOS), as "in SECONDS s: TITLE / MESSAGE".
    public static readonly List<string> ScheduledNotifications = new List<string>();

    internal static void Record(string line) { PluginStandIns.Record(Calls, line); }

    internal static void Reset() { Calls.Clear(); ScheduledNotifications.Clear(); }
}

public class AN_PackageCheckResult : Result
{
    public AN_PackageCheckResult(string packageName, bool installed) : base(installed) { this.packageName = packageName; }
    public string packageName { get; private set; }
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

    public void CheckIsPackageInstalled(string packageName)
    {
        DeviceStandIns.Record("[AndroidNative] CheckIsPackageInstalled " + packageName + " -> not installed");
        if (OnPackageCheckResult != null) OnPackageCheckResult(new AN_PackageCheckResult(packageName, false));
    }
}

public class AndroidNotificationBuilder
{
    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id; Title = title; Message = message; Time = time;
    }
    public int Id { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    public int Time { get; private set; }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    int lastId;

    public event Action<int> OnNotificationIdLoaded;

    public int GetNextId { get { return ++lastId; } }

    public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        var text = "in " + builder.Time + " s: " + builder.Title + " / " + builder.Message;
        DeviceStandIns.ScheduledNotifications.Add(text);
        DeviceStandIns.Record("[AndroidNative] ScheduleLocalNotification #" + builder.Id + " " + text);
    }

    // The app was not launched from a notification: reports -1.
    public void LocadAppLaunchNotificationId()
    {
        DeviceStandIns.Record("[AndroidNative] LocadAppLaunchNotificationId -> -1");
        if (OnNotificationIdLoaded != null) OnNotificationIdLoaded(-1);
    }
}

public class AndroidSocialGate
{
    public static event Action<bool, string> OnShareIntentCallback;

    internal static void RaiseShared(string package)
    {
        if (OnShareIntentCallback != null) OnShareIntentCallback(true, package);
    }
}

public class IOSSocialManager
{
    public static event Action<Result> OnTwitterPostResult;

    internal static void RaiseTwitterPosted()
    {
        if (OnTwitterPostResult != null) OnTwitterPostResult(new Result(true));
    }
}

public class IOSNativeUtility
{
    public static bool IsRunningTestFlightBeta { get { return false; } }

    public static void SetApplicationBagesNumber(int count) { DeviceStandIns.Record("[iOSNative] SetApplicationBagesNumber " + count); }
}

public class ISN_LocalNotification
{
    readonly DateTime time;
    readonly string message;
    readonly bool useSound;
    int badges;

    public ISN_LocalNotification(DateTime time, string message, bool useSound)
    {
        this.time = time; this.message = message; this.useSound = useSound;
    }

    public void SetBadgesNumber(int badges) { this.badges = badges; }

    public void Schedule()
    {
        var text = "in " + (int)Math.Round((time - DateTime.Now).TotalSeconds) + " s: " + message;
        DeviceStandIns.ScheduledNotifications.Add(text);
        DeviceStandIns.Record("[iOSNative] ISN_LocalNotification.Schedule " + text + " badges=" + badges + (useSound ? " sound" : ""));
    }
}

public class UM_NotificationController : Singleton<UM_NotificationController>
{
    public void CancelAllLocalNotifications()
    {
        DeviceStandIns.ScheduledNotifications.Clear();
        DeviceStandIns.Record("[UltimateMobile] CancelAllLocalNotifications");
    }
}

// The share sheet reports success at once (iOS and Android callbacks); mail just opens.
public static class UM_ShareUtility
{
    public static void TwitterShare(string status)
    {
        DeviceStandIns.Record("[UltimateMobile] TwitterShare " + status);
        IOSSocialManager.RaiseTwitterPosted();
        AndroidSocialGate.RaiseShared("com.twitter.android");
    }

    public static void ShareMedia(string caption, string message)
    {
        DeviceStandIns.Record("[UltimateMobile] ShareMedia " + caption + " / " + message);
        AndroidSocialGate.RaiseShared("android.intent.action.SEND");
    }

    public static void SendMail(string subject, string body, string recipients)
    {
        DeviceStandIns.Record("[UltimateMobile] SendMail to " + recipients + ": " + subject + " / " + body);
    }
}

public class AppstoreHandler
{
    static AppstoreHandler instance;
    public static AppstoreHandler Instance { get { return instance ?? (instance = new AppstoreHandler()); } }

    public static event Action OnAppStoreClosed;

    // Opens the store page; the user comes straight back, so OnAppStoreClosed follows.
    public void openAppInStore(string appId)
    {
        DeviceStandIns.Record("[AppstoreHandler] openAppInStore " + appId);
        if (OnAppStoreClosed != null) OnAppStoreClosed();
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public ReturnType GetStatic<ReturnType>(string fieldName)
        {
            DeviceStandIns.Record("[AndroidJava] " + className + ".GetStatic " + fieldName);
            if (typeof(ReturnType) == typeof(AndroidJavaObject)) return (ReturnType)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(ReturnType);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            DeviceStandIns.Record("[AndroidJava] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(ReturnType);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
