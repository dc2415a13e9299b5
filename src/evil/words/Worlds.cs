/*
 * Names the game worlds, with Test as the last member.
 */
namespace evil.words {
	public enum Worlds {
		Graveyard,
		Mushroom,
		Firelake,
		Ruins,
		Void,
		Test,
	}
}
