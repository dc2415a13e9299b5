// Stand-in for Unity IAP (UnityEngine.Purchasing): products and a plain store that answers every purchase unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = string.IsNullOrEmpty(storeSpecificId) ? id : storeSpecificId;
            this.type = type;
        }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.isoCurrencyCode = isoCurrencyCode;
        }
        public string localizedPriceString { get; private set; }
        public string isoCurrencyCode { get; private set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string transactionID { get; internal set; }
    }

    // Stand-in only: the store the game's PurchaseManager drives. Purchases fail unless a test approved one.
    public static class StandInStore
    {
        public static readonly List<string> Calls = new List<string>();
        static readonly List<Product> products = new List<Product>();
        static int approvals, transactions;

        public static bool IsInitialized { get; private set; }
        public static Product[] Products { get { return products.ToArray(); } }

        // prices: product id -> price as the game's data gives it ("0.99" or "$0.99"); missing ones are "$0.99".
        public static Product[] Initialize(IEnumerable<ProductDefinition> definitions, IDictionary<string, string> prices = null)
        {
            products.Clear();
            var ids = new List<string>();
            foreach (var d in definitions)
            {
                string price;
                if (prices == null || !prices.TryGetValue(d.id, out price) || string.IsNullOrEmpty(price)) price = "$0.99";
                else if (char.IsDigit(price[0])) price = "$" + price;
                products.Add(new Product(d, new ProductMetadata(price, "USD")));
                ids.Add(d.id + "=" + price);
            }
            IsInitialized = true;
            PluginStandIns.Record(Calls, "[Store] Initialize " + string.Join(", ", ids));
            return Products;
        }

        public static Product GetProduct(string id)
        {
            return products.Find(p => p.definition.id == id || p.definition.storeSpecificId == id);
        }

        public static void ApproveNextPurchase() { approvals++; }

        // Answers at once: (product, true) only if ApproveNextPurchase was called; unknown ids give (null, false).
        public static void Purchase(string id, Action<Product, bool> onResult)
        {
            var product = IsInitialized ? GetProduct(id) : null;
            bool paid = product != null && approvals > 0;
            if (paid)
            {
                approvals--;
                product.transactionID = "standin-transaction-" + (++transactions);
            }
            PluginStandIns.Record(Calls, "[Store] Purchase " + id + " " + (paid ? "paid " + product.transactionID : "failed"));
            if (onResult != null) onResult(product, paid);
        }

        internal static void Reset()
        {
            Calls.Clear(); products.Clear();
            approvals = transactions = 0;
            IsInitialized = false;
        }
    }
}
