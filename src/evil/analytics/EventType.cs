namespace evil.analytics {
	/** Do not place events in this enum that are game-specific. Use an analytics subclass for that.*/
	public enum EventType {
		/** The event of a first-time launch*/
		FIRST_LAUNCH,
		/** The event where a game has been launched */
		LOAD,
		/** The event where a game has been exited */
		QUIT,

		/** The event buttons are first tapped*/
		SOCIAL_SHARE,

		/** The winning an octopuzzle event. When the win animation is started.*/
		WIN,
		/** Resets the puzzle and randomizes it again. This is used to measure pacing.*/
		ROUND_START,

		/** Uses some amount of coins to apply a powerup. */
		USE_POWERUP,
		/** Exchanges real-world money for coins */
		PURCHASE,
		
		/** Error event; this will happen when an error occurs where data is left in an uncertain state */
		ERROR,
		/** Crash event; this will happen when something terrible has gone wrong. */
		CRASH,
		/** Event correlated to the User solving a given puzzle*/
		PUZZLE_COMPLETE,
		/** User has been asked to perform some action*/
		ASK_USER,
		/** This event occurs in Don't Stop Imagining because a user has explicitly marked a puzzle as liked*/
		PUZZLE_LIKE,
		/** This event occurs when the user has enabled push mesages for the app*/
		PUSH_PERMISSIONS_ACCEPTED,
		/** Some content has been shared with another user. */
		SHARE,
		/** User has run out of hints for use */
		OUT_OF_HINTS,
		/** The product id for the attempted purchase couldn't be found. Along with a list of products that were in the purchasing catalog. */
		INVALID_PURCHASE,

		/** This event represents when the user arrives at the End of Level(s) page. */
		END_OF_LEVELS,
		/** This event represents when the game has performed an action without player interaction. */
		AUTO_DIALOG,

		/** Fires when the user launches the app from a notification action. */
		NOTIFICATION_OPEN,
	}
}
