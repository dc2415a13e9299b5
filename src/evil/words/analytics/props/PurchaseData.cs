/*
 * String keys for purchase data such as the product id and the store id.
 */
namespace evil.words.analytics.props {
	public static class PurchaseData {
		public const string something = "";
		public const string PRODUCT_ID = "product id";
		public const string STORE_ID = "store_id";
	}
}
