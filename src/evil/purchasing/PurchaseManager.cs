using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using evil.purchasing.models;
using evil.words.ui;

using Product = evil.purchasing.models.Product;

namespace evil.purchasing
{
    /// <summary>
    /// Sells the game's products through the store: initialises the store with their ids, hands
    /// out the store's product details and reports each purchase through OnPurchaseResult.
    /// </summary>
    public class PurchaseManager : MonoBehaviour
    {
        public static PurchaseManager Instance { get; private set; }

        /// <summary>
        /// Set from the developer menu: a paid purchase is then left pending, neither applied nor
        /// completed, and reported as Canceled.
        /// </summary>
        public static bool DontCompletePurchase { get; set; }

        public static event Action<Product[]> OnProductDetailsReceived;
        public static event Action<string, string, PurchaseResult> OnPurchaseResult;

        /// <summary>
        /// The products the store was initialised with; null until then.
        /// </summary>
        protected Product[] _products;

        private const float StoreAnswerSeconds = 2f;

        protected virtual void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public bool IsInitialized()
        {
            return _products != null && StandInStore.IsInitialized;
        }

        protected void InitPurchasing(Product[] products)
        {
            if (IsInitialized())
                return;

            List<ProductDefinition> definitions = new List<ProductDefinition>();
            Dictionary<string, string> prices = new Dictionary<string, string>();
            foreach (Product product in products)
            {
                definitions.Add(new ProductDefinition(product.id, GetStoreId(product), product.type));
                prices[product.id] = product.price;
            }
            StandInStore.Initialize(definitions, prices);

            foreach (Product product in products)
            {
                product.unityProduct = StandInStore.GetProduct(product.id);
            }
            _products = products;

            BroadcastProductDetails(_products);
        }

        protected void BroadcastProductDetails(Product[] products)
        {
            if (OnProductDetailsReceived != null)
            {
                OnProductDetailsReceived(products);
            }
        }

        public Product GetProduct(string productId)
        {
            if (_products == null)
                return null;

            return Array.Find(_products, p => p.id == productId);
        }

        /// <summary>
        /// The store's answer comes a moment later, as a real store's does; a paid purchase grants
        /// the product and plays the purchase effect before the result is reported.
        /// </summary>
        public void BuyProductID(string productId)
        {
            Product product = GetProduct(productId);
            if (!IsInitialized() || product == null)
            {
                SendPurchaseResult(productId, null, PurchaseResult.Invalid);
                return;
            }

            StartCoroutine(Purchase(productId, product));
        }

        private IEnumerator Purchase(string productId, Product product)
        {
            yield return new WaitForSecondsRealtime(StoreAnswerSeconds);

            StandInStore.Purchase(productId, (storeProduct, paid) =>
            {
                if (!paid)
                {
                    SendPurchaseResult(productId, null, PurchaseResult.Error);
                }
                else if (DontCompletePurchase)
                {
                    Debug.Log("Purchase left pending: " + productId);
                    SendPurchaseResult(productId, storeProduct.transactionID, PurchaseResult.Canceled);
                }
                else
                {
                    product.ApplyPurchase();
                    EffectsManager.Instance.PlayEffect(EffectId.HINTS_PURCHASE);
                    SendPurchaseResult(productId, storeProduct.transactionID, PurchaseResult.Success);
                }
            });
        }

        private void SendPurchaseResult(string productId, string transactionId, PurchaseResult result)
        {
            if (OnPurchaseResult != null)
            {
                OnPurchaseResult(productId, transactionId, result);
            }
        }

        /// <summary>
        /// The platform's own id when the data gives one, else the product id.
        /// </summary>
        private static string GetStoreId(Product product)
        {
            if (EvilPlatform.isIOS && !string.IsNullOrEmpty(product.iosId))
                return product.iosId;
            if (EvilPlatform.isAndroid && !string.IsNullOrEmpty(product.androidId))
                return product.androidId;
            return product.id;
        }
    }
}
