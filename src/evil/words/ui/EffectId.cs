/*
 * Identifies the victory-confetti effect and the hints-purchase effect.
 */
namespace evil.words.ui {
	public enum EffectId {
		VICTORY_CONFETTI,
		HINTS_PURCHASE
	}
}
