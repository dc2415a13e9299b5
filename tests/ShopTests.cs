/*
 * Opens the hint shop through the game and checks its rows, a refused purchase and an approved
 * one. Packs works out, from the save and the purchase manager's products, which three hint packs
 * the player's bucket should show. StandInStore refuses the purchase in the first test, while
 * ApproveNextPurchase lets the next one succeed.
 */
using System.Linq;
using evil.purchasing;
using evil.words;
using evil.words.models;
using evil.words.purchasing;
using evil.words.ui;
using UnityEngine.Purchasing;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    public class ShopTests
    {
        // The shop's rows: the three packs of the player's bucket.
        static HintPackProduct[] Packs()
        {
            // Even buckets start at pack 5 and odd buckets at 8, so bucket 3 shows hints_8,
            // hints_9 and hints_10. Single fails the test if an id is missing or listed twice.
            int first = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.bucket) % 2 == 0 ? 5 : 8;
            var products = ((WordPurchaseManager)PurchaseManager.Instance).Products.Cast<HintPackProduct>();
            return Enumerable.Range(first, 3).Select(n => products.Single(p => p.id == "hints_" + n)).ToArray();
        }

        static Host.Runner OpenShop()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            game.Execute("tap HintMintButton");
            return game;
        }

        [Fact]
        public void TheShopListsTheBucketsPacksAndTheStoresRefusalAddsNothing()
        {
            var game = OpenShop();
            foreach (var pack in Packs())
                Assert.Contains("[" + pack.id + "] \"" + pack.title + " " + pack.unityProduct.metadata.localizedPriceString + "\"", game.LastScreen);
            int hints = Hints();
            var row = game.Find(Packs()[0].id);

            game.Tap(row);
            // The spinner shows while the store answers and must be gone once the store refuses.
            Assert.True(row.GetComponent<HintMintEntry>().Spinner.activeSelf);
            string screen = game.Execute("wait 2");

            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.PURCHASE_FAILED), screen);
            Assert.False(row.GetComponent<HintMintEntry>().Spinner.activeSelf);
            Assert.Equal(hints, Hints());
            game.Execute("tap LeftButton");
            game.Execute("tap CloseButton");
            Assert.False(DialogManager.Instance.IsOpen(DialogId.HINT_MINT));
        }

        [Fact]
        public void AnApprovedPurchaseAddsThePacksHintsAndRecordsTheTransaction()
        {
            var game = OpenShop();
            var pack = Packs()[1];
            int hints = Hints();

            StandInStore.ApproveNextPurchase();
            game.Tap(game.Find(pack.id));
            game.Advance(2.5);
            string screen = game.ScreenText();

            Assert.Equal(hints + pack.numHints, Hints());
            Assert.Contains("CenterText \"" + pack.numHints + "\"", screen);
            // The transaction id recorded by the store must be non-empty and must appear in the
            // payment log.
            string tx = StandInStore.GetProduct(pack.id).transactionID;
            Assert.False(string.IsNullOrEmpty(tx));
            Assert.Contains("LogPayment " + pack.id, game.Log());
            Assert.Contains(tx, game.Log());
        }
    }
}
