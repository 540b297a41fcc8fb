/*
 * Tests the online race, destruction and speed-match flows, with a second player on the game
 * server. LobbyRival is a separate Photon client that logs in and sends custom operations. Each Op
 * pumps the peer once, and incoming events accumulate in its Events list. OnlineHub boots the game
 * with the hub's prizes already marked as given, then enters the hub. The tests then alternate
 * between TestGame commands, which advance the game, and rival operations, and they assert on
 * scene names, the current model and screen dumps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Another player on the game server: a plain Photon peer with its own listener,
    /// logged in through the fast log-in of its device.</summary>
    internal sealed class LobbyRival : IPhotonPeerListener
    {
        public readonly PhotonPeer Peer;
        /// <summary>
        /// This list fills only while Service runs inside Op, so events that arrive later appear
        /// after the next Op.
        /// </summary>
        public readonly List<EventData> Events = new List<EventData>();

        public LobbyRival(string name)
        {
            Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            // The rival connects to the same local server address and application name the game
            // uses, and then logs in at once. The name and the device name become parameters 0 and
            // 1 of operation 239.
            Peer.Connect("localhost:5055", "Game");
            Op(239, name, name + "-device");
        }

        public void Op(byte code, params object[] values)
        {
            var parameters = new Dictionary<byte, object>();
            // Each value is keyed by its position. For example, Op(200, d, 0, 0) sends parameters
            // 0→d, 1→0 and 2→0.
            for (int i = 0; i < values.Length; i++) parameters[(byte)i] = values[i];
            Peer.OpCustom(code, parameters, true);
            // Service sends the queued operation and dispatches any received events to OnEvent on
            // this object.
            Peer.Service();
        }

        /// <summary>The names of the last player list the server sent this player.</summary>
        public string[] LastPlayers
        {
            // Last throws if no event with code 200 has arrived yet. The list of names is
            // parameter 0 of that event.
            get { return (string[])Events.Last(e => e.Code == 200)[0]; }
        }

        public void OnOperationResponse(OperationResponse operationResponse) { }
        public void OnStatusChanged(StatusCode statusCode) { }
        public void OnEvent(EventData eventData) { Events.Add(eventData); }
    }

    /// <summary>The way into the online hub shared by the online tests: the language chosen and
    /// the first-visit and daily prizes already given, so that no popup waits.</summary>
    internal static class OnlineHub
    {
        /// <summary>`pad`: with the pad scheme saved, as RaceTests.ToHub.</summary>
        public static void Boot(Action<Newtonsoft.Json.Linq.JObject> data = null, Action beforeHub = null, bool pad = false)
        {
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                // The pad flag is set inside the boot callback, so the saved control scheme is in
                // place before the game reads its prefs.
                if (pad) PlayerPrefs.SetInt("currentControl", 1);
                PlayerPrefs.SetInt("FIRST_TIME_IN_MULTI_MENU", 1);
                // Today's date, together with the first-visit flag, keeps both the welcome popup
                // and the daily popup from appearing.
                PlayerPrefs.SetString("LAST_PLAYED_MULTIPLAYER_DATE", DateTime.Today.ToShortDateString());
            }, data: data);
            TestGame.Run("wait 4");
            // The beforeHub hook runs after the boot has settled but before the hub scene loads,
            // so a test can change game state that the hub will then read.
            if (beforeHub != null) beforeHub();
            TestGame.Run("click MultipplayerButton", "wait 2");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
        }

        /// <summary>The lobby's difficulty: the category of the player's ship.</summary>
        public static int Difficulty
        {
            // The enum category is cast to int, so the rival can send the same value as its first
            // parameter.
            get { return (int)GameManager.Instance.dummy.player.Selected.getShipProfile().multiplayerDiffCategory; }
        }
    }

    /// <summary>Job 22: online race and online destruction from the hub: the lobby fills, the
    /// players get ready and the race starts, or the player leaves; and the ranking tables.</summary>
    public class OnlineRaceTests
    {
        private static string IntoRaceLobby()
        {
            OnlineHub.Boot();
            // The returned screen dump is the lobby as the lone player first sees it.
            return TestGame.Run("click MultiplayerModeBtn", "wait 1", "click StartGameBtn", "wait 1", "show");
        }

        [Fact]
        public void TheLobbyFillsAndTheRaceStartsWhenBothPlayersAreReady()
        {
            var lobby = IntoRaceLobby();
            Assert.Contains("Name: \"PC is waiting\"", lobby);
            Assert.Contains("ConnectedPlayersLabel: \"1/5\"", lobby);
            // No Ready button is shown while the player is alone in the lobby.
            Assert.DoesNotContain("MultiplayerReady", lobby);

            var rival = new LobbyRival("Rival");
            rival.Op(200, OnlineHub.Difficulty, 0, 0);
            lobby = TestGame.Run("wait 1", "show");
            Assert.Contains("Name: \"Rival is waiting\"", lobby);
            Assert.Contains("ConnectedPlayersLabel: \"2/5\"", lobby);

            // Marking ready alone does not start the race; the scene stays the hub until the
            // rival's operation with true arrives.
            Assert.Contains("Name: \"PC is ready\"", TestGame.Run("click MultiplayerReady", "wait 1", "show"));
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            rival.Op(202, true);
            // Two seconds let the race scene load.
            TestGame.Run("wait 2");

            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.IsType<MultiplayerModel>(GameManager.Instance.CurrentModel);
            Assert.Equal(2, GameManager.Instance.server.MultiplayerGame.NumberOfPlayers);
        }

        [Fact]
        public void LeavingTheLobbyTakesThePlayerOutOfTheGameAndBackToTheTracks()
        {
            IntoRaceLobby();
            var shown = TestGame.Run("click RaceLobby/Interceptor", "click RaceLobby/PopupWindow/YesButton", "wait 1", "show");
            Assert.DoesNotContain("RaceLobby", shown);
            Assert.Contains("MultiplayerRaceMenu", shown);

            var rival = new LobbyRival("Rival");
            rival.Op(200, OnlineHub.Difficulty, 0, 0);
            // The rival's player list holds only itself, so the game removed the player from the
            // server-side game when it left.
            Assert.Equal(new[] { "Rival" }, rival.LastPlayers);
        }

        [Fact]
        public void ReadyIsClearedWhenTheOtherPlayerLeavesSoTheGameWaits()
        {
            IntoRaceLobby();
            var rival = new LobbyRival("Rival");
            rival.Op(200, OnlineHub.Difficulty, 0, 0);
            TestGame.Run("wait 1", "click MultiplayerReady", "wait 1");
            rival.Op(203);
            // After the rival's operation 203 the Ready button disappears, since the player is
            // alone again.
            Assert.DoesNotContain("MultiplayerReady", TestGame.Run("wait 1", "show"));

            rival.Op(200, OnlineHub.Difficulty, 0, 0);
            rival.Op(202, true);
            var shown = TestGame.Run("wait 1", "show");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            // The rival has rejoined and sent true, yet the scene stays the hub with the player
            // "waiting". The player's earlier ready was cleared when the rival left.
            Assert.Contains("Name: \"PC is waiting\"", shown);
        }

        [Fact]
        public void AnOnlineDestructionAloneStartsWhenTheLobbyTimesOutWithTheGridFilledByAi()
        {
            OnlineHub.Boot();
            // With the lobby limit cut to three seconds, the five-second wait outlasts it.
            PhotonStandIn.GameServer.At("localhost:5055").LobbySeconds = 3f;
            TestGame.Run("click MultDestructModeBtn", "wait 1", "click StartGameBtn", "wait 5");

            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.IsType<MultiDestructionRaceModel>(GameManager.Instance.CurrentModel);
            // The player plus four AI ships make five, the same size as the "1/5" lobby.
            Assert.Equal(5, UnityEngine.Object.FindObjectsOfType(typeof(MultiplayerShip)).Length);
        }

        [Fact]
        public void ASpeedMatchResultIsSentOnReturnAndTheWeeklyTableReadsItBack()
        {
            MatchTests.Boot("ExpCN");
            Assert.Null(Host.GameStart.Lookup("MultiplayerMainMenu"));
            // The rival posts a result whose third value, 95.5 seconds, is the time the weekly
            // table shows as 01:35:50.
            new LobbyRival("Rival").Op(231, 0, 0, 95.5f, 0);
            PhotonStandIn.GameServer.At("localhost:5055").LobbySeconds = 3f;
            TestGame.Run("click OkButton", "click SpeedMatchModeBtn", "wait 1", "click SpeedMatchMenu/StartGameBtn", "wait 5", "wait 3", "click QuickShop/CloseButton", "wait 5");
            // Crossing Checkpoint0 starts timing, and each of the three loops below drives a full
            // ring: three laps.
            TestGame.Run("trigger PC Checkpoint0");
            for (int lap = 0; lap < 3; lap++)
                TestGame.Run("wait 1", "trigger PC Checkpoint1", "trigger PC Checkpoint2", "trigger PC Checkpoint3", "trigger PC Checkpoint0");
            var shown = TestGame.Run("wait 10", "show");

            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            var time = GameManager.Instance.multiplayer.speedMatch.playerResults.totalTime;
            // The player must beat the rival's 95.5 seconds so that it ranks above it.
            Assert.True(time > 0 && time < 95.5f);
            var span = TimeSpan.FromSeconds(time);
            // A time is formatted as minutes:seconds:hundredths. For example, 95.5 s gives minutes
            // 1, seconds 35 and 500 ms / 10 = 50, so 01:35:50.
            var mine = string.Format("[23DF13]{0:D2}:{1:D2}:{2:D2}[-]", span.Minutes, span.Seconds, span.Milliseconds / 10);
            Assert.Contains("RankingWindow", shown);
            Assert.Contains("value: \"" + mine + "\"", shown);

            shown = TestGame.Run("click SpeedRankingWeeklyBtn", "wait 1", "show");
            // The search is cut to the text from the weekly table onward, so matches in the
            // earlier ranking window are not counted.
            var weekly = shown.Substring(shown.IndexOf("SpeedRankingWeekly\n", StringComparison.Ordinal));
            // The player's faster time must come before the rival's row.
            Assert.True(weekly.IndexOf(mine, StringComparison.Ordinal) < weekly.IndexOf("value: \"01:35:50\"", StringComparison.Ordinal));
            Assert.Contains("name: \"Rival\"", weekly);
        }
    }
}
