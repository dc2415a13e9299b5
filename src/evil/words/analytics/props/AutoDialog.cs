/*
 * String keys for an automatic dialog's title, body and accept values.
 */
namespace evil.words.analytics.props {
	public static class AutoDialog {
		public const string TITLE = "title";
		public const string BODY = "body";
		public const string ACCEPT = "accept";
	}
}
