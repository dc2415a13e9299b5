/*
 * String keys for where a share happened and for the button's text.
 */
namespace evil.words.analytics.props {
	public static class SocialData {
		public const string SHARE_LOCATION = "Share Location";
		public const string BUTTON_TEXT = "Button Text";
	}
}
