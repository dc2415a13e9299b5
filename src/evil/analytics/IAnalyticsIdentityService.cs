namespace evil.analytics {
	/**
	Associates the device's game account with a unique id.
	Should be called when the user changes, such as upon signin/register.
	*/
	public interface IAnalyticsIdentityService {
		
		void SetUserIdentity(string id);
	}
}
