/*
 * Hint shop dialog that lists a bucket-dependent set of hint packs, buys them through
 * PurchaseManager, reports successful purchases to analytics, and offers a one-time tweet for
 * hints. On spawn from its pool it subscribes to the product and purchase events. OnProductsLoaded
 * builds pooled rows with empty prices, and OnProductDetailsReceived fills in localized prices.
 * OnBuyProduct locks the rows until OnPurchaseResult unlocks them. On despawn it unsubscribes and
 * returns the rows to the pool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;
using evil;
using evil.purchasing;
using evil.purchasing.models;
using evil.analytics;
using evil.words.models;
using evil.words.purchasing;

namespace evil.words.ui
{
public class HintMint : Dialog
{
    public GameObject LoadingText; 
    public Button CloseButton;
    public GameObject TweetButton;

    private Dictionary<string, HintMintEntry> storeItems;
    private SpawnPool pool;

    /// <summary>
    /// Reused for each successful purchase and cleared before filling, so values from an earlier
    /// purchase don't carry over.
    /// </summary>
    private Dictionary<string, object> eventData = new Dictionary<string, object>();

    public void OnTweetForHints()
    {
        // Subscribing before the request catches the result even if it is raised inside
        // TweetForHints. The handler unsubscribes itself, so it runs once per tap.
        HintManager.OnTweetedForHints += OnTweetedForHints;
        HintManager.Instance.TweetForHints(TweetForHintsContext.HintMint);
    }

    private void OnTweetedForHints()
    {
        Debug.Log("HintMint: OnTweetedForHints");
        HintManager.OnTweetedForHints -= OnTweetedForHints;
        TweetButton.SetActive(false);
        // Storing 1 is what makes Start hide the button on later openings.
        PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.tweets_for_hints, 1);
    }

    private void OnDestroy()
    {
        // Removes the handler if the dialog is destroyed before the tweet result arrives.
        HintManager.OnTweetedForHints -= OnTweetedForHints;
    }

    private void OnSpawned()
    {
        pool = PoolManager.Pools["Shop"];
        WordPurchaseManager.OnProductsLoaded += OnProductsLoaded;
        PurchaseManager.OnPurchaseResult += OnPurchaseResult;
        PurchaseManager.OnProductDetailsReceived += OnProductDetailsReceived;
        
        // Starts inactive with full alpha, so the content is visible as soon as it is activated.
        gameObject.SetActive(false);
        RenderCanvas.alpha = 1.0f;

        LoadingText.GetComponentInChildren<TextMeshProUGUI>(true).text = LocaleManager.GetLocalizedString(LocaleKeys.LOADING);

        WordPurchaseManager manager = PurchaseManager.Instance as WordPurchaseManager;
        // A refresh is requested only when the manager already holds products.
        if(manager.Products != null)
        {
            manager.Refresh();
        }
    }

    private void OnDespawned()
    {
        WordPurchaseManager.OnProductsLoaded -= OnProductsLoaded;
        PurchaseManager.OnPurchaseResult -= OnPurchaseResult;
        PurchaseManager.OnProductDetailsReceived -= OnProductDetailsReceived;
        if(storeItems == null) return;
        foreach(HintMintEntry entry in storeItems.Values)
        {
            // Rows go back under the pool's transform, and storeItems is emptied so the next load
            // starts fresh.
            pool.Despawn(entry.transform, pool.transform);
        }
        storeItems.Clear();
    }

    private void OnProductsLoaded(Product[] products)
    {
        LoadingText.SetActive(false);

        Transform hintRowPrefab = pool.prefabs["Hint-Row"];
        Transform parentTransform = transform;

        HashSet<string> itemsToShow;

        // Players split by bucket parity. Bucket 4 shows hints_5 to hints_7, and bucket 3 shows
        // hints_8 to hints_10. A negative odd bucket gives remainder -1 and also gets the second
        // set.
        if(PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.bucket) % 2 == 0)
        {
            itemsToShow = new HashSet<string>() {"hints_5","hints_6","hints_7"};
        }
        else
        {
            itemsToShow = new HashSet<string>() {"hints_8","hints_9","hints_10"};
        }

        storeItems = new Dictionary<string, HintMintEntry>();

        foreach(Product product in products)
        {
            // Prices start empty until OnProductDetailsReceived writes the localized ones.
            string price = string.Empty;

            if(itemsToShow.Contains(product.id)) 
            {
                AddHintEntry(pool.Spawn(hintRowPrefab), product.id, product.title, price, parentTransform);  
            }
        }

        // Rows are appended as children, so the tweet button is moved back below them.
        TweetButton.transform.SetAsLastSibling();
    }

    private void AddHintEntry(Transform hintEntry, string productId, string title, string price, Transform parent)
    {
        HintMintEntry entryController = hintEntry.GetComponent<HintMintEntry>();

        hintEntry.name = productId;
        entryController.Title.text = title;
        entryController.Price.text = price;

        hintEntry.SetParent(parent, false);
        storeItems.Add(productId, entryController);

        Button buyButton = hintEntry.GetComponentInChildren<Button>(true);
        // Pooled rows keep listeners from earlier spawns; clearing them keeps one tap from also
        // buying a stale product.
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(()=>
        {
            OnBuyProduct(productId);
        });
    }

    private void OnBuyProduct(string productId)
    {
        if(!PurchaseManager.Instance.IsInitialized())
        {
            DialogManager.Instance.ShowDialog(LocaleKeys.ERROR, LocaleKeys.ERROR_LOADING_STORE, LocaleKeys.OK_BUTTON, SystemAlertTag.NONE);
            return;
        }
        StartPurchasingState(productId);
        PurchaseManager.Instance.BuyProductID(productId);
    }

    private void OnProductDetailsReceived(Product[] products)
    {
        // The first product's currency code is taken as the user's currency.
        AnalyticsManager.Instance.SendUserData("user currency", products[0].unityProduct.metadata.isoCurrencyCode);
        AnalyticsManager.Instance.SetUserCurrency(products[0].unityProduct.metadata.isoCurrencyCode);
        
        HintMintEntry item;
        foreach(Product product in products)
        {
            // Products without a shown row leave item null and are skipped.
            storeItems.TryGetValue(product.id, out item);
            if(item!= null)
            {
                item.Price.text = product.unityProduct.metadata.localizedPriceString;
            }
        }
    }

    private void OnPurchaseResult(string productId, string transactionId, PurchaseResult result)
    {
        // The row is restored before the result is checked, so spinner and buttons recover on
        // every outcome.
        EndPurchasingState(productId);
        if(result == PurchaseResult.Error || result == PurchaseResult.Invalid)
        {
            LocaleKeys errorMessage;
            if(result.Equals(PurchaseResult.Error))
            {
                errorMessage = LocaleKeys.PURCHASE_FAILED;
            }
            else
            {
                 errorMessage = LocaleKeys.FAKE_PURCHASE;
            }

            DialogManager.Instance.ShowDialog(LocaleKeys.__NONE, errorMessage, LocaleKeys.OK_BUTTON, SystemAlertTag.NONE);
        }
        else if(result == PurchaseResult.Success)
        {
            // log revenue data
            Product product = PurchaseManager.Instance.GetProduct(productId);
            // Parsed with currency style under the current culture, so a price string with a
            // currency symbol is accepted.
            decimal revenue = decimal.Parse(product.price, NumberStyles.Currency);
            string purchaseDate = DateTime.Today.ToString ("d");

            string currentLevelId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id);
            WordPuzzle puzzle = LevelDataManager.Instance.GetPuzzle(currentLevelId);

            eventData.Clear();
            eventData.Add("Current Hints", HintManager.Instance.GetAvailableHints());
            eventData.Add("Current Puzzle ID", currentLevelId);
            eventData.Add("Current Puzzles Completed", PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level));
            eventData.Add("Question", puzzle.Question);
            eventData.Add("Answer", puzzle.Answer);
            eventData.Add("store_id", product.unityProduct.definition.storeSpecificId);

            if(product is HintPackProduct)
            {
                int numHints = ((HintPackProduct)product).numHints;
                // This gives the count before purchase when GetAvailableHints already includes the
                // pack: 15 available after a 5-hint pack records 10.
                eventData.Add("Hints Before Purchase", (HintManager.Instance.GetAvailableHints() - numHints));
                eventData.Add("Hints Purchased", numHints);
                AnalyticsManager.Instance.Increment("Total Hints Purchased", numHints);
            }

            AnalyticsManager.Instance.RecordTransaction(productId, revenue, transactionId, eventData);
            AnalyticsManager.Instance.TrackCharge((double)revenue);
            AnalyticsManager.Instance.Increment("Lifetime Revenue", (double)revenue);
            AnalyticsManager.Instance.SendUserData("first transaction date", purchaseDate);
            AnalyticsManager.Instance.Increment("Purchases Made", 1);
            AnalyticsManager.Instance.UpdateUserData("Last Purchase Date", purchaseDate);
        }
    }

    private void StartPurchasingState(string productId)
    {
        // Indexes storeItems directly, so productId must name a row built by OnProductsLoaded.
        HintMintEntry item = storeItems[productId];
        item.Spinner.SetActive(true);
        item.Price.gameObject.SetActive(false);

        // With buy and close buttons disabled, no second purchase or close can start while one is
        // pending.
        EnableBuyButtons(false);
        CloseButton.interactable = false;
    }

    private void EndPurchasingState(string productId)
    {
        HintMintEntry item = storeItems[productId];

        item.Price.gameObject.SetActive(true);
        item.Spinner.SetActive(false);

        EnableBuyButtons(true);
        CloseButton.interactable = true;
    }

    private void EnableBuyButtons(bool enable)
    {
        foreach(HintMintEntry item in storeItems.Values)
        {
            item.GetComponentInChildren<Button>().interactable = enable;
        }
    }

    private void Start()
    {
        int tweetsForHints = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.tweets_for_hints);
        // The button shows only while no tweet has been recorded.
        TweetButton.SetActive(tweetsForHints == 0);
    }
}

}
