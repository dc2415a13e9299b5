/*
 * Tags for system alerts, with NONE as the zero value.
 */
namespace evil.words.ui {
	public enum SystemAlertTag {
		NONE,
		REGISTER_FOR_PUSH,
		HINTS_FOR_REVIEW,
		END_OF_GAME_PUSH,
		TWEET_FOR_HINTS,
		PUSH_SYSTEM_SETTINGS,
		DAILY_FREE_HINTS,
		DAILY_HINTS_PUSH,
		FIRST_FREE_HINT,
	}
}
