/*
 * Holds a purchasable item's identifiers, title, price text, product type and the matching Unity
 * IAP product. ApplyPurchase is empty and virtual, so derived types can override it.
 */
using UnityEngine;

using UnityEngine.Purchasing;

namespace evil.purchasing.models
{
    public class Product
    {
        //IAP Names
        public string id;
        public string title;
        public string price;
        public ProductType type;

        public string iosId;
        public string androidId;

        public UnityEngine.Purchasing.Product unityProduct = null;

        public Product () {}

        public virtual void ApplyPurchase() {}

    }
}
