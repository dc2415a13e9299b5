namespace Spine {
	/// <summary>Determines how images are blended with existing pixels when drawn.</summary>
	public enum BlendMode {
		/// <summary>
		/// The lower-case names are used as they stand; normal is 0 and so the value of an unset
		/// field.
		/// </summary>
		normal,
		additive,
		multiply,
		screen
	}
}
