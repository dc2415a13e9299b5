namespace evil.words
{
	/// <summary>
	/// The version of this build as the store knows it.
	/// </summary>
	public static class CurrentBundleVersion
	{
		public const string version = "1.0";
		public const int AndroidBundleVersionCode = 1;
	}
}
