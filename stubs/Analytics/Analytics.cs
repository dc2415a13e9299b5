// Stand-in for the analytics SDKs (UnityEngine.Analytics, KHD Flurry, mixpanel): print each call.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Only prints the event, where Unity's CustomEvent sends it and returns an
            // AnalyticsResult; this stub returns nothing.
            PluginStandIns.Print("[UnityAnalytics] CustomEvent " + customEventName + " " + PluginStandIns.Format(eventData));
        }

        public static void Transaction(string productId, decimal amount, string currency)
        {
            // Only prints the purchase, where Unity's Transaction sends it and returns an
            // AnalyticsResult; this stub returns nothing.
            PluginStandIns.Print("[UnityAnalytics] Transaction " + productId + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
        }
    }
}

namespace KHD
{
    public class FlurryAnalytics
    {
        // Kept for tests.
        public static readonly List<string> Calls = new List<string>();
        public static FlurryAnalytics Instance { get; } = new FlurryAnalytics();

        internal static void Print(string line) { PluginStandIns.Print("[Flurry] " + line, Calls); }

        public void StartSession(string iOSApiKey, string androidApiKey, bool sendErrorsToFlurry)
        {
            Print("StartSession " + iOSApiKey + " " + androidApiKey + " " + sendErrorsToFlurry);
        }

        public void LogEvent(string eventName) { LogEvent(eventName, false); }

        public void LogEvent(string eventName, bool isTimed) { Print("LogEvent " + eventName + (isTimed ? " timed" : "")); }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            Print("LogEventWithParameters " + eventName + " " + PluginStandIns.Format(parameters));
        }

        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
        {
            Print("EndTimedEvent " + eventName + (parameters == null ? "" : " " + PluginStandIns.Format(parameters)));
        }

        public void SetUserId(string userId) { Print("SetUserId " + userId); }
    }

    public static class FlurryAnalyticsAndroid
    {
        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, string> parameters)
        {
            FlurryAnalytics.Print("LogPayment " + productName + " " + productId + " x" + quantity + " "
                + price.ToString(CultureInfo.InvariantCulture) + " " + currency + " " + transactionId + " " + PluginStandIns.Format(parameters));
        }
    }
}

namespace mixpanel
{
    public class Mixpanel : UnityEngine.MonoBehaviour
    {
        public string token, debugToken;

        public class People
        {
            public void Set(string property, Value to) { Print("people.Set " + property + "=" + to); }
            public void SetOnce(string property, Value to) { Print("people.SetOnce " + property + "=" + to); }
            public void Increment(string property, Value by) { Print("people.Increment " + property + " " + by); }
            public void TrackCharge(double amount) { Print("people.TrackCharge " + amount.ToString(CultureInfo.InvariantCulture)); }
        }

        public static readonly People people = new People();

        static void Print(string line) { PluginStandIns.Print("[Mixpanel] " + line); }

        public static void Track(string eventName) { Print("Track " + eventName); }
        public static void Track(string eventName, Value properties) { Print("Track " + eventName + " " + properties); }
        public static void StartTimedEvent(string eventName) { Print("StartTimedEvent " + eventName); }
        public static void ClearTimedEvent(string eventName) { Print("ClearTimedEvent " + eventName); }
        public static void Identify(string uniqueId) { Print("Identify " + uniqueId); }
    }

    // A JSON-like value: a string, a number, or an object of named values.
    public class Value
    {
        readonly string plain;
        readonly SortedDictionary<string, Value> fields;

        public Value() { fields = new SortedDictionary<string, Value>(StringComparer.Ordinal); }
        Value(object plain) { this.plain = Convert.ToString(plain, CultureInfo.InvariantCulture); }

        public Value this[string key] { set { fields[key] = value; } }

        public static implicit operator Value(string value) { return new Value(value); }
        public static implicit operator Value(double value) { return new Value(value); }
        public static implicit operator Value(float value) { return new Value((double)value); }
        public static implicit operator Value(int value) { return new Value(value); }

        public override string ToString() { return fields != null ? PluginStandIns.Format(fields) : plain; }
    }
}
