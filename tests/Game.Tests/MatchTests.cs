/*
 * Boots a chosen build into the multiplayer hub and drives the speed, kill and Google Play match
 * menus. Where a lobby needs a second player, a LobbyRival plays it through the server. Completing
 * the billing class's pending purchase shows which pack the store was asked for. The speed match's
 * results list is edited in place to feed the ranking table.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 24: speed match and kill match with their rankings in the China build; job 25:
    /// Google Play and Game Center matches, whose sign-in services answer not signed in.</summary>
    public class MatchTests
    {
        /// <summary>Another build (its deploy type in data/) from the start into the multiplayer hub,
        /// the welcome prize's popup left open (no coins yet).</summary>
        internal static void Boot(string build)
        {
            // The welcome prize popup is left open: tests click OkButton to take the coins, or
            // leave it open to stay at 0.
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1), data: d => d["GameManager"]["GameManager"]["GameDeployType"] = build);
            TestGame.Run("wait 4", "click MultipplayerButton", "wait 2");
        }

        [Fact]
        public void ASpeedMatchTakesItsEntryCostWhenTheGameStarts()
        {
            Boot("China");
            // OkButton takes the welcome prize (5,000 coins) before the speed match menu opens.
            var shown = TestGame.Run("click OkButton", "click SpeedMatchModeBtn", "wait 1", "click SpeedMatchMenu/StartGameBtn", "wait 1", "show");
            Assert.Contains("Name: \"PC is waiting\"", shown);

            var rival = new LobbyRival("Rival");
            // The rival sends op 200 with the speed match's difficulty, then the player is marked
            // ready.
            rival.Op(200, GameManager.Instance.multiplayer.speedMatch.DifficultLevel, 0, 0);
            TestGame.Run("wait 1", "click MultiplayerReady", "wait 1");
            // Being ready costs nothing yet; the balance is still 5,000.
            Assert.Equal(5000, GameManager.Instance.dummy.player.SmallPoints);
            // After the rival sends op 202 the race starts on Track1 and the entry cost of 100 is
            // taken: 5,000 - 100 = 4,900.
            rival.Op(202, true);
            TestGame.Run("wait 2");

            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.IsType<ChinaSpeedMatchModel>(GameManager.Instance.CurrentModel);
            Assert.Equal(4900, GameManager.Instance.dummy.player.SmallPoints);
        }

        [Fact]
        public void AKillMatchThatThePlayerCannotPayForOpensNoLobbyAndAsksTheStoreForAChinaPack()
        {
            Boot("China");
            // OkButton is not clicked, so the balance stays 0.
            var shown = TestGame.Run("click KillMatchModeBtn", "wait 1", "click KillMatchMenu/StartGameBtn", "wait 1", "show");

            Assert.DoesNotContain("KillMatchLobby", shown);
            Assert.Contains("KillMatchMenu", shown);
            Assert.Equal(0, GameManager.Instance.dummy.player.SmallPoints);
            var rival = new LobbyRival("Rival");
            rival.Op(200, GameManager.Instance.multiplayer.killMatch.DifficultLevel, 0, 1);
            // The rival is alone in the lobby's player list, because the player never joined.
            Assert.Equal(new[] { "Rival" }, rival.LastPlayers);
            // The store answered unpaid; paid, the cheapest China pack brings its diamonds.
            GooglePlayBilling.CompletePendingPurchase();
            Assert.Equal(10, GameManager.Instance.dummy.player.BigPoints);
        }

        [Fact]
        public void TheLastSpeedMatchTableShowsOnlyTheLastRacesRows()
        {
            Boot("ExpCN");
            var results = GameManager.Instance.multiplayer.speedMatch.results;
            results.Add(new ChinaSpeedMatchModel.RaceResults("Ann", 80f, 1, false));
            results.Add(new ChinaSpeedMatchModel.RaceResults("Bob", 90f, 2, true));
            results.Add(new ChinaSpeedMatchModel.RaceResults("Cid", 95f, 3, false));
            // Three rows for the last race, with Cid as the third.
            Assert.Contains("name: \"Cid\"", TestGame.Run("click OkButton", "click RankingBtn", "click SpeedRankingLastBtn", "show"));

            // A later race that ended with two ships.
            results.RemoveAt(2);
            // The table is rebuilt from the list on each click, so the removed row is gone.
            var shown = TestGame.Run("click SpeedRankingLastBtn", "show");
            Assert.Contains("name: \"Ann\"", shown);
            Assert.DoesNotContain("Cid", shown);
        }

        [Fact]
        public void AGooglePlayMatchWithNoSignedInPlayerCannotStartAndCanBeTriedAgain()
        {
            OnlineHub.Boot();
            var shown = TestGame.Run("click GooglePlayMatchModeBtn", "wait 1", "show");
            // The Google Play menu opens on its track, Canyon, even though no one is signed in.
            Assert.Contains("TrackNameLabel: \"Canyon\"", shown);
            Assert.False(GameManager.Instance.multiplayer.GooglePlayModel.IsPlayerAuthenticated);

            int errors = UnityEngine.Debug.ErrorCount;
            // Two tries show that the failure window can be closed and raised again, and that
            // neither try logs an error.
            for (int attempt = 0; attempt < 2; attempt++)
            {
                TestGame.Run("click GooglePlayMatchMenu/StartGameBtn", "wait 0.1");
                Assert.NotNull(GameStart.Lookup("GooglePlayMatchMenu/InfoWindow/Root"));
                Assert.Contains("Text: \"Could not start the Google Play match.\"", TestGame.Run("show"));
                TestGame.Run("click GooglePlayMatchMenu/InfoWindow/OkButton");
                Assert.Null(GameStart.Lookup("GooglePlayMatchMenu/InfoWindow/Root"));
            }
            Assert.Equal(errors, UnityEngine.Debug.ErrorCount);
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
        }
    }
}
