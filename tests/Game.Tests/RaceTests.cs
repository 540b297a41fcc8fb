/*
 * Tests that drive the race jobs through the text commands of TestGame.Run, such as "click",
 * "wait", "trigger", "collide", "key" and "show". They then check the loaded scene, the text dump
 * that "show" returns, PlayerPrefs and the live GameManager state. ToHub and
 * StartFromSingleRaceMenu are shared setup that ShipControlTests also uses, and they must be
 * called in that order, because the single race menu is only reachable from the hub. Laps and
 * DriveRace build the checkpoint trigger sequences, where Checkpoint0 is the line that starts and
 * ends every lap. Each test boots afresh, so coins and stars start from what ToHub writes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race jobs from the start: the hub's race menus, a race driven through its
    /// checkpoints with `trigger`, the finish, the summary, the prizes and the way back.</summary>
    public class RaceTests
    {
        /// <summary>The hub, reached from the start as the player does; `pad`: with the pad scheme saved
        /// (the settings offer it only while a pad is connected).</summary>
        internal static void ToHub(int coins = 0, bool pad = false)
        {
            // Boot runs this lambda after it has made the new preferences folder and before
            // GameStart.Boot, so the keys written here are what the game reads when it starts.
            TestGame.Boot(() =>
            {
                // With the language already marked as chosen, the boot skips the language scene
                // and goes to the choice menu, as StartTests checks.
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                if (pad) PlayerPrefs.SetInt("currentControl", 1);
                // With 0 coins the key stays unset, and a fresh boot then gives the player 0
                // coins, as ShopTests shows.
                if (coins > 0) PlayerPrefs.SetInt("smallPoints", coins);
            });
            // "wait 4" lets the three-second splash pass before the single player button loads the
            // hub.
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 3");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        /// <summary>The single race menu's start, with the race type button pressed `types` times
        /// (single, destruction, elimination), then the cutscene and the countdown.</summary>
        internal static void StartFromSingleRaceMenu(int types = 0)
        {
            TestGame.Run("click SingleRaceBtn", "wait 1");
            // Each click moves the race type one step, so 1 gives DestructionRace and 2 gives
            // EliminationRace, as the tests below assert.
            for (int i = 0; i < types; i++) TestGame.Run("click SingleRaceMenu/RaceTypeBtn");
            TestGame.Run("click SingleRaceMenu/StartGameBtn", "wait 5");
        }

        /// <summary>The ship's commands for whole rounds of the track's checkpoints.</summary>
        internal static string[] Laps(string ship, int rounds)
        {
            var commands = new List<string>();
            // One round is Checkpoint0 to Checkpoint3 in order; for example, Laps("Player", 2)
            // gives eight triggers, Checkpoint0 to Checkpoint3 twice.
            for (int i = 0; i < rounds; i++)
                for (int c = 0; c < 4; c++) commands.Add("trigger " + ship + " Checkpoint" + c);
            return commands.ToArray();
        }

        /// <summary>Crosses the line to start lap 1 and drives `laps` laps: the finish of a race of
        /// that many laps.</summary>
        internal static void DriveRace(string ship, int laps)
        {
            TestGame.Run(Laps(ship, laps));
            // The rounds begin with Checkpoint0, which starts lap 1, so this last crossing is what
            // closes the final lap. For 3 laps this makes 13 triggers, with Checkpoint0 crossed
            // four times: once at the start and at the end of each lap.
            TestGame.Run("trigger " + ship + " Checkpoint0");
        }

        [Fact]
        public void SingleRaceIsDrivenToItsSummaryPaysItsPrizeOnceAndGoesBackToTheHub()
        {
            ToHub();
            // The coins are read after boot as a baseline, so the prize checks below are relative
            // to it.
            int coins = GameManager.Instance.dummy.player.SmallPoints;
            StartFromSingleRaceMenu();
            Assert.Equal("Track1", Application.loadedLevelName);
            var screen = TestGame.Run("show");
            // The race holds five ships and three laps, which matches the DriveRace("Player", 3)
            // call below.
            Assert.Contains("shipsAmountLabel: \"5\"", screen);
            Assert.Contains("allLapsLabel: \"3\"", screen);

            // A coin pickup is taken during the race, yet the checks below still expect the total
            // to rise by exactly 100.
            TestGame.Run("trigger Player Coins1");
            DriveRace("Player", 3);
            // One more full lap is driven after the finish; the coins must still be up by only
            // 100, so crossing the line again does not pay the prize a second time.
            TestGame.Run("trigger Player Checkpoint1", "trigger Player Checkpoint2", "trigger Player Checkpoint3", "trigger Player Checkpoint0");
            screen = TestGame.Run("show");
            Assert.Contains("CountingLabel: \"END OF RACE\"", screen);
            Assert.Contains("ResultLabel: \"You won!\"", screen);
            Assert.Contains("AddedSoft: \"+ 100\"", screen);
            // "N0" writes the total with group separators and no decimals, for example 1100 as
            // "1,100" under an English culture.
            Assert.Contains("TotalSoft: \"" + (coins + 100).ToString("N0") + "\"", screen);
            Assert.Equal(coins + 100, GameManager.Instance.dummy.player.SmallPoints);
            // The won race saves 3 stars for this track and race type, and the player's best rank
            // becomes 1.
            Assert.Equal(3, PlayerPrefs.GetInt("Track1SingleRaceModelsingleRaceStars"));
            Assert.Equal(1, GameManager.Instance.dummy.player.BestRank);

            TestGame.Run("click VersusRaceSummaryWindow/ContinueBtn", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // Leaving through the summary does not change the coins again.
            Assert.Equal(coins + 100, GameManager.Instance.dummy.player.SmallPoints);
        }

        [Fact]
        public void DestructionRaceCountsTheKillsAndRanksByThem()
        {
            ToHub();
            StartFromSingleRaceMenu(types: 1);
            Assert.IsType<DestructionRace>(GameManager.Instance.CurrentModel.RaceRules);
            // The target is the first computer ship in the race's list.
            var target = GameManager.Instance.CurrentModel.RaceRules.Ships.First(s => !s.isPlayer).name;

            // "wait 5" lets the race get going before the aiming trigger locks the player onto the
            // target.
            TestGame.Run("wait 5", "trigger Player/aiming " + target);
            // The gaps of 0.2 s between the key presses let each shot fire on its own.
            for (int i = 0; i < 4; i++) TestGame.Run("key LeftAlt", "wait 0.2");
            // Four rocket hits on the target are counted below as one kill, and that kill alone
            // ranks the player first before any lap is driven.
            for (int i = 0; i < 4; i++) TestGame.Run("collide RaceRocket(Clone) " + target);
            var screen = TestGame.Run("show");
            Assert.Contains("FragsLabel: \"[23DF13]1[-]\"", screen);
            Assert.Contains("PlaceLabel: \"1\"", screen);

            DriveRace("Player", 3);
            Assert.Contains("CountingLabel: \"END OF RACE\"", TestGame.Run("show"));
            Assert.Equal(3, PlayerPrefs.GetInt("Track1DestructionRaceModeldestructionRaceStars"));
            // Unlike the single race, this finish returns to the hub after "wait 4" without
            // pressing Continue.
            TestGame.Run("wait 4");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void OutsideThePaidBuildAPickedTrackIsTheTrackOfEachRaceType()
        {
            GarageTests.BootToHub(0, 0, "WorldFree");
            // One click sets the destruction type, then the second tile of the tracks grid is
            // picked; the race still loads Track2 with DestructionRace rules.
            TestGame.Run("click SingleRaceBtn", "wait 1", "click SingleRaceMenu/RaceTypeBtn", "click SingleRaceMenu/TracksGrid/01");
            TestGame.Run("click SingleRaceMenu/StartGameBtn", "wait 5");
            Assert.IsType<DestructionRace>(GameManager.Instance.CurrentModel.RaceRules);
            Assert.Equal("Track2", Application.loadedLevelName);
        }

        [Fact]
        public void EliminationRaceDropsTheLastShipOfEachLap()
        {
            ToHub();
            StartFromSingleRaceMenu(types: 2);
            var race = GameManager.Instance.CurrentModel.RaceRules;
            Assert.IsType<EliminationRace>(race);
            var enemies = race.Ships.Where(s => !s.isPlayer).Select(s => s.name).ToList();

            // Everybody crosses the line; all but one come round again, and the last to end lap 1
            // drops out while the others race on.
            foreach (var name in enemies.Concat(new[] { "Player" }))
                TestGame.Run("trigger " + name + " Checkpoint0");
            // Every ship except the last enemy finishes lap 1 and crosses the line again.
            foreach (var name in enemies.Take(enemies.Count - 1).Concat(new[] { "Player" }))
                TestGame.Run(Laps(name, 1).Concat(new[] { "trigger " + name + " Checkpoint0" }).ToArray());
            // No ship has dropped yet, because the last ship has not finished lap 1.
            Assert.All(race.Ships, s => Assert.True(s.isStarted));
            var last = enemies[enemies.Count - 1];
            // The last enemy now finishes lap 1 behind all the others, so it is the one that
            // drops.
            TestGame.Run(Laps(last, 1).Concat(new[] { "trigger " + last + " Checkpoint0" }).ToArray());
            Assert.False(race.Ships.Single(s => s.name == last).isStarted);
            // Five ships less the one that dropped leaves four racing, and the player is still
            // among them.
            Assert.Equal(4, race.Ships.Count(s => s.isStarted));
            Assert.True(race.Player.isStarted);
        }

        [Fact]
        public void TimeTrialOpensOnceTheGameIsBoughtAndSavesTheBestTimes()
        {
            ToHub();
            // While the game is locked, the time trial button offers the purchase; "PopupYes"
            // starts it, but the lock holds until the purchase completes.
            TestGame.Run("click TimeTrialBtn", "wait 1", "click PopupYes", "wait 1");
            Assert.True(GameManager.Instance.DemoLockManager.IsGameLocked);
            // Completing the pending purchase lifts the lock and shows the unlock message.
            GooglePlayBilling.CompletePendingPurchase();
            TestGame.Run("wait 1");
            Assert.False(GameManager.Instance.DemoLockManager.IsGameLocked);
            Assert.Contains("InfoText: \"Congratulations! The full game is unlocked.\"", TestGame.Run("show"));
            TestGame.Run("click InfoOk", "wait 3");

            TestGame.Run("click TimeTrialBtn", "wait 1", "click TimeTrialMenu/StartGameBtn", "wait 5");
            Assert.IsType<TimeRace>(GameManager.Instance.CurrentModel.RaceRules);
            // A time trial races the player's ship alone.
            Assert.Equal(1, GameManager.Instance.CurrentModel.RaceRules.getShipCount());
            // Crossing the line starts lap 1; then each lap waits 2 s before its checkpoints, so
            // every lap takes about 2 s.
            TestGame.Run("trigger Player Checkpoint0");
            for (int lap = 0; lap < 3; lap++)
                TestGame.Run("wait 2", "trigger Player Checkpoint1", "trigger Player Checkpoint2", "trigger Player Checkpoint3", "trigger Player Checkpoint0");
            var screen = TestGame.Run("show");
            Assert.Contains("TimeTrialRaceSummaryWindow", screen);
            var best = PlayerPrefs.GetFloat("Track1TimeTrialModelbestLapTime");
            // The upper bound of 2.3 leaves room for frame time added to the 2 s wait.
            Assert.InRange(best, 2f, 2.3f);
            // The total covers three laps, so it is at least three times the best lap; 0.01 allows
            // for float rounding. For example, with a best lap of 2.1 the total must exceed 6.29.
            Assert.True(PlayerPrefs.GetFloat("Track1TimeTrialModelbestTotalTime") > 3 * best - 0.01f);
            Assert.Equal(3, PlayerPrefs.GetInt("Track1TimeTrialModeltimeRaceStars"));
            TestGame.Run("click TimeTrialRaceSummaryWindow/ContinueBtn", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void InRacePickupsShopPauseAndTheUnpaidQuickRespawn()
        {
            // 500 coins are enough for the 200-coin ammo buy below.
            ToHub(coins: 500);
            StartFromSingleRaceMenu();
            var player = GameManager.Instance.CurrentModel.RaceRules.Player;

            TestGame.Run("trigger Player GunBonus", "trigger Player ShieldBonus", "trigger Player GunBonus");
            var screen = TestGame.Run("show");
            Assert.Contains("GunLabel: \"50\"", screen);
            Assert.Contains("ShieldsLabel: \"2\"", screen);
            // The leading newline matches only an object line named GunBonus in the dump, so this
            // checks that the taken pickup no longer shows as an object.
            Assert.DoesNotContain("\nGunBonus", screen);

            // The quick shop: a hundred rounds for 200 of the player's coins.
            int coins = GameManager.Instance.dummy.player.SmallPoints;
            TestGame.Run("click HUD/QuickShopButton", "click QuickShop/QuickShopAmmo", "click QuickShop/BuyButton");
            Assert.Equal(coins - 200, GameManager.Instance.dummy.player.SmallPoints);
            // 150 is the 50 rounds from the pickups plus the 100 rounds bought.
            Assert.Equal(150, player.ShipFight.gun.Ammo);
            Assert.Contains("GunAmmountLabel: \"(150)/300\"", TestGame.Run("show"));

            // Pause: the pause menu shows and time stops, the same button resumes.
            TestGame.Run("click HUD/PauseButton");
            // Pausing sets the time scale to 0, and the second press sets it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("QuickMenu", TestGame.Run("show"));
            TestGame.Run("click HUD/PauseButton");
            Assert.Equal(1f, Time.timeScale);

            // Destroyed: the respawn panel offers a quick respawn for a diamond the player lacks; the
            // store answers unpaid, nothing is credited, and the ship comes back after its time.
            TestGame.Run("collide Player TrackMine1", "collide Player TrackMine2");
            Assert.Contains("QuickRespawnPanel", TestGame.Run("show"));
            int diamonds = GameManager.Instance.dummy.player.BigPoints;
            TestGame.Run("click QuickRespawnPanel/BuyButton", "wait 0.5");
            Assert.Equal(diamonds, GameManager.Instance.dummy.player.BigPoints);
            Assert.True(player.ShipEnergy.respawns.IsDestroyed);
            // After the respawn time the ship is back with full HP, and the panel is gone.
            TestGame.Run("wait 4");
            Assert.False(player.ShipEnergy.respawns.IsDestroyed);
            Assert.Equal(player.ShipEnergy.maxHealth, player.ShipEnergy.HP);
            Assert.DoesNotContain("QuickRespawnPanel", TestGame.Run("show"));

            // Out of the race from the pause menu: the hub runs in normal time again.
            TestGame.Run("click HUD/PauseButton", "click QuickMenu/ExitToMenu");
            Assert.Contains("Text: \"Are you sure?\"", TestGame.Run("show"));
            TestGame.Run("click QuickMenu/Popup/YesButton", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);
            // No handler is left on the control change event once the race is left.
            Assert.Null(GameManager.Instance.settings.OnControlChangeEvent);
        }

        [Fact]
        public void APickupVoiceIsNotCutByTheNextOneWhileCoinSoundsPlay()
        {
            ToHub();
            StartFromSingleRaceMenu();
            // The voices of the pick-ups (Inspector values, set here): four sound slots.
            var names = new[] { "GunBonus", "Coins1", "Coins2", "RocketsBonus", "MinesBonus" };
            foreach (var name in names)
                Host.GameStart.Lookup(name).GetComponent<ABonus>().audioS = new AudioClip { name = name };
            // All five pickups are taken in a single Run, so their sounds overlap. Both the first
            // voice and the last voice must still be playing, which means the coin sounds did not
            // take the gun voice's slot.
            TestGame.Run(names.Select(n => "trigger Player " + n).ToArray());
            var playing = RaceSfxPlayer.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToList();
            Assert.Contains("GunBonus", playing);
            Assert.Contains("MinesBonus", playing);
        }

        [Fact]
        public void ThePadBuysInTheOpenQuickShopWithOneKeyAndClosesItWithAnother()
        {
            ToHub(coins: 500, pad: true);
            StartFromSingleRaceMenu();
            // With the quick shop open and ammo selected, pad button 0 buys it: 500 − 200 = 300
            // coins.
            TestGame.Run("click HUD/QuickShopButton", "click QuickShop/QuickShopAmmo", "key JoystickButton0", "wait 0.1");
            Assert.Equal(300, GameManager.Instance.dummy.player.SmallPoints);
            // Button 1 closes the shop, so the button 0 press after it buys nothing and the coins
            // stay at 300.
            TestGame.Run("key JoystickButton1", "wait 0.1", "key JoystickButton0", "wait 0.1");
            Assert.False(LevelLoader.Instance.QuickShop.Show);
            Assert.Equal(300, GameManager.Instance.dummy.player.SmallPoints);
        }
    }
}
