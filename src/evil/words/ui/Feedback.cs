/*
 * Feedback choice: like, dislike or none.
 */
namespace evil.words.ui {
	public enum Feedback {
		Like,
		Dislike,
		None
	}
}
