/*
 * String keys for running totals: lifetime revenue, total hints purchased and purchases made.
 */
namespace evil.words.analytics.props {
	public static class IncrementalProperty {
		public const string LIFETIME_REVENUE = "Lifetime Revenue";
		public const string TOTAL_HINTS_PURCHASED = "Total Hints Purchased";
		public const string PURCHASES_MADE = "Purchases Made";
	}
}
