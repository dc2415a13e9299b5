/*
 * Names each field of a saved player record: identity, launches, level progress, hints, push and
 * analytics flags, and sound.
 */
namespace evil.words.models {
	public enum PlayerSaveProperty {
		/// <summary>
		/// Members take positions from 0 for player_name to 29 for enable_sound; inserting one
		/// renumbers every member after it.
		/// </summary>
		player_name,
		file_name,
		user_id,
		first_launch,
		session_count,
		last_launch,
		puzzles_completed,
		current_level,
		previous_level_id,
		bucket,
		hints,
		hint_index,
		hints_used_total,
		ad_free,
		push_notification_id,
		accept_push,
		viewed_autodialogs,
		current_level_id,
		timed_rhyme_timer,
		first_app_version,
		tweets_for_hints,
		allow_prod_analytics,
		current_world,
		is_evil_apples_installed,
		zero_hints_tweet_offer,
		system_push_prompt,
		last_daily_hints,
		asked_daily_hints_push,
		first_free_hint,
		enable_sound,
	}
}
