namespace evil.words
{
	/// <summary>
	/// The build's number and its version as reported to analytics and push tags, e.g. "1.0 (1)".
	/// </summary>
	public static class CurrentBundleVersionHelper
	{
		public const int BuildNumber = CurrentBundleVersion.AndroidBundleVersionCode;
		public static readonly string FormattedVersion = CurrentBundleVersion.version + " (" + BuildNumber + ")";
	}
}
