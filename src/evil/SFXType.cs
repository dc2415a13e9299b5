/*
 * Identifies each sound effect: grab, drop, hints, clock, victory, crowd, world map and creature
 * sounds.
 */
namespace evil {
	public enum SFXType {
		GRAB,
		DROP,
		INCORRECT,
		HINT_SHAKE,
		REARRANGE,
		HINT_USE,
		SWITCH,
		CLOCK_TICK,
		CLOCK_FAIL,
		VICTORY,
		CROWD_OOH,
		WORLDMAP_MOVE,
		HINT_BADGE,
		WORLDMAP_OPEN,
		OWL_HOOTING,
		GIANT_BUG_ENCOUNTER,
	}
}
