namespace evil.words {
	/// <summary>
	/// DROP_ZONE is 0 and so the value of an unset placeholder.
	/// </summary>
	public enum PlaceholderType {
		DROP_ZONE,
		TILE_POOL,
	}
}
