// Stand-in for the analytics SDKs (UnityEngine.Analytics, KHD Flurry, mixpanel): print each call and keep it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            PluginStandIns.Record(Calls, "[UnityAnalytics] CustomEvent " + customEventName + " " + PluginStandIns.Format(eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            PluginStandIns.Record(Calls, "[UnityAnalytics] Transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
            return AnalyticsResult.Ok;
        }
    }
}

namespace KHD
{
    public class FlurryAnalytics
    {
        public static readonly List<string> Calls = new List<string>();
        static FlurryAnalytics instance;
        public static FlurryAnalytics Instance { get { return instance ?? (instance = new FlurryAnalytics()); } }

        public void StartSession(string iOSApiKey, string androidApiKey, bool sendErrorsToFlurry)
        {
            PluginStandIns.Record(Calls, "[Flurry] StartSession " + iOSApiKey + " " + androidApiKey + " " + sendErrorsToFlurry);
        }

        public void LogEvent(string eventName) { PluginStandIns.Record(Calls, "[Flurry] LogEvent " + eventName); }

        public void LogEvent(string eventName, bool isTimed)
        {
            PluginStandIns.Record(Calls, "[Flurry] LogEvent " + eventName + (isTimed ? " timed" : ""));
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            PluginStandIns.Record(Calls, "[Flurry] LogEventWithParameters " + eventName + " " + PluginStandIns.Format(parameters));
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            PluginStandIns.Record(Calls, "[Flurry] EndTimedEvent " + eventName + (parameters == null ? "" : " " + PluginStandIns.Format(parameters)));
        }

        public void SetUserId(string userId) { PluginStandIns.Record(Calls, "[Flurry] SetUserId " + userId); }
    }

    public static class FlurryAnalyticsAndroid
    {
        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, string> parameters)
        {
            PluginStandIns.Record(FlurryAnalytics.Calls, "[Flurry] LogPayment " + productName + " " + productId + " x" + quantity + " "
                + price.ToString(CultureInfo.InvariantCulture) + " " + currency + " " + transactionId + " " + PluginStandIns.Format(parameters));
        }
    }
}

namespace mixpanel
{
    public class Mixpanel : UnityEngine.MonoBehaviour
    {
        public static readonly List<string> Calls = new List<string>();
        public string token = "";
        public string debugToken = "";

        public class People
        {
            public void Set(string property, Value to) { PluginStandIns.Record(Calls, "[Mixpanel] people.Set " + property + "=" + to); }
            public void SetOnce(string property, Value to) { PluginStandIns.Record(Calls, "[Mixpanel] people.SetOnce " + property + "=" + to); }
            public void Increment(string property, Value by) { PluginStandIns.Record(Calls, "[Mixpanel] people.Increment " + property + " " + by); }
            public void TrackCharge(double amount)
            {
                PluginStandIns.Record(Calls, "[Mixpanel] people.TrackCharge " + amount.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static readonly People people = new People();

        public static void Track(string eventName) { PluginStandIns.Record(Calls, "[Mixpanel] Track " + eventName); }
        public static void Track(string eventName, Value properties) { PluginStandIns.Record(Calls, "[Mixpanel] Track " + eventName + " " + properties); }
        public static void StartTimedEvent(string eventName) { PluginStandIns.Record(Calls, "[Mixpanel] StartTimedEvent " + eventName); }
        public static void ClearTimedEvent(string eventName) { PluginStandIns.Record(Calls, "[Mixpanel] ClearTimedEvent " + eventName); }
        public static void Identify(string uniqueId) { PluginStandIns.Record(Calls, "[Mixpanel] Identify " + uniqueId); }
    }

    // A JSON-like value: a string, a number, or an object of named values.
    public class Value
    {
        readonly object plain;
        readonly SortedDictionary<string, Value> fields;

        public Value() { fields = new SortedDictionary<string, Value>(StringComparer.Ordinal); }
        Value(object plain) { this.plain = plain; }

        public Value this[string key]
        {
            get { Value v; return fields != null && fields.TryGetValue(key, out v) ? v : null; }
            set { if (fields == null) throw new InvalidOperationException("not an object value"); fields[key] = value; }
        }

        public static implicit operator Value(string value) { return new Value(value); }
        public static implicit operator Value(double value) { return new Value(value); }
        public static implicit operator Value(float value) { return new Value((double)value); }
        public static implicit operator Value(int value) { return new Value(value); }

        public override string ToString()
        {
            if (fields != null) return "{" + string.Join(", ", fields.Select(p => p.Key + "=" + p.Value)) + "}";
            return plain is double ? ((double)plain).ToString(CultureInfo.InvariantCulture) : Convert.ToString(plain, CultureInfo.InvariantCulture);
        }
    }
}
