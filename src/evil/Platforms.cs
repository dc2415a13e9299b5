/*
 * Target platforms iOS, Android and WebGL, plus an Unknown member.
 */
namespace evil {
	public enum Platforms {
		iOS,
		Android,
		WebGL,
		Unknown,
	}
}
