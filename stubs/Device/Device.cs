// Stand-in for the device and OS plug-ins (Stan's Assets SA.*, Android Native, iOS Native, Ultimate Mobile, app store page):
// each call prints; shares succeed, package and URL checks answer not installed, no launch notification.
using System;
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
        public bool IsSucceeded { get; }
    }
}

namespace SA.IOSNative.System
{
    public static class SharedApplication
    {
        public static bool CheckUrl(string url)
        {
            PluginStandIns.Print("[iOSNative] CheckUrl " + url + " -> not installed");
            return false;
        }
    }
}

public class AN_PackageCheckResult : Result
{
    public AN_PackageCheckResult(bool installed) : base(installed) { }
}

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    public static event Action<AN_PackageCheckResult> OnPackageCheckResult;

    public void CheckIsPackageInstalled(string packageName)
    {
        PluginStandIns.Print("[AndroidNative] CheckIsPackageInstalled " + packageName + " -> not installed");
        OnPackageCheckResult?.Invoke(new AN_PackageCheckResult(false));
    }
}

public class AndroidNotificationBuilder
{
    internal readonly string Text;

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Text = "#" + id + " in " + time + " s: " + title + " / " + message;
    }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    int lastId;

    public event Action<int> OnNotificationIdLoaded;

    public int GetNextId { get { return ++lastId; } }

    public void ScheduleLocalNotification(AndroidNotificationBuilder builder) { PluginStandIns.Print("[AndroidNative] ScheduleLocalNotification " + builder.Text); }

    // The app was not launched from a notification: reports -1.
    public void LocadAppLaunchNotificationId()
    {
        PluginStandIns.Print("[AndroidNative] LocadAppLaunchNotificationId -> -1");
        OnNotificationIdLoaded?.Invoke(-1);
    }
}

public class AndroidSocialGate
{
    public static event Action<bool, string> OnShareIntentCallback;

    internal static void RaiseShared(string package) { OnShareIntentCallback?.Invoke(true, package); }
}

public class IOSSocialManager
{
    public static event Action<Result> OnTwitterPostResult;

    internal static void RaiseTwitterPosted() { OnTwitterPostResult?.Invoke(new Result(true)); }
}

public class IOSNativeUtility
{
    public static bool IsRunningTestFlightBeta => false;

    public static void SetApplicationBagesNumber(int count) { PluginStandIns.Print("[iOSNative] SetApplicationBagesNumber " + count); }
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
        PluginStandIns.Print("[iOSNative] ISN_LocalNotification.Schedule in " + (int)Math.Round((time - DateTime.Now).TotalSeconds) + " s: " + message
            + " badges=" + badges + (useSound ? " sound" : ""));
    }
}

public class UM_NotificationController : Singleton<UM_NotificationController>
{
    public void CancelAllLocalNotifications() { PluginStandIns.Print("[UltimateMobile] CancelAllLocalNotifications"); }
}

// The share sheet reports success at once (iOS and Android callbacks); mail just opens.
public static class UM_ShareUtility
{
    public static void TwitterShare(string status)
    {
        PluginStandIns.Print("[UltimateMobile] TwitterShare " + status);
        IOSSocialManager.RaiseTwitterPosted();
        AndroidSocialGate.RaiseShared("com.twitter.android");
    }

    public static void ShareMedia(string caption, string message)
    {
        PluginStandIns.Print("[UltimateMobile] ShareMedia " + caption + " / " + message);
        AndroidSocialGate.RaiseShared("android.intent.action.SEND");
    }

    public static void SendMail(string subject, string body, string recipients)
    {
        PluginStandIns.Print("[UltimateMobile] SendMail to " + recipients + ": " + subject + " / " + body);
    }
}

public class AppstoreHandler
{
    public static AppstoreHandler Instance { get; } = new AppstoreHandler();

    public static event Action OnAppStoreClosed;

    // Opens the store page; the user comes straight back, so OnAppStoreClosed follows.
    public void openAppInStore(string appId)
    {
        PluginStandIns.Print("[AppstoreHandler] openAppInStore " + appId);
        OnAppStoreClosed?.Invoke();
    }
}

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        /// <summary>
        /// The constructor only records the class name and creates no Java object, unlike Unity,
        /// which builds the object through JNI on Android.
        /// </summary>
        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>
        /// GetStatic reads no Java field. It gives a new object named after the field when an
        /// AndroidJavaObject is asked for, and default(ReturnType) otherwise. Unity instead returns
        /// the field's value.
        /// </summary>
        public ReturnType GetStatic<ReturnType>(string fieldName)
        {
            PluginStandIns.Print("[AndroidJava] " + className + ".GetStatic " + fieldName);
            if (typeof(ReturnType) == typeof(AndroidJavaObject)) return (ReturnType)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(ReturnType);
        }

        /// <summary>
        /// Call runs no Java method and always returns default(ReturnType), unlike Unity, which
        /// invokes the method through JNI and returns its result.
        /// </summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            PluginStandIns.Print("[AndroidJava] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
