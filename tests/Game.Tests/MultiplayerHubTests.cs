/*
 * Tests the multiplayer hub by booting the game with chosen PlayerPrefs, entering the hub through
 * the choice scene and driving it with TestGame script commands. The checks read text from the
 * "show" screen dump, saved prefs and the player data under GameManager.Instance. BootIntoHub must
 * run first in each test. Returning supplies prefs that mark today's visit as done, so no prize
 * popup sits over the screen under test.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 20: the multiplayer hub (welcome and daily prize, connection check) and its
    /// garage, reached from the choice scene by fast log-in.</summary>
    public class MultiplayerHubTests
    {
        /// <summary>
        /// The same short-date string is written to and compared with LAST_PLAYED_MULTIPLAYER_DATE,
        /// so both sides use the current culture's format.
        /// </summary>
        private static string Today { get { return DateTime.Today.ToShortDateString(); } }

        /// <summary>
        /// The optional prefs action runs inside the boot callback after the language flag is set,
        /// so it can add to or override that flag before the game starts.
        /// </summary>
        private static void BootIntoHub(Action prefs = null)
        {
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                // Null means a first-time player, which yields the welcome prize.
                if (prefs != null) prefs();
            });
            // Four seconds let the boot finish before the hub button is clicked, and one second
            // lets the hub scene load before the assert.
            TestGame.Run("wait 4", "click MultipplayerButton", "wait 1");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
        }

        /// <summary>Prefs of a player who was in the hub today already, with coins.</summary>
        private static Action Returning(int coins)
        {
            return () =>
            {
                // Without this flag the welcome popup would appear, and without today's date the
                // daily prize would.
                PlayerPrefs.SetInt("FIRST_TIME_IN_MULTI_MENU", 1);
                PlayerPrefs.SetString("LAST_PLAYED_MULTIPLAYER_DATE", Today);
                PlayerPrefs.SetInt("smallPoints", coins);
            };
        }

        [Fact]
        public void WelcomePrizeOnTheFirstVisitOnlyThenAnUpgradeBoughtInTheGarage()
        {
            BootIntoHub();
            // This assert shows that no MultiplayerMainMenuChina object is found, so the screen
            // checks below run against the plain hub.
            Assert.Null(Host.GameStart.Lookup("MultiplayerMainMenuChina"));
            Assert.Contains("Text: \"Welcome! You have been rewarded 0 (h) and 5,000 (s).\"", TestGame.Run("show"));
            TestGame.Run("click MultiplayerMainMenu/InfoWindow/OkButton");
            // Closing the welcome popup credits the prize: 0 + 5,000 = 5,000.
            Assert.Contains("CashAmmountLabel: \"5,000\"", TestGame.Run("show"));

            TestGame.Run("click GarageBtn", "wait 0.2", "click ArmorUpgradeSlot");
            // The first armor level costs 500, so 5,000 − 500 = 4,500 after the purchase. The next
            // level's label then reads 1,000.
            Assert.Contains("Text: \"Buy this upgrade for 0 (h) and 500 (s)?\"", TestGame.Run("show"));
            TestGame.Run("click MultiplayerGarageMenu/PopupWindow/YesButton", "wait 0.2");
            var screen = TestGame.Run("show");
            Assert.Contains("CashAmmountLabel: \"4,500\"", screen);
            Assert.Contains("SoftPriceLabel: \"1,000\"", screen);
            Assert.Equal(1, (GameManager.Instance.dummy.player.Current.Upgrades["armor"] as GradualUpgrade).UpgradeLevel);

            // The test goes back to the choice scene and re-enters the hub to check two things:
            // the welcome prize is not given again, and the spent coins persist.
            TestGame.Run("click GarageBackBtn", "click MainMenuBackBtn", "wait 1", "click MultipplayerButton", "wait 1");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            screen = TestGame.Run("show");
            Assert.DoesNotContain("Welcome!", screen);
            Assert.Contains("CashAmmountLabel: \"4,500\"", screen);
        }

        [Fact]
        public void DailyPrizeWhenTheLastVisitWasOnAnotherDay()
        {
            BootIntoHub(() =>
            {
                PlayerPrefs.SetInt("FIRST_TIME_IN_MULTI_MENU", 1);
                // Yesterday's date gives the daily prize rather than the welcome one, because the
                // first-visit flag is already set.
                PlayerPrefs.SetString("LAST_PLAYED_MULTIPLAYER_DATE", DateTime.Today.AddDays(-1).ToShortDateString());
            });
            Assert.Contains("Text: \"Congratulations! You have been rewarded 500 (s).\"", TestGame.Run("show"));
            TestGame.Run("click MultiplayerMainMenu/InfoWindow/OkButton");
            Assert.Equal(500, GameManager.Instance.dummy.player.SmallPoints);
            // Accepting the prize stamps today's date, which blocks a second daily prize on the
            // same day.
            Assert.Equal(Today, PlayerPrefs.GetString("LAST_PLAYED_MULTIPLAYER_DATE"));
        }

        /// <summary>The popup waits for its OK while the hub's check keeps finding the connection
        /// lost; one OK goes back once.</summary>
        [Fact]
        public void LostConnectionShowsThePopupAndItsOkGoesBackToTheChoiceScene()
        {
            // Zero coins and today's date keep any prize popup from covering the disconnect popup.
            BootIntoHub(Returning(0));
            GameManager.Instance.server.Disconnect();
            // The 3.5-second wait gives the hub's periodic check time to notice the lost
            // connection.
            TestGame.Run("wait 3.5");
            Assert.Contains("Text: \"Disconnected from the server.\"", TestGame.Run("show"));
            int loads = 0;
            // The handler is added only after the popup shows, so the count covers just the load
            // that the OK triggers.
            GameManager.Instance.LevelLoadingEvent += (s, e) => loads++;
            TestGame.Run("click MultiplayerMainMenu/InfoWindow/OkButton", "wait 1");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            Assert.Equal(1, loads);
            Assert.False(GameManager.Instance.server.IsConnected);
        }

        /// <summary>A ship is bought only when the coins cover it, and then it can be selected for
        /// the races; one that is too dear goes to the store, which answers unpaid.</summary>
        [Fact]
        public void GarageBuysAShipOnlyWithEnoughCoinsAndSelectsIt()
        {
            // After the purchase, 7,000 − 1,000 left = 6,000, so the test pins the ship's price at
            // 6,000 coins.
            BootIntoHub(Returning(7000));
            TestGame.Run("click GarageBtn", "wait 0.2", "click NextShipBtn", "click BuyBtn", "click MultiplayerGarageMenu/PopupWindow/YesButton", "wait 0.2");
            Assert.Equal(1000, GameManager.Instance.dummy.player.SmallPoints);
            Assert.True(GameManager.Instance.dummy.player.Selected.IsUnlocked);
            Assert.Equal(1, PlayerPrefs.GetInt("ViperIsMultiplayerUnlocked"));

            TestGame.Run("click SelectedBtn");
            // Selecting the bought ship makes index 1, named Viper, the current ship.
            Assert.Equal(1, GameManager.Instance.dummy.player.CurrentIndex);
            Assert.Contains("ShipNameLabel: \"Viper\"", TestGame.Run("show"));

            // With 1,000 coins the next ship is too dear, so the buy goes to the store. The store
            // does not pay, so the ship stays locked and both balances stay unchanged.
            TestGame.Run("click NextShipBtn", "click BuyBtn", "click MultiplayerGarageMenu/PopupWindow/YesButton", "wait 0.5");
            Assert.False(GameManager.Instance.dummy.player.Selected.IsUnlocked);
            Assert.Equal(1000, GameManager.Instance.dummy.player.SmallPoints);
            Assert.Equal(0, GameManager.Instance.dummy.player.BigPoints);
        }
    }
}
