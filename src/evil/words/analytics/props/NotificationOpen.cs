/*
 * Single key, is_local, for data about a notification being opened.
 */
namespace evil.words.analytics.props {
	public static class NotificationOpen {
		public const string IS_LOCAL = "is_local";
	}
}
