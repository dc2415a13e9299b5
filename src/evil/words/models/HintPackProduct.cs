/*
 * Product that, when its purchase is applied, adds its numHints count through HintManager.
 */
using LitJson;
using evil.purchasing.models;
using UnityEngine;

namespace evil.words.models {
    public class HintPackProduct : Product {
    	public int numHints;

        public HintPackProduct() {}

        public override void ApplyPurchase() {
            HintManager.AddHints(numHints, false, true);
        }
    }
}
