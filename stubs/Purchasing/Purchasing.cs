// Stand-in for Unity IAP (UnityEngine.Purchasing): products and a plain store that answers every purchase unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        /// <summary>
        /// The type argument is dropped and id is internal in this stub, unlike Unity IAP, whose
        /// ProductDefinition exposes both id and type as public properties.
        /// </summary>
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }
        internal string id { get; }
        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Only the price string and currency code are kept; Unity IAP's ProductMetadata also
        /// carries a localized title, a description and a decimal price.
        /// </summary>
        public ProductMetadata(string localizedPriceString, string isoCurrencyCode)
        {
            this.localizedPriceString = localizedPriceString;
            this.isoCurrencyCode = isoCurrencyCode;
        }
        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string transactionID { get; internal set; }
    }

    // Stand-in only: the store the game's PurchaseManager drives. Purchases fail unless a test approved one.
    public static class StandInStore
    {
        static readonly List<Product> products = new List<Product>();
        static int approvals, transactions;

        public static bool IsInitialized { get; private set; }

        // prices: product id -> price as the game's data gives it ("0.99" or "$0.99"); missing ones are "$0.99".
        public static void Initialize(IEnumerable<ProductDefinition> definitions, IDictionary<string, string> prices)
        {
            products.Clear();
            var ids = new List<string>();
            foreach (var d in definitions)
            {
                string price;
                if (!prices.TryGetValue(d.id, out price) || string.IsNullOrEmpty(price)) price = "$0.99";
                else if (char.IsDigit(price[0])) price = "$" + price;
                products.Add(new Product(d, new ProductMetadata(price, "USD")));
                ids.Add(d.id + "=" + price);
            }
            IsInitialized = true;
            PluginStandIns.Print("[Store] Initialize " + string.Join(", ", ids));
        }

        public static Product GetProduct(string id)
        {
            return products.Find(p => p.definition.id == id || p.definition.storeSpecificId == id);
        }

        public static void ApproveNextPurchase() { approvals++; }

        // Answers at once: (product, true) only if ApproveNextPurchase was called; unknown ids give (null, false).
        public static void Purchase(string id, Action<Product, bool> onResult)
        {
            var product = GetProduct(id);
            bool paid = product != null && approvals > 0;
            if (paid)
            {
                approvals--;
                product.transactionID = "standin-transaction-" + (++transactions);
            }
            PluginStandIns.Print("[Store] Purchase " + id + " " + (paid ? "paid " + product.transactionID : "failed"));
            onResult(product, paid);
        }

        internal static void Reset()
        {
            products.Clear();
            approvals = transactions = 0;
            IsInitialized = false;
        }
    }
}
