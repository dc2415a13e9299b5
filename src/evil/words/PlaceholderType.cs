namespace evil.words {
	/// <summary>
	/// DROPZONE is 0 and so the value of an unset placeholder.
	/// </summary>
	public enum PlaceholderType {
		DROPZONE,
		TILE_POOL,
	}
}
