/*
 * Texture wrap choices: mirrored repeat, clamp to edge, or plain repeat.
 */
namespace Spine {
	public enum TextureWrap {
		MirroredRepeat, ClampToEdge, Repeat
	}
}
