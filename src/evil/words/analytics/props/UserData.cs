/*
 * String keys for user-level data such as purchase dates, currency, session and launch counts,
 * platform, bucket, app versions and push status.
 */
namespace evil.words.analytics.props {
	public static class UserData {
		/// <summary>
		/// Keys mix spaced and snake_case spellings; because they are constants, their exact text
		/// is compiled into every caller, so changing one alters the key those callers use.
		/// </summary>
		public const string FIRST_TRANSACTION_DATE = "first transaction date";
		public const string USER_CURRENCY = "user currency";
		public const string USER_ID = "userid";
		public const string LAST_PURCHASE_DATE = "Last Purchase Date";
		public const string HINTS = "hints";
		public const string SESSION_COUNT = "session_count";
		public const string FIRST_LAUNCH = "first_launch";
		public const string LAST_LAUNCH = "last_launch";
		public const string TOTAL_PUZZLE_COMPLETED = "total_puzzles_completed";
		public const string HINTS_USED_LIFETIME = "hints_used_lifetime";
		public const string PLATFORM = "platform";
		public const string BUCKET = "bucket";
		public const string APPVERSION = "app_version";
		public const string FIRST_APPVERSION = "first_app_version";
		public const string ENABLED_PUSH = "enabled_push";
		public const string GOD_MENU_OPENED = "god_menu_opened";
		public const string SYRIVIA_INSTALLED = "SyriVia Installed";
		public const string ONESIGNAL_ID = "onesignal_id";
	}
}
