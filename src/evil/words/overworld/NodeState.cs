/*
 * Node states: incomplete, complete or current.
 */
namespace evil.words.overworld {
	public enum NodeState {
		INCOMPLETE,
		COMPLETE,
		CURRENT,
	}
}
