/*
 * Base class for push back ends. By default it requires a registration token, reports itself
 * unregistered, has an empty identifier and has no-op methods. Subclasses override these members
 * and raise the two Action fields, which PushNotificationManager subscribes to.
 */
namespace evil.pushNotification
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    public abstract class PushNotificationService : MonoBehaviour
    {
        public Action<Dictionary<string, object>> OnOpenNotification;
        public Action OnRegistered;

        public virtual bool requireRegistrationToken
        {
            get { return true; }
        }

        public virtual bool isRegistered
        {
            get { return false; }
        }

        public virtual string userIdentifier
        {
            get { return string.Empty; }
        }

        public virtual void Init()
        {

        }

        public virtual void RegisterDevice(string registrationToken)
        {
            
        }

        public virtual void UnregisterDevice()
        {
            
        }

        public virtual void ClearAndroidNotifications()
        {
            
        }
    }
}
