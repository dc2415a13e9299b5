/*
 * OneSignal-backed push service that also handles tags. Init configures the SDK with auto prompt
 * off and routes id updates and opened notifications back through the base-class Action fields.
 * Registration counts only once an id callback carries a push token; that callback stores the
 * player id, saves accept_push and raises OnRegistered.
 */
namespace evil.pushNotification.service
{
    using evil.words.models;
    using evil.words;
    using System.Collections.Generic;

    public class OneSignalService : PushNotificationService, INotificationTag
    {
        public string appId = "ONE SIGNAL APP ID";
        public string googleProjectNumber = "GOOGLE PROJECT NUMBER";

        private bool _isRegistered = false;
        private bool _initialized = false;
        private string _userId = null;

        /// <summary>
        /// Returning false makes the manager call RegisterDevice on this service directly the first
        /// time the player is asked.
        /// </summary>
        public override bool requireRegistrationToken
        {
            get { return false; }
        }

        /// <summary>
        /// Stays false until OnIdsAvailable receives a non-empty push token.
        /// </summary>
        public override bool isRegistered
        {
            get
            {
                return _isRegistered;
            }
        }

        /// <summary>
        /// Null until the first id callback that has a push token; the manager reads it as the
        /// stored player id.
        /// </summary>
        public override string userIdentifier
        {
            get
            {
                return _userId;
            }
        }

        /// <summary>
        /// Auto prompt is turned off, so the system permission prompt waits for RegisterDevice
        /// rather than appearing at start-up.
        /// </summary>
        public override void Init()
        {
            Dictionary<string, bool> promptSettings = new Dictionary<string, bool>
            {
                { "kOSSettingsAutoPrompt", false }
            };

            // The delegate and the direct IdsAvailable call both route to OnIdsAvailable, so it
            // may run more than once; PushNotificationManager rewards only the first.
            OneSignal.idsAvailableDelegate += OnIdsAvailable;

            OneSignal.StartInit(appId, googleProjectNumber)
                .Settings(promptSettings)
                .HandleNotificationOpened(HandleNotificationOpen)
                .EndInit();

            #pragma warning disable 0618
            OneSignal.IdsAvailable(OnIdsAvailable);

            _initialized = true;
        }

        /// <summary>
        /// The token argument is ignored. Init runs first if the manager has not already called it,
        /// so the SDK is configured before registration.
        /// </summary>
        public override void RegisterDevice(string registrationToken)
        {
            if(!_initialized)
            {
                Init();
            }

            OneSignal.RegisterForPushNotifications();
        }

        public override void UnregisterDevice()
        {
            OneSignal.SetSubscription(false);
        }

        public void SetTag(string key, string value)
        {
            OneSignal.SendTag(key, value);
        }

        public void SetTags(Dictionary<string, string> userTags)
        {
            OneSignal.SendTags(userTags);
        }

        public void DeleteTag(string tagKey)
        {
            OneSignal.DeleteTag(tagKey);
        } 

         public void DeleteTags(List<string> tagKeys)
        {
            OneSignal.DeleteTags(tagKeys);
        }

        public override void ClearAndroidNotifications()
        {
            OneSignal.ClearOneSignalNotifications();
        }

        /// <summary>
        /// The payload dictionary is built only when a listener exists, and only the title and body
        /// are copied into it.
        /// </summary>
        private void HandleNotificationOpen(OSNotificationOpenedResult result)
        {
            if (OnOpenNotification != null)
            {
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    { "title"  , result.notification.payload.title },
                    { "body", result.notification.payload.body }
                };
                OnOpenNotification(data);
            }
        }

        private void OnIdsAvailable(string playerId, string pushToken)
        {
            // A call without a push token leaves the service unregistered, so registration waits
            // for a later call that carries one.
            if (string.IsNullOrEmpty(pushToken))
                return;
            
            _isRegistered = true;
            _userId = playerId;

            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.accept_push, true);

            if(OnRegistered != null)
                OnRegistered();
        }
    }
}
