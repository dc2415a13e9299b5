// The persistent managers the first scene holds, created once under one DontDestroyOnLoad root (host).
using System;
using System.Collections.Generic;
using evil;
using evil.analytics;
using evil.pushNotification;
using evil.pushNotification.service;
using evil.words;
using evil.words.purchasing;
using UnityEngine;

namespace Host
{
    public static class Persistent
    {
        public static GameObject Root;

        public static readonly List<string> FlurryWhitelist = new List<string> {
            "puzzle_id", "question", "answer", "hints_used", "hints_remaining", "tiles_dragged",
            "tiles_tapped", "total_puzzles_completed", "timed", "bonked" };

        public static readonly List<string> PushTagWhitelist = new List<string> {
            "bucket", "app_version", "build_version", "userid", "hints", "total_puzzles_completed",
            "Evil Apples Installed" };

        public static void Ensure()
        {
            // Repeated calls return at once. Root is static and kept across scene loads, so only
            // one set of managers ever exists.
            if (Root != null) return;
            Root = new GameObject("Persistent");
            UnityEngine.Object.DontDestroyOnLoad(Root);

            Add<PlayerSaveManager>("PlayerSaveManager", null);
            // The companion component is added before AnalyticsManager. The whitelist is copied,
            // so later edits to FlurryWhitelist do not reach this manager.
            Add<AnalyticsManager>("AnalyticsManager", go => go.AddComponent<mixpanel.Mixpanel>(), am => {
                am.useUnity = am.useFlurry = am.useMixpanel = true;
                am.flurryAndroidKey = "FLURRY_ANDROID_KEY";
                am.flurryIOSKey = "FLURRY_IOS_KEY";
                am.flurryWhitelist = new List<string>(FlurryWhitelist);
            });
            // Inside Add, the before callback runs before wire, so oneSignal is already set when
            // wire assigns it. PushTagWhitelist is handed over as the same list, not a copy.
            OneSignalService oneSignal = null;
            Add<PushNotificationManager>("PushNotificationManager", go => oneSignal = go.AddComponent<OneSignalService>(), pm => {
                pm.service = oneSignal;
                pm.autoRegister = false;
                pm.userTagWhitelist = PushTagWhitelist;
            });
            Add<SoundManager>("SoundManager", null);
            Add<HintManager>("HintManager", null);
            Add<DailyHintManager>("DailyHintManager", null);
            Add<WordPurchaseManager>("WordPurchaseManager", null);
            Add<LocaleManager>("LocaleManager", null);
            Add<DebugManager>("DebugManager", null);
            Add<SplashPage>("SplashPage", null);
        }

        /// <summary>
        /// The object is created inactive, so no component on it runs Awake or OnEnable yet.
        /// Companions are added first, then T, then wire fills T's fields, and activation last runs
        /// their start-up with everything in place. Parenting under Root keeps each manager across
        /// scene loads.
        /// </summary>
        static T Add<T>(string name, Action<GameObject> before, Action<T> wire = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(Root.transform, false);
            if (before != null) before(go);
            var c = go.AddComponent<T>();
            if (wire != null) wire(c);
            go.SetActive(true);
            return c;
        }
    }
}
