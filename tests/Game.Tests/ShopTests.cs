/*
 * Tests of the shop's store flows. A purchase started with buyItem or a shop slot stays pending
 * until GooglePlayBilling.CompletePendingPurchase completes it, and nothing is credited before
 * that. Player reads the profile from GameManager each time it is used.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        private static PlayerProfile Player { get { return GameManager.Instance.dummy.player; } }

        [Fact]
        public void ShopSellsPacksOnlyWhenPaidExchangesDiamondsAndUnlocksTheFullGame()
        {
            GarageTests.BootToHub(0, 15);
            // The World2 and unlock slots only start purchases, while the exchange is paid at once
            // from diamonds: 10 diamonds become 1,000 coins, as the exchange test below shows.
            TestGame.Run("click ShopBtn", "click ShopSlotWorld2", "click ShopSlotExchange", "click ShopSlotUnlockGame");
            string screen = TestGame.Run("show");
            Assert.Contains("ShopSlotWorld2: \"3,000 coins and 30 diamonds\"", screen);
            Assert.Contains("CashAmmountLabel: \"1,000\"", screen);
            Assert.Contains("HardCashAmmountLabel: \"5\"", screen);
            Assert.True(GameManager.Instance.mainMenu.CareerBtn.LockedButtonRoot.activeSelf);

            // After this completion the game is unlocked while the coins stay at 1,000, so the
            // World2 pack is not credited.
            GooglePlayBilling.CompletePendingPurchase();
            Assert.Contains("InfoText: \"Congratulations! The full game is unlocked.\"", TestGame.Run("show"));
            TestGame.Run("click InfoOk", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.False(GameManager.Instance.mainMenu.CareerBtn.LockedButtonRoot.activeSelf);
            // The unlock is also kept in the preferences as a lock value of 0.
            Assert.Equal(0, PlayerPrefs.GetInt("DemoVersionContentLock"));
            Assert.Equal(1000, Player.SmallPoints);
        }

        [Fact]
        public void RefusedPurchaseCreditsNothingAndAPaidOneCreditsThePackOnce()
        {
            TestGame.Boot();
            // A purchase that is never completed credits neither coins nor diamonds.
            GameManager.Instance.shop.buyItem("world2");
            Assert.Equal(0, Player.SmallPoints);
            Assert.Equal(0, Player.BigPoints);

            // The quick shop hands plain money packs to the menu shop's store.
            GameManager.Instance.quickShop.buyItem("world2");
            GooglePlayBilling.CompletePendingPurchase();
            // The second completion adds nothing, so the pack is credited only once: 3,000 coins
            // and 30 diamonds, which is the same content the World2 slot lists.
            GooglePlayBilling.CompletePendingPurchase();
            Assert.Equal(3000, Player.SmallPoints);
            Assert.Equal(30, Player.BigPoints);
            Assert.Equal(3000, PlayerPrefs.GetInt("smallPoints"));
        }

        [Fact]
        public void OptimalPackIsTheSmallestThatCoversTheShortfallElseTheLargest()
        {
            TestGame.Boot();
            Assert.Equal("world1", GameManager.Instance.shop.GetOptimalMoneyId(1, 0));
            // A shortfall of 1 is covered by world1, but 1001 is not, so world2 is picked. World2
            // still covers exactly 3000, and 50000 is more than any pack covers, so the largest
            // pack, world4, is returned.
            Assert.Equal("world2", GameManager.Instance.shop.GetOptimalMoneyId(1001, 0));
            Assert.Equal("world2", GameManager.Instance.shop.GetOptimalMoneyId(3000, 0));
            Assert.Equal("world4", GameManager.Instance.shop.GetOptimalMoneyId(50000, 0));
        }

        [Fact]
        public void UnlockItemLiftsTheDemoLockOnlyWhenPaidAndTheUnlockIsKept()
        {
            TestGame.Boot();
            GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
            Assert.True(GameManager.Instance.DemoLockManager.IsGameLocked);

            // The first buy was left unpaid and the game stays locked; only this completed buy
            // lifts the lock.
            GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
            GooglePlayBilling.CompletePendingPurchase();
            Assert.False(GameManager.Instance.DemoLockManager.IsGameLocked);

            // Booting again keeps the same preferences folder, so the unlock survives a restart.
            Host.GameStart.Boot();
            Assert.False(GameManager.Instance.DemoLockManager.IsGameLocked);
        }

        [Fact]
        public void ExchangeTakesDiamondsForCoinsOrTellsHowManyAreMissing()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("bigPoints", 15));
            int missingDiamonds = -1;
            Player.InsufficientFounds += (s, e) => missingDiamonds = e.MissingHardFounds;

            // From 15 diamonds one exchange gives 1,000 coins and leaves 5 diamonds, and no
            // shortfall event is raised.
            GameManager.Instance.quickShop.buyItem("ex01");
            Assert.Equal(1000, Player.SmallPoints);
            Assert.Equal(5, Player.BigPoints);
            Assert.Equal(-1, missingDiamonds);

            // With 5 diamonds against a price of 10, nothing changes and the event reports 5
            // missing.
            GameManager.Instance.quickShop.buyItem("ex01");
            Assert.Equal(1000, Player.SmallPoints);
            Assert.Equal(5, Player.BigPoints);
            Assert.Equal(5, missingDiamonds);
        }
    }
}
