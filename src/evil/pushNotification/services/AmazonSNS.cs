/*
 * Push service subclass with identity-pool and platform-application settings set in the inspector.
 * Its register and unregister overrides contain no code, and it does not implement
 * INotificationTag.
 */
namespace evil.pushNotification.services
{
    public class AmazonSNS : PushNotificationService
    {
        public string IdentityPoolId = string.Empty;
        public string AndroidPlatformApplicationArn = string.Empty;
        public string iOSPlatformApplicationArn = string.Empty;
        public string GoogleConsoleProjectId = string.Empty;

        public override void RegisterDevice(string registrationToken)
        {
        }

        public override void UnregisterDevice()
        {
        }
    }
}
