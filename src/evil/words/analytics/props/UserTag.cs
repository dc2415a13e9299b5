namespace evil.words.analytics.props {
	/**
		This is a simple strongly typed userdata tag wrapper.
	 */
    public static class UserTag {
		/// <summary>
		/// The tag key is the string value; the constant's name never leaves the code.
		/// </summary>
		public const string BUILD_VERSION = "build_version";
    }
}
