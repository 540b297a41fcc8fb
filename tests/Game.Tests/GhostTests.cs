/*
 * Races ghost races against a local Photon server and checks both directions of the exchange: runs
 * fetched before the race become GhostShip objects at start places, and the player's finished run
 * is uploaded for the next player. OtherPlayer is a second client on its own PhotonPeer that sends
 * custom operations and keeps every event it receives. Its Ghosts method reads the server's list
 * back as XML with the shared serializer. BootIntoGhostMenu and StartAndDriveThreeLaps give each
 * test the same route into the ghost menu and the same checkpoint sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 21: the ghost race from the multiplayer hub: recorded runs of other players come
    /// from the server, the player's own run goes up at the finish.</summary>
    public class GhostTests
    {
        /// <summary>
        /// One serializer for GhostProtocol, used both for the run a test uploads and for parsing
        /// in Ghosts, so both sides use the same XML form.
        /// </summary>
        private static readonly XmlSerializer Xml = new XmlSerializer(typeof(GhostProtocol));

        /// <summary>Another player on the same server, through a plain Photon peer.</summary>
        private sealed class OtherPlayer : IPhotonPeerListener
        {
            public readonly PhotonPeer Peer;
            public readonly List<EventData> Events = new List<EventData>();

            public OtherPlayer(string name)
            {
                // A UDP connection to the local server; the constructor then sends two operations
                // with the name and a fixed password, each flushed at once by Op.
                Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
                Peer.Connect("localhost:5055", "Flashout2Server");
                Op(251, name, "pw");
                Op(255, name, "pw");
            }

            public void Op(byte code, params object[] values)
            {
                var parameters = new Dictionary<byte, object>();
                // Values become parameters keyed by their position: the first under 0, the second
                // under 1, and so on.
                for (int i = 0; i < values.Length; i++) parameters[(byte)i] = values[i];
                // The true argument sends the operation reliably; Service then sends what is
                // queued and dispatches received messages to this listener's callbacks.
                Peer.OpCustom(code, parameters, true);
                Peer.Service();
            }

            public GhostProtocol[] Ghosts(int track, int difficulty)
            {
                // Cleared first, so Single sees only the answer to this request; Single throws
                // when there is no event 220 or more than one.
                Events.Clear();
                Op(221, track, difficulty);
                // Parameter 0 of that event holds one XML string per run.
                var data = (string[])Events.Single(e => e.Code == 220)[0];
                return data.Select(x => (GhostProtocol)Xml.Deserialize(new StringReader(x))).ToArray();
            }

            public void OnOperationResponse(OperationResponse operationResponse) { }
            public void OnStatusChanged(StatusCode statusCode) { }
            public void OnEvent(EventData eventData) { Events.Add(eventData); }
        }

        private static void BootIntoGhostMenu(Action<Newtonsoft.Json.Linq.JObject> data = null)
        {
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                // These prefs mark the multiplayer hub as visited and today as last played, the
                // same way GarageTests prepares the single-player hub.
                PlayerPrefs.SetInt("FIRST_TIME_IN_MULTI_MENU", 1);
                PlayerPrefs.SetString("LAST_PLAYED_MULTIPLAYER_DATE", DateTime.Today.ToShortDateString());
            }, data: data);
            // Choice scene, then the multiplayer hub (logged in as PC), then the ghost race menu.
            TestGame.Run("wait 4", "click MultipplayerButton", "wait 1", "click GhostModeBtn", "wait 0.2");
        }

        private static void StartAndDriveThreeLaps()
        {
            TestGame.Run("click GhostRaceMenu/StartGameBtn", "wait 2");
            Assert.Equal("Track1", Application.loadedLevelName);
            // One Checkpoint0 pass comes before the loop and one ends each lap, which is why the
            // recorded interpolations carry laps 0 to 3.
            TestGame.Run("wait 5", "trigger Player Checkpoint0");
            for (int lap = 0; lap < 3; lap++)
                TestGame.Run("wait 1", "trigger Player Checkpoint1", "wait 1", "trigger Player Checkpoint2",
                    "wait 1", "trigger Player Checkpoint3", "wait 1", "trigger Player Checkpoint0");
        }

        /// <summary>The run goes up at the difficulty it was raced at (the locked game's hardest), so
        /// the next player of the track, Bob, races it as a ghost named PC from its start place, and
        /// PC's next race gets Bob's.</summary>
        [Fact]
        public void GhostRaceAgainstFakeGhostsPaysThePrizeAndTheRunsAreExchanged()
        {
            BootIntoGhostMenu();
            var screen = TestGame.Run("show");
            // The prizes shown in the menu are what the finish pays: 1,200 coins and 4 diamonds,
            // from a balance of 0.
            Assert.Contains("SoftPrize: \"1,200\"", screen);
            Assert.Contains("HardPrize: \"4\"", screen);

            StartAndDriveThreeLaps();
            Assert.Contains("CountingLabel: \"END OF RACE\"", TestGame.Run("show"));
            Assert.Equal(1200, GameManager.Instance.dummy.player.SmallPoints);
            Assert.Equal(4, GameManager.Instance.dummy.player.BigPoints);
            // Three stars for the ghost race on Track1, stored under its prefs key.
            Assert.Equal(3, PlayerPrefs.GetInt("Track1GhostModeghostRaceStars"));

            TestGame.Run("wait 4");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);


            // Registering Bob logs him in in place of PC, so his ghost race gets PC's uploaded
            // run.
            TestGame.Run("click BackToChoiceBtn", "wait 1", "click CreateAccountButton", "type NewLogin Bob",
                "type NewPassword pw", "click CreateBtn", "wait 1", "click GhostModeBtn", "wait 0.2");
            StartAndDriveThreeLaps();
            // PC's run is raced from start place 1, under its player's name.
            var ghost = Host.GameStart.Lookup("ShipStartPosition/StartPosition1/PC").GetComponent<GhostShip>();
            // More than 100 recorded points, spread over laps 0 to 3.
            Assert.True(ghost.interpolations.Length > 100);
            Assert.Equal(new[] { 0, 1, 2, 3 }, ghost.interpolations.Select(i => i.lap).Distinct().OrderBy(l => l));

            // Quick log-in goes back to PC, whose race now includes Bob's run at start place 2.
            TestGame.Run("wait 4", "click BackToChoiceBtn", "wait 1", "click QuickLoginButton", "wait 1",
                "click GhostModeBtn", "wait 0.2", "click GhostRaceMenu/StartGameBtn", "wait 2");
            Assert.NotNull(Host.GameStart.Lookup("ShipStartPosition/StartPosition2/Bob").GetComponent<GhostShip>());
        }

        /// <summary>The locked game races at the hardest category, so a hard run of another player
        /// takes its recorded start place (the fourth) and replays its path; fake ghosts fill the
        /// rest of the grid.</summary>
        [Fact]
        public void AnotherPlayersRunIsRacedAsAGhostFromItsStartPlace()
        {
            BootIntoGhostMenu();
            var other = new OtherPlayer("zed");
            // A run by zed on track 0 from position index 3: 120 points 0.1 s apart, each 10 units
            // further along z, so 12 s and 1,200 units in all.
            var run = new GhostProtocol
            {
                TrackIndex = 0, ShipIndex = 1, PositionIndex = 3, Username = "zed", Time = 12f,
                Interpolations = Enumerable.Range(1, 120).Select(i => new GhostInterpolation
                {
                    timeFromStart = i * 0.1f, point = new Vector3(0, 0, i * 10f), lap = 1, checkpoint = 0
                }).ToArray()
            };
            var xml = new StringWriter();
            Xml.Serialize(xml, run);
            // The op carries the run's track, position, time and XML, with 2 as the difficulty,
            // the same one Ghosts(0, 2) asks for below.
            other.Op(220, 0, 2, 3, 12f, xml.ToString());

            TestGame.Run("click GhostRaceMenu/StartGameBtn", "wait 2");
            Assert.Equal("Track1", Application.loadedLevelName);
            // Position index 3 maps to StartPosition4.
            var zed = Host.GameStart.Lookup("ShipStartPosition/StartPosition4/zed");
            Assert.NotNull(zed);
            Assert.NotNull(zed.GetComponent<GhostShip>());
            // Besides the player and zed's ghost, three other ships fill the grid.
            Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Ship>().Count(s => !(s is GhostShip) && !(s is PlayerShip)));

            TestGame.Run("wait 5");
            // The replay covers 100 units per second of race time, so after the wait zed is past z
            // 100.
            Assert.True(zed.transform.position.z > 100f);
        }

        [Fact]
        public void ARunSlowerThanTheTracksGhostLimitIsNotUploaded()
        {
            // The track's ghost time limit is set to 5 s in the game data, while the driven race
            // takes far longer.
            BootIntoGhostMenu(d => d["GameManager"]["GameManager"]["tracks"][0]["ghostMaximumTime"] = 5f);
            StartAndDriveThreeLaps();
            Assert.Contains("CountingLabel: \"END OF RACE\"", TestGame.Run("show"));
            // A new client asking for track 0 at difficulty 2 gets an empty list, so the run was
            // not uploaded.
            Assert.Empty(new OtherPlayer("zed").Ghosts(0, 2));
        }
    }
}
