/*
 * Loads hint pack product definitions from a JSON file in streaming assets and hands them to the
 * base purchase manager. On Start and on each Refresh, LoadProducts reads and parses the file only
 * while purchasing is not yet initialized; once it is, the already known _products are broadcast
 * instead. Either way, OnProductsLoaded subscribers get the product list first.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using evil.purchasing.models;
using evil.purchasing;

using LitJson;

using evil.words.models;


namespace evil.words.purchasing {
    public class WordPurchaseManager : PurchaseManager {
        public static System.Action<Product[]> OnProductsLoaded;

        public Product[] Products;

        IEnumerator Start() {
            yield return StartCoroutine(LoadProducts());
        }

        IEnumerator LoadProducts() {
        	string path = "file:///" + Path.Combine(Application.streamingAssetsPath, "evil-word-products.json");
		    path = Path.Combine(Application.streamingAssetsPath, "evil-word-products.json");
		    WWW www = new WWW(path);

            if(!IsInitialized()) {
                yield return www;
                if (www.error == null) {
                    ParseJSON(www.text);
                    OnFinishParsingProducts();
                } else {
                    Debug.Log("ERROR: " + www.error);
                }
            } else {
                OnFinishParsingProducts();
            }
        }

        void OnFinishParsingProducts() {
            // initialize unity iap
            if(!IsInitialized()) {
                if(OnProductsLoaded != null) OnProductsLoaded(Products);
                InitPurchasing(Products);
            } else {
                if(OnProductsLoaded != null) OnProductsLoaded(_products);
                BroadcastProductDetails(_products);
            }
        }

        /// <summary>
        /// Expects a top-level object with a hint_packs array; each entry is serialized back to
        /// JSON and mapped onto a HintPackProduct, so the order of Products follows the array
        /// order.
        /// </summary>
        void ParseJSON(string jsonString) {
            JsonData itemData = JsonMapper.ToObject(jsonString);
            JsonData hintData = itemData["hint_packs"];
            Products = new Product[hintData.Count];
            for(int i = 0; i < hintData.Count; i++) {
                Products[i] = JsonMapper.ToObject<HintPackProduct>(hintData[i].ToJson());
            }
        }

        public void Refresh() {
            StartCoroutine(LoadProducts());
        }
    }
}
