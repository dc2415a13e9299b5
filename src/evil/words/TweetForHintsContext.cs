/*
 * Two contexts for tweeting for hints: HintMint and OutOfHints.
 */
namespace evil.words {
	internal enum TweetForHintsContext {
		HintMint,
		OutOfHints,
	}
}
