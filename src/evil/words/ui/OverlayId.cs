/*
 * Overlay kinds: default or celebration.
 */
namespace evil.words.ui {
	public enum OverlayId {
		DEFAULT,
		CELEBRATION,
	}
}
