/*
 * Singleton MonoBehaviour that sits in front of a pluggable PushNotificationService. On Awake, the
 * first instance survives scene loads, hooks the service's open and registered callbacks,
 * initialises the service and may start registration. The first registration request goes straight
 * to the service. Later requests show a dialog whose close is routed through OnSystemAlertClosed.
 * When the service reports registration, tags are pushed each time; the player id is saved,
 * analytics recorded and listeners notified only once. Tag calls pass through an optional
 * whitelist and reach only services that also implement INotificationTag.
 */
namespace evil.pushNotification
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using evil.analytics;
    using evil.words;
    using evil.words.ui;
    using evil.words.models;
    using EventType = evil.analytics.EventType;

    public class PushNotificationManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so listeners subscribe without a reference to the instance; it receives the
        /// dictionary the service built when a notification was opened.
        /// </summary>
        public static Action<Dictionary<string, object>> OnOpenNotification;
        public static Action OnRegistered;

        public PushNotificationService service;
        public bool autoRegister = true;

        /// <summary>
        /// Null until the setter runs. While it is null or empty, SetTags forwards every tag
        /// unfiltered.
        /// </summary>
        private List<string> _userTagWhitelist;

        private static PushNotificationManager _instance = null;

        public bool isRegistered
        {
            get
            {
                return service != null && service.isRegistered;
            }
        }

        public static PushNotificationManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// The setter refills a single list in place and the getter returns a copy, so callers
        /// change the filter only by assigning to it.
        /// </summary>
        public List<string> userTagWhitelist
        {
            set
            {
                if (_userTagWhitelist == null)
                {
                    _userTagWhitelist = new List<string>();
                }
                else
                {
                    _userTagWhitelist.Clear();
                }
    
                _userTagWhitelist.AddRange(value);
            }

            get
            {
                return new List<string>(_userTagWhitelist);
            }
        }


        /// <summary>
        /// Both handlers are attached before service.Init, so a callback raised during
        /// initialisation already reaches this manager. With autoRegister set, it then registers if
        /// the service is not yet registered.
        /// </summary>
        public void Init()
        {
            if (service == null)
            {
                Debug.Log("No push notification service defined.");
                return;
            }
    
            service.OnOpenNotification += HandleNotification;
            service.OnRegistered += HandleRegistered;
            service.Init();
            if (autoRegister && !service.isRegistered)
            {
                RegisterDevice();
            }
        }


        public void OnDestroy()
        {
            if (service != null)
            {
                service.OnOpenNotification -= HandleNotification;
                service.OnRegistered -= HandleRegistered;
            }

            SystemAlertScreen.OnSystemAlertClosed -= OnSystemAlertClosed;
        }

        public void RegisterDevice()
        {
            if (service == null)
            {
                Debug.Log("No push notification service defined.");
                return;
            }

            // For services that need no token, the first call registers and records
            // system_push_prompt. Every later call therefore shows the PUSH_SYSTEM_SETTINGS dialog
            // instead, and its close is handled in OnSystemAlertClosed.
            if (service.requireRegistrationToken)
            {

            }
            else if(!PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.system_push_prompt))
            {
                service.RegisterDevice(null);
                PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.system_push_prompt, true);
            } 
            else
            {
                DialogManager.Instance.ShowDialog(LocaleKeys.PUSH_SYSTEM_SETTINGS, LocaleKeys.__NONE, LocaleKeys.FOR_SURE, SystemAlertTag.PUSH_SYSTEM_SETTINGS);
            }
        }

        public void UnregisterDevice()
        {
            service.UnregisterDevice();
        }

        public void SetTag(string key, string value)
        {
            Dictionary<string, string> tagValues = new Dictionary<string, string>{
                {key, value}
            };

            SetTags(tagValues);
        }

        public void SetTags(Dictionary<string, string> userTags)
        {
            if (service == null)
            {
                return;
            }

            // The base service type has no tag API. Services that do not also implement
            // INotificationTag are skipped without error.
            INotificationTag tagService = service as INotificationTag;

            if(tagService == null)
            {
                return;
            }

            Dictionary<string, string> tags;
            // Example: with whitelist [bucket] and tags {bucket:2, userid:x}, only {bucket:2} is
            // sent. A whitelisted key that is missing from userTags is simply absent.
            if(_userTagWhitelist != null && _userTagWhitelist.Count > 0)
            {
                tags = new Dictionary<string, string>();

                foreach(KeyValuePair<string, string> pair in userTags)
                {
                    if(_userTagWhitelist.Contains(pair.Key))
                    {
                        tags.Add(pair.Key, pair.Value);
                    }
                }
            }
            else
            {
                tags = userTags;
            }

            tagService.SetTags(tags);
        }

        public void DeleteTag(string key)
        {
            List<string> tagKeys = new List<string>{
                key
            };

            DeleteTags(tagKeys);
        }

        public void DeleteTags(List<string> tagKeys)
        {
            if (service == null)
            {
                return;
            }

            INotificationTag tagService = service as INotificationTag;

            if(tagService == null)
            {
                return;
            }    

            tagService.DeleteTags(tagKeys);
        }

        public void ClearAndroidNotifications()
        {
            if (service == null)
            {
                return;
            }

            service.ClearAndroidNotifications();

        }

        /// <summary>
        /// Accepting registers only when the service is not already registered. Declining records
        /// the refusal in analytics and in the user data but leaves the saved prompt flag
        /// untouched.
        /// </summary>
        public void OnUserAllowPush(bool didAllow)
        {
            if(didAllow && !service.isRegistered)
            {
                RegisterDevice();
            }
            else if(!didAllow)
            {
                AnalyticsManager.Instance.SendEvent(EventType.PUSH_PERMISSIONS_ACCEPTED, false);
                AnalyticsManager.Instance.UpdateUserData("enabled_push", false);
            }
        }

        /// <summary>
        /// Subscribed in Awake to the global alert-closed event, so it sees every alert and acts
        /// only on the two push tags. The end-of-game push ask passes the player's answer on; the
        /// settings dialog hands the app settings URL to the platform.
        /// </summary>
        public void OnSystemAlertClosed(SystemAlertTag alertTag, bool wasConfirmed, object userData)
        {
            if (alertTag.Equals(SystemAlertTag.END_OF_GAME_PUSH))
            {
                OnUserAllowPush(wasConfirmed);

            }
            else if (alertTag.Equals(SystemAlertTag.PUSH_SYSTEM_SETTINGS))
            {
                Application.OpenURL("app-settings:");
            }
        }

        private void Awake()
        {
            // The first instance becomes the singleton, listens for alert closes and survives
            // scene loads. A later instance removes only this component and leaves its GameObject
            // in place.
            if (_instance == null)
            {
                _instance = this;
                SystemAlertScreen.OnSystemAlertClosed += OnSystemAlertClosed;

                DontDestroyOnLoad(this.gameObject);
                Instance.Init();
            }
            else
            {
                Destroy(this);
            }
        }

        /// <summary>
        /// accept_push is written by the service once it reports a push token.
        /// </summary>
        public bool HasUserAcceptedPush()
        {
            return PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.accept_push);
        }

        public void SendNotificationAnalytics(bool isLocal)
        {
            Dictionary<string, object> analytics = new Dictionary<string, object>();
            analytics.Add("is_local", isLocal);
            AnalyticsManager.Instance.SendEvent(EventType.NOTIFICATION_OPEN, analytics);
              
            Debug.Log("Send notification open analytics event: is local: " + isLocal);
        }

        /// <summary>
        /// Recorded as a remote open (is_local false). After listeners run, the service clears the
        /// Android notification tray.
        /// </summary>
        private void HandleNotification(Dictionary<string, object> data)
        {
            SendNotificationAnalytics(false);

            if (OnOpenNotification != null)
            {
                OnOpenNotification(data);
            }

            ClearAndroidNotifications();
        }

        /// <summary>
        /// Tags are sent on every registration callback, so bucket, versions and user id stay
        /// current even after the first registration.
        /// </summary>
        private void HandleRegistered()
        {
            Dictionary<string, string> tags = new Dictionary<string, string>{
                {"bucket", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.bucket).ToString()},
                {"app_version", CurrentBundleVersionHelper.FormattedVersion},
                {"build_version", CurrentBundleVersionHelper.BuildNumber.ToString()},
                {"userid", PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.user_id)}
            };

            SetTags(tags);

            string pushNotificationID = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.push_notification_id);
            // A saved id means the first-registration steps below have already run, so they are
            // skipped.
            if (!string.IsNullOrEmpty(pushNotificationID))
            {
                return;
            }

            AnalyticsManager.Instance.UpdateUserData("onesignal_id", Instance.service.userIdentifier);

            // Without a HintManager it returns before the id is saved, so the first-registration
            // steps are retried on a later callback, and the onesignal_id update above repeats as
            // well.
            if (HintManager.Instance == null)
            { 
                return;
            }

            // Saved here, wherever the ask was answered, so a repeated or later registration stops above.
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.push_notification_id, service.userIdentifier);
            
            if (OnRegistered != null)
                OnRegistered();
            
            AnalyticsManager.Instance.SendEvent(EventType.PUSH_PERMISSIONS_ACCEPTED, true);
            AnalyticsManager.Instance.UpdateUserData("enabled_push", true);

            // iOS players receive three hints on their first completed registration.
            if(EvilPlatform.isIOS)
            {
                HintManager.AddHints(3, false, true);
            }
        }
    }
}
