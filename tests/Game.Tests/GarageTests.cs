/*
 * Drives the garage and the hub's upgrade slots by scripted clicks and checks the results in three
 * places: the text that "show" returns, the booted game's player profile, and the PlayerPrefs keys
 * that purchases write. Each test first fixes coins, diamonds and the build type through BootToHub
 * or its own boot, before the game reads them. Where the store was asked for a pack, the billing
 * class's pending purchase is completed by hand to see what that pack pays.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    public class GarageTests
    {
        /// <summary>The hub after the start, with a language chosen, the welcome and daily prizes
        /// already given and the coins and diamonds given; another build where one is named.</summary>
        internal static void BootToHub(int coins, int diamonds, string build = "WorldPaid")
        {
            // The prefs callback runs before the game starts, so the hub opens with exactly the
            // given balances and no welcome or daily prize; the data callback overrides the deploy
            // type in the game's configuration.
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                PlayerPrefs.SetInt("OneTimeBonusGiven", 1);
                // Today's date in short form, the form MenuTests sees the game write back, so this
                // boot counts as a day already played.
                PlayerPrefs.SetString("LAST_PLAYED_SINGLEPLAYER_DATE", DateTime.Today.ToShortDateString());
                PlayerPrefs.SetInt("smallPoints", coins);
                PlayerPrefs.SetInt("bigPoints", diamonds);
            }, d => d["GameManager"]["GameManager"]["GameDeployType"] = build);
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        /// <summary>
        /// A getter rather than a stored value: each test boots a new game, so the profile must be
        /// read from the current GameManager.Instance every time.
        /// </summary>
        private static PlayerProfile Player { get { return GameManager.Instance.dummy.player; } }

        [Fact]
        public void BrowseBuyUpgradeAndSelectAShipInTheGarage()
        {
            BootToHub(10000, 0);
            // NextShipBtn moves from the first ship, Hornet, to the Viper, whose price is 6,000
            // coins.
            TestGame.Run("click GarageBtn", "click NextShipBtn", "click BuyBtn");
            Assert.Contains("PopupText: \"Buy this ship for 6000 (s)?\"", TestGame.Run("show"));
            // InfoOk closes the purchase notice; the armor slot click then asks to buy level 1,
            // which PopupYes accepts.
            TestGame.Run("click PopupYes", "click InfoOk", "click GarageArmorSlot", "click PopupYes");

            string screen = TestGame.Run("show");
            Assert.Contains("ShipNameLabel: \"Viper\"", screen);
            // 10,000 - 6,000 for the ship - 500 for armor level 1 = 3,500; the label for the next
            // level reads 1,000.
            Assert.Contains("CashAmmountLabel: \"3,500\"", screen);
            Assert.Contains("GarageArmorStar1", screen);
            Assert.Contains("GarageArmorSoftPrice: \"1,000\"", screen);
            Assert.Equal(0.5f, Object.FindObjectOfType<GarageMenu>().EnergySlider.sliderValue, 3);
            Assert.Equal(1, PlayerPrefs.GetInt("ViperIsUnlocked"));
            Assert.Equal(1, PlayerPrefs.GetInt("ViperarmorLEVEL"));
            // currentIndex 1 is the Viper, the ship on view after the purchase.
            Assert.Equal(1, PlayerPrefs.GetInt("currentIndex"));

            // Going back to the Hornet and selecting it writes index 0.
            TestGame.Run("click PrevShipBtn", "click SelectedBtn");
            Assert.Contains("ShipNameLabel: \"Hornet\"", TestGame.Run("show"));
            Assert.Equal(0, PlayerPrefs.GetInt("currentIndex"));
        }

        [Fact]
        public void DraggingTheShipSlightlyBelowLevelKeepsItThere()
        {
            BootToHub(0, 0);
            TestGame.Run("click GarageBtn");
            var rotator = Object.FindObjectOfType<CameraRotator>();
            // The range is set on the rotator the garage scene created, after it opens, so the
            // drags below are limited to -10..30 degrees.
            rotator.VerticalAngleRange = new Vector2(-10f, 30f);
            TestGame.Run("drag CameraRotator 0 3", "drag CameraRotator 0 3", "release CameraRotator");
            // Two drags of 3 tilt the ship 6 degrees below level; Unity reports -6 as 354 in
            // eulerAngles, inside the -10 limit, and the angle still reads 354 after the release.
            Assert.Equal(354f, rotator.TransformToRotate.rotation.eulerAngles.x, 1);
        }

        [Fact]
        public void LevelsAreChargedOneByOneUntilAllAreBoughtAndPointsGoToEveryShip()
        {
            BootToHub(5000, 5);
            TestGame.Run("click GarageBtn");
            // Three armor purchases on the Hornet from 5,000 coins: 500 + 1,000 + 2,000 leaves
            // 1,500.
            for (int i = 0; i < 3; i++) TestGame.Run("click GarageArmorSlot", "click PopupYes");
            // A fourth armor click after the last level; then the points slot spends the diamonds.
            TestGame.Run("click GarageArmorSlot", "click PopupYes", "click GaragePointsSlot", "click PopupYes");

            string screen = TestGame.Run("show");
            // The balance is unchanged by the fourth click, and no armor price label remains once
            // all three levels are owned.
            Assert.Contains("CashAmmountLabel: \"1,500\"", screen);
            Assert.Contains("GarageArmorStar3", screen);
            Assert.DoesNotContain("GarageArmorPrice", screen);
            Assert.Equal(3, PlayerPrefs.GetInt("HornetarmorLEVEL"));
            // All 5 diamonds are gone, and the Viper's and Falcon's points keys read 1 although
            // only the Hornet was on view.
            Assert.Equal(0, Player.BigPoints);
            Assert.Equal(1, PlayerPrefs.GetInt("Viperspoints"));
            Assert.Equal(1, PlayerPrefs.GetInt("Falconspoints"));
        }

        [Fact]
        public void WhatThePlayerCannotAffordStaysUnboughtTheStoreIsAskedForTheFittingPackAndDiamondsPayDiamondPrices()
        {
            BootToHub(4000, 0);
            TestGame.Run("click GarageBtn", "click NextShipBtn", "click GarageArmorSlot");
            // The Viper is not owned, so its armor slot opens no confirmation.
            Assert.DoesNotContain("PopupText", TestGame.Run("show"));

            TestGame.Run("click BuyBtn", "click PopupYes");
            // 4,000 is below the Viper's 6,000, so confirming buys nothing and the coins stay.
            Assert.Equal(0, PlayerPrefs.GetInt("ViperIsUnlocked"));
            Assert.Equal(4000, Player.SmallPoints);

            // The purchase the store was asked for; completing it adds 3,000 coins and 30
            // diamonds.
            GooglePlayBilling.CompletePendingPurchase();
            Assert.Equal(7000, Player.SmallPoints);
            Assert.Equal(30, Player.BigPoints);
            TestGame.Run("click BuyBtn", "click PopupYes");
            Assert.Equal(1, PlayerPrefs.GetInt("ViperIsUnlocked"));
            // 7,000 - 6,000 = 1,000.
            Assert.Equal(1000, Player.SmallPoints);

            // A ship with a diamond price is paid in diamonds only.
            TestGame.Run("click InfoOk", "click NextShipBtn", "click BuyBtn");
            // The third ship, the Falcon, is priced in diamonds, shown with (h).
            Assert.Contains("PopupText: \"Buy this ship for 25 (h)?\"", TestGame.Run("show"));
            TestGame.Run("click PopupYes");
            Assert.Equal(1, PlayerPrefs.GetInt("FalconIsUnlocked"));
            // 30 - 25 = 5 diamonds; the coins are untouched.
            Assert.Equal(5, Player.BigPoints);
            Assert.Equal(1000, Player.SmallPoints);
        }

        [Fact]
        public void TheChinaBuildsHubShowsItsOwnMenuAndAnUpgradeItCannotPayForAsksTheStoreForAChinaPack()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1), data: d => d["GameManager"]["GameManager"]["GameDeployType"] = "China");
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 1");
            // The China build's hub has no MainMenu object, and its garage button is
            // GarageBtnChina.
            Assert.Null(Host.GameStart.Lookup("MainMenu"));
            TestGame.Run("click GarageBtnChina", "click GarageArmorSlot", "click PopupYes");
            // With no coins, the upgrade offers to exchange diamonds for coins.
            Assert.Contains("PopupText: \"Do you want to exchange diamonds for coins?\"", TestGame.Run("show"));

            TestGame.Run("click PopupYes");
            // With no diamonds either, yes starts a store purchase instead; both balances stay 0
            // until it completes.
            Assert.Equal(0, Player.SmallPoints);
            Assert.Equal(0, Player.BigPoints);
            GooglePlayBilling.CompletePendingPurchase();
            // Completing it brings the China pack's 10 diamonds.
            Assert.Equal(10, Player.BigPoints);
        }

        [Fact]
        public void TheChinaBuildsGarageShowsTheNextShipAndBuysAndSelectsIt()
        {
            BootToHub(10000, 0, "China");
            int errors = Debug.ErrorCount;
            TestGame.Run("click GarageBtnChina", "click NextShipBtn", "click BuyBtn", "click PopupYes", "click InfoOk", "click SelectedBtn");
            Assert.Contains("ShipNameLabel: \"Viper\"", TestGame.Run("show"));
            // 10,000 - 6,000 = 4,000.
            Assert.Equal(4000, Player.SmallPoints);
            Assert.Equal(Player.SelectedIndex, Player.CurrentIndex);
            // No error was logged through the whole buy-and-select sequence.
            Assert.Equal(errors, Debug.ErrorCount);
        }
    }
}
