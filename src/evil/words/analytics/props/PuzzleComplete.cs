/*
 * String keys for values reported when a puzzle is completed: timing, hints used and remaining,
 * the question and answer, tile interactions and totals.
 */
namespace evil.words.analytics.props {
	public static class PuzzleComplete {
		public const string TIMED = "timed";
		public const string TIMER_WIN = "timer_win";
		public const string TIME_DURATION = "time_duration";
		public const string PUZZLE_ID = "puzzle_id";
		public const string HINTS_USED = "hints_used";
		public const string QUESTION = "question";
		public const string ANSWER = "answer";
		public const string TILES_DRAGGED = "tiles_dragged";
		public const string TILES_TAPPED = "tiles_tapped";
		public const string HINTS_REMAINING = "hints_remaining";
		public const string EXTRA_TILES = "extra_tiles";
		/// <summary>
		/// Same string as UserData.TOTAL_PUZZLE_COMPLETED, so both constants name one key.
		/// </summary>
		public const string TOTAL_PUZZLES_COMPLETED = "total_puzzles_completed";
		public const string BONKED = "bonked";
		public const string REVERSED_ANSWERS = "reversed_answers";
    }
}
