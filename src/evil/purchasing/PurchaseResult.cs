/*
 * Purchase outcomes: success, error, canceled or invalid.
 */
namespace evil.purchasing {
	public enum PurchaseResult {
		Success,
		Error,
		Canceled,
		Invalid
	}
}
