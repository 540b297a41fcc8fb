using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules that races rest on (issue 5): laps and places, damage and shields, and the
    /// finish of each race type, in races started from the hub.</summary>
    public class RaceRuleTests
    {
        private static ARace Race { get { return GameManager.Instance.CurrentModel.RaceRules; } }

        private static string[] Ring(string ship)
        {
            return new[] { "trigger " + ship + " Checkpoint1", "trigger " + ship + " Checkpoint2", "trigger " + ship + " Checkpoint3", "trigger " + ship + " Checkpoint0" };
        }

        [Fact]
        public void ALapCountsOnceTheWholeRingIsDrivenAndPlacesFollowTheWayMade()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu();
            var player = Race.Player;
            var rival = Race.Ships.First(s => !s.isPlayer);

            TestGame.Run("trigger Player Checkpoint0");
            Assert.Equal(1, player.Stats.Lap);
            // Over the line again, and back over it from the first checkpoint: no lap.
            TestGame.Run("trigger Player Checkpoint0", "trigger Player Checkpoint1", "trigger Player Checkpoint0");
            Assert.Equal(1, player.Stats.Lap);
            TestGame.Run(Ring("Player"));
            Assert.Equal(2, player.Stats.Lap);
            TestGame.Run("wait 0.5");
            Assert.Equal(1, player.Stats.Place);
            Assert.Contains("LapLabel: \"2\"", TestGame.Run("show"));

            // A rival a lap and a checkpoint further on leads; the player passes it again.
            TestGame.Run("trigger " + rival.name + " Checkpoint0");
            TestGame.Run(Ring(rival.name));
            TestGame.Run("trigger " + rival.name + " Checkpoint1", "wait 0.5");
            Assert.Equal(1, rival.Stats.Place);
            Assert.Equal(2, player.Stats.Place);
            Assert.Contains("PlaceLabel: \"2\"", TestGame.Run("show"));
            TestGame.Run("trigger Player Checkpoint1", "trigger Player Checkpoint2", "wait 0.5");
            Assert.Equal(1, player.Stats.Place);
        }

        [Fact]
        public void DamageIsDividedByArmorAShieldStopsItAndADestroyedShipComesBackWhole()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu();
            var energy = Race.Player.ShipEnergy;

            // The easy level doubles the player's armor: a mine of 100 takes half the health.
            TestGame.Run("collide Player TrackMine1");
            Assert.Equal(50, energy.HP);

            // A shield picked up and raised: the next mine does nothing, and the shield runs out.
            TestGame.Run("trigger Player ShieldBonus", "key Q");
            Assert.Equal(1, energy.Shields);
            TestGame.Run("collide Player TrackMine2");
            Assert.Equal(50, energy.HP);

            // Its own rocket does not hurt the ship that fired it.
            TestGame.Run("trigger Player RocketsBonus", "wait 5", "key LeftAlt", "wait 0.1", "collide RaceRocket(Clone) Player");
            Assert.Equal(50, energy.HP);

            // A rival destroyed by four rockets of 30: the kill is the player's, and after its
            // respawn time the rival is back whole.
            var rival = Race.Ships.First(s => !s.isPlayer);
            KillWithRockets(rival, 3);
            Assert.Equal(10, rival.ShipEnergy.HP);
            KillWithRockets(rival, 1);
            Assert.True(rival.ShipEnergy.respawns.IsDestroyed);
            Assert.Equal(1, Race.Player.Stats.Frag);
            TestGame.Run("wait 3.5");
            Assert.False(rival.ShipEnergy.respawns.IsDestroyed);
            Assert.Equal(rival.ShipEnergy.maxHealth, rival.ShipEnergy.HP);
        }

        [Fact]
        public void ARivalFarBehindThePlayerGetsItsSpeedBonusOnceAndRivalsBumpingLeaveThePlayersCameraAlone()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu();
            var rivals = Race.Ships.Where(s => !s.isPlayer).ToList();
            var mode = rivals[0].ShipMovement.mode;
            float close = mode.CurrentMaxSpeed;
            TestGame.Run("trigger " + rivals[0].name + " Checkpoint0", "trigger Player Checkpoint0", "trigger Player Checkpoint1", "wait 1.5");
            Assert.Equal(close + GameManager.Instance.CurrentModel.GetAiSpeedModifier().AiDistanceSpeedModifier, mode.CurrentMaxSpeed);

            // The hit effect of the player's camera (its Inspector values set here) follows the
            // player's own hits only.
            var cam = Race.Player.Cam;
            cam.vignettingTime = cam.vignettingMaxVal = 1f;
            TestGame.Run("collide " + rivals[1].name + " " + rivals[2].name, "wait 0.1");
            Assert.Equal(cam.vignettingDeffVal, cam.vignetting.chromaticAberration);
            TestGame.Run("collide Player " + rivals[1].name, "wait 0.1");
            Assert.True(cam.vignetting.chromaticAberration > 0.5f);
        }

        /// <summary>The player aims at the rival and fires rockets that hit it.</summary>
        private static void KillWithRockets(Ship rival, int rockets)
        {
            TestGame.Run("trigger Player/aiming " + rival.name);
            for (int i = 0; i < rockets; i++) TestGame.Run("key LeftAlt", "wait 0.1");
            for (int i = 0; i < rockets; i++) TestGame.Run("collide RaceRocket(Clone) " + rival.name);
        }

        [Fact]
        public void ARivalFinishingFirstPutsThePlayerSecondWithTwoStarsAndTheLostText()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu();
            var rival = Race.Ships.First(s => !s.isPlayer).name;
            RaceTests.DriveRace(rival, 3);
            Assert.True(Race.Ships.First(s => s.name == rival).Stats.IsRaceCompleted);
            Assert.Equal("Track1", Application.loadedLevelName);
            RaceTests.DriveRace("Player", 3);
            var screen = TestGame.Run("show");
            Assert.Equal(2, Race.Player.Stats.Place);
            Assert.Contains("ResultLabel: \"You lost\"", screen);
            Assert.Equal(2, PlayerPrefs.GetInt("Track1SingleRaceModelsingleRaceStars"));
        }

        [Fact]
        public void InADestructionRaceKillsOutrankTheWayMade()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu(types: 1);
            var rivals = Race.Ships.Where(s => !s.isPlayer).ToList();
            // One rival drives a lap on while the player destroys another.
            TestGame.Run("trigger " + rivals[0].name + " Checkpoint0");
            TestGame.Run(Ring(rivals[0].name));
            TestGame.Run("wait 0.5");
            Assert.Equal(1, rivals[0].Stats.Place);
            TestGame.Run("wait 5");
            KillWithRockets(rivals[1], 4);
            TestGame.Run("wait 0.5");
            Assert.Equal(1, Race.Player.Stats.Place);
            Assert.Equal(2, rivals[0].Stats.Place);
            Assert.Contains("PlaceLabel: \"1\"", TestGame.Run("show"));
        }

        [Fact]
        public void ThePlayerDroppingOutOfAnEliminationRaceEndsIt()
        {
            RaceTests.ToHub();
            RaceTests.StartFromSingleRaceMenu(types: 2);
            var rivals = Race.Ships.Where(s => !s.isPlayer).Select(s => s.name).ToList();
            foreach (var name in rivals.Concat(new[] { "Player" }))
                TestGame.Run("trigger " + name + " Checkpoint0");
            foreach (var name in rivals)
                TestGame.Run(Ring(name));
            Assert.True(Race.Player.isStarted);
            TestGame.Run(Ring("Player"));
            Assert.False(Race.Player.isStarted);
            Assert.Equal(5, Race.Player.Stats.Place);
            Assert.Contains("CountingLabel: \"END OF RACE\"", TestGame.Run("show"));
            Assert.Equal(0, PlayerPrefs.GetInt("Track1EliminationRaceModeleliminationRaceStars"));
            TestGame.Run("click VersusRaceSummaryWindow/ContinueBtn", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }
}
