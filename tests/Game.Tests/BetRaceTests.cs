/*
 * Reaches the bet menu from the online hub with one lobby rival and a set number of coins. Each
 * test clicks a stake slot, and some also confirm a start or press pad keys. The tests then check
 * the loaded level, the current model, the stored stake index, the coins, the rival names in the
 * "show" dump, and the prize for each place.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 23: the bet race from the hub: a stake, rivals named after other players of
    /// the server, and the prizes of the places.</summary>
    public class BetRaceTests
    {
        /// <summary>
        /// The coins are set in the beforeHub callback, before the hub comes up. "wait 1" gives the
        /// menu time to open.
        /// </summary>
        private static void IntoBetMenu(int coins)
        {
            OnlineHub.Boot(beforeHub: () =>
            {
                // "Rival" is the name the first test later expects on its own line among the
                // racers.
                new LobbyRival("Rival");
                GameManager.Instance.dummy.player.SmallPoints = coins;
            });
            TestGame.Run("click BetModeBtn", "wait 1");
        }

        [Fact]
        public void TheStakeIsTakenAndTheRivalsCarryTheNamesOfOtherPlayers()
        {
            IntoBetMenu(5000);
            // High slot, then start, then confirm Yes, then wait for Track1. The stored index
            // becomes 2 and the coins go from 5000 to 4000, so the stake taken is 1000.
            TestGame.Run("click BetSlotHigh", "click BetRaceMenu/StartGameBtn", "click BetRaceMenu/PopupWindow/YesButton", "wait 3");

            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.IsType<BetRaceModel>(GameManager.Instance.CurrentModel);
            Assert.Equal(2, PlayerPrefs.GetInt("BetRaceDiffIndex"));
            Assert.Equal(4000, GameManager.Instance.dummy.player.SmallPoints);
            Assert.Contains("\n    Rival\n", TestGame.Run("show"));
        }

        [Fact]
        public void AStakeAboveTheCoinsStartsNoRaceAndTheUnpaidTopUpCreditsNothing()
        {
            IntoBetMenu(300);
            // With 300 coins and the Medium slot, no confirm popup text appears, the level stays
            // on MultiplayerMainMenu and the coins are unchanged.
            var shown = TestGame.Run("click BetSlotMedium", "click BetRaceMenu/StartGameBtn", "wait 1", "show");

            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.DoesNotContain("Text: \"Bet on yourself and win.\"", shown);
            Assert.Equal(300, GameManager.Instance.dummy.player.SmallPoints);
        }

        [Fact]
        public void ThePrizesFollowThePlaceAndTheChosenStake()
        {
            // Zero coins are enough here because only the prize table is read. Medium gives 1500,
            // 750, 250 and 0 for places 1 to 4, and Low gives 300 for first place.
            IntoBetMenu(0);
            TestGame.Run("click BetSlotMedium");
            var bet = GameManager.Instance.multiplayer.betMode;
            Assert.Equal(new[] { 1500, 750, 250, 0 }, new[] { bet.getRaceSoftPrize(1), bet.getRaceSoftPrize(2), bet.getRaceSoftPrize(3), bet.getRaceSoftPrize(4) });
            TestGame.Run("click BetSlotLow");
            Assert.Equal(300, bet.getRaceSoftPrize(1));
        }

        [Fact]
        public void ThePadsShoulderKeysMoveTheStake()
        {
            OnlineHub.Boot(pad: true);
            // One press of JoystickButton5 reads index 2 (the High slot in the first test). Two
            // presses of JoystickButton4 then bring it down to 0.
            TestGame.Run("click BetModeBtn", "wait 1", "key JoystickButton5", "wait 0.1");
            var bet = GameManager.Instance.multiplayer.betMode;
            Assert.Equal(2, bet.CurrentDiffIndex);
            TestGame.Run("key JoystickButton4", "wait 0.1", "key JoystickButton4", "wait 0.1");
            Assert.Equal(0, bet.CurrentDiffIndex);
        }
    }
}
