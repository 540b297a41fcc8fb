/*
 * Drives the career and its league through TestGame. Boot starts the game, and Run plays script
 * commands: click, wait in seconds, trigger a collider pair, key, and show, which returns the
 * screen's labels as text. State is read back from the GameManager.Instance singletons and from
 * PlayerPrefs. Boot has to come first in each test, because every helper reads the singletons it
 * sets up. StartFirstCupRace and DriveLaps put a player into a race of the first cup and carry it
 * to the finish. The tests then check stars, places, league points, prizes and what is saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 8 (career and league) and issue 6's rules: stars and best results of a track
    /// component, a cup's league points and its unlock, a bonus picked up once.</summary>
    public class CareerTests
    {
        /// <summary>
        /// Read anew on each use, so it always reflects whatever GameManager.Instance holds after
        /// the latest Boot.
        /// </summary>
        private static CareerModel Career { get { return GameManager.Instance.singlePlayer.career; } }

        private static int Points(CupModel cup, string name)
        {
            // Single throws unless exactly one scoreboard entry has the name, so a missing or
            // duplicated ship name fails the test here.
            return cup.league.Scoreboard.Single(p => p.getProfileName() == name).LeaguePoints;
        }

        private static string PlayerName { get { return GameManager.Instance.dummy.player.name; } }

        /// <summary>Past the splash, then the cup's current race, as the league menu's start button
        /// loads it.</summary>
        private static CupModel StartFirstCupRace()
        {
            // Closing the splash comes right after Boot, before the career is touched.
            TestGame.Boot();
            TestGame.Run("click PreSplashScreen/CloseButton");
            var cup = Career.Cups[0];
            // startCup comes before loadLevel, so the level that loads is the cup's current track.
            // The five-second wait lets the race scene load before the caller drives the ship.
            Career.startCup(cup);
            Career.loadLevel();
            TestGame.Run("wait 5");
            return cup;
        }

        /// <summary>The player's ship crosses the ring of checkpoints until the race's laps are done.</summary>
        private static void DriveLaps(int laps)
        {
            // The first crossing of Checkpoint0 starts the race. Each lap then crosses 1, 2 and 3,
            // waits a second and closes on Checkpoint0. With laps = 2 that makes 1 + 2 × 4 = 9
            // triggers.
            TestGame.Run("trigger Player Checkpoint0");
            for (int lap = 0; lap < laps; lap++)
                TestGame.Run("trigger Player Checkpoint1", "trigger Player Checkpoint2", "trigger Player Checkpoint3", "wait 1", "trigger Player Checkpoint0");
        }

        [Fact]
        public void CareerFromTheHubOnceBoughtPlaysTheIntroThenALeagueRaceAndComesBackToTheLeague()
        {
            // The language flag is saved before Boot so the main menu opens without the language
            // choice.
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 2", "click CareerBtn", "wait 1");
            // The demo lock holds: the career button offers the unlock, the store answers unpaid.
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The first click on the career button leaves the main menu in place and opens no
            // career menu.
            Assert.Null(Host.GameStart.Lookup("CareerMenu"));
            // PopupYes accepts the unlock offer. The store purchase is then completed by hand, and
            // InfoOk closes the confirmation.
            TestGame.Run("click PopupYes", "wait 1");
            GooglePlayBilling.CompletePendingPurchase();
            TestGame.Run("wait 1", "click InfoOk", "wait 3");

            TestGame.Run("click CareerBtn", "wait 1");
            // With the game bought, the same button now leads to the intro comic. After eight
            // seconds the comic has ended and saved IntroPlayed.
            Assert.Equal("IntroComic", Application.loadedLevelName);
            TestGame.Run("wait 8");
            Assert.Equal(1, PlayerPrefs.GetInt("IntroPlayed"));
            var screen = TestGame.Run("show");
            Assert.Contains("00: \"Bronze cup\"", screen);
            Assert.Contains("SoftMoneyCostLabel: \"5,000\"", screen);

            // Opens the first cup's league menu, where the player's row is labelled as the player.
            TestGame.Run("click CareerLeaguesGrid/00", "wait 1");
            screen = TestGame.Run("show");
            Assert.Contains("LeagueNameLabel: \"Bronze cup\"", screen);
            Assert.Contains("Description: \"Finish first against the computer.\"", screen);
            Assert.Contains("CupName1: \"[23DF13]You[-]\"", screen);

            // The first race has the cup's comic first, which a key skips frame by frame.
            TestGame.Run("click LeagueStartBtn", "wait 1");
            Assert.Equal("CupComic", Application.loadedLevelName);
            TestGame.Run("key Space", "wait 0.5", "key Space", "wait 1", "wait 5");
            Assert.Equal("Track1", Application.loadedLevelName);
            // The lap count of 2 is written out here, whereas the other tests read it from the
            // track component.
            DriveLaps(2);
            TestGame.Run("wait 1", "click ContinueBtn", "wait 2");

            screen = TestGame.Run("show");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.NotNull(Host.GameStart.Lookup("LeagueMenu"));
            // Back in the league menu, the player has 10 points and the next track's description
            // is shown. The cup is saved under its name in PlayerPrefs.
            Assert.Contains("CupPoints1: \"[23DF13]10[-]\"", screen);
            Assert.Contains("Description: \"Beat the gold time.\"", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("bronzeCup"));
        }

        [Fact]
        public void ALeagueRaceGivesStarsBestPlaceAndLeaguePointsByTheRacePlaces()
        {
            var cup = StartFirstCupRace();
            var track = (SingleRaceTrackComponent)cup.league.CurrentTrackComponent;
            // A track has no stars until it is raced.
            Assert.Equal(0, track.RaceStars);

            DriveLaps(track.laps);

            // Driving alone past every checkpoint puts the player first, and the test expects
            // first place to give 3 stars. Those stars are saved under the track's AdditionalName
            // key.
            Assert.Equal(1, track.RaceRules.Player.Stats.Place);
            Assert.Equal(3, track.RaceStars);
            Assert.Equal(1, track.BestPlace);
            Assert.Equal(3, PlayerPrefs.GetInt(track.AdditionalName));
            Assert.Equal(ATrackComponent.SCORES[0], Points(cup, PlayerName));
            // Each rival gets the points of its own place in the race.
            foreach (var ship in track.RaceRules.Ships.Where(s => !(s is PlayerShip)))
                Assert.Equal(ATrackComponent.SCORES[ship.Stats.Place - 1], Points(cup, ship.name));

            TestGame.Run("wait 1", "click ContinueBtn", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // Continuing after the race moves the league to its second track.
            Assert.Equal(1, cup.league.CurrentTrackIndex);
        }

        [Fact]
        public void ATimeTrialSlowerThanBronzeAfterAStarredOneGetsTheLowLeaguePoints()
        {
            TestGame.Boot();
            TestGame.Run("click PreSplashScreen/CloseButton");
            var cup = Career.Cups[0];
            // The league's second track is a time trial. The loop below plays it twice: first at
            // once, then after waiting the full bronze time.
            var track = (TimeTrialTrackComponent)cup.league.TrackComponents[1];
            foreach (float wait in new[] { 0f, track.bronzeTime })
            {
                // startCup puts the league back on its first track, and continueCup moves it to
                // the time trial before the level loads.
                Career.startCup(cup);
                cup.continueCup();
                Career.loadLevel();
                // The wait after the start crossing adds the loop's delay to the lap time. With
                // bronzeTime as the delay, the second run's total time must be slower than bronze.
                TestGame.Run("wait 5", "trigger Player Checkpoint0", "wait " + wait);
                DriveLaps(track.laps);
                TestGame.Run("wait 1", "click TimeTrialRaceSummaryWindow/ContinueBtn", "wait 1");
            }

            Assert.True(track.RaceRules.Player.Stats.TotalTime > track.bronzeTime);
            // The player's points must equal SCORES[3] or SCORES[4].
            Assert.Contains(Points(cup, PlayerName), ATrackComponent.SCORES.Skip(3).Take(2));
        }

        [Fact]
        public void QuittingARaceIsAWalkoverThatPutsThePlayerLastAndMovesTheLeagueOn()
        {
            var cup = StartFirstCupRace();
            // Quitting through the current model, not the menu, ends the race at once.
            GameManager.Instance.CurrentModel.quit();
            TestGame.Run("wait 1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The player gets the score of the last place; with four entries that is SCORES[3].
            Assert.Equal(ATrackComponent.SCORES[cup.league.Scoreboard.Count - 1], Points(cup, PlayerName));
            // The points handed out add up to one score for each place, so quitting gives out the
            // same total as a finished race.
            Assert.Equal(ATrackComponent.SCORES.Take(cup.league.Scoreboard.Count).Sum(), cup.league.Scoreboard.Sum(p => p.LeaguePoints));
            Assert.Equal(1, cup.league.CurrentTrackIndex);
            // The quit race earns no stars.
            Assert.Equal(0, cup.league.TrackComponents[0].RaceStars);
        }

        [Fact]
        public void WinningTheVersusFinishesTheCupOnceWithItsStarsPrizeAndTheNextCupUnlocked()
        {
            TestGame.Boot();
            var bronze = Career.Cups[0];
            var silver = Career.Cups[1];
            var player = GameManager.Instance.dummy.player;
            Assert.False(silver.IsUnlocked);
            Career.startCup(bronze);
            // The stars are set by track key, which this array assumes runs 0 to 3. Each
            // continueCup then moves past the track just scored.
            var stars = new[] { 3, 3, 2, 0 };
            foreach (var track in bronze.league.TrackComponents.OrderBy(t => t.Key))
            {
                track.Value.RaceStars = stars[track.Key];
                bronze.continueCup();
            }
            Assert.True(bronze.league.isLeagueEnded());
            Assert.Same(bronze.versus, bronze.CurrentTrackComponent);
            // The coins are recorded before the versus, so that the prizes can be checked as
            // differences.
            int soft = player.SmallPoints, hard = player.BigPoints;

            bronze.versus.IsPlayerWinner = true;
            bronze.continueCup();

            Assert.True(bronze.WasFinished);
            // Two of the tracks have 3 stars and the cup gets 2, as
            // TheLeagueStarsCountTheRacesBelowThreeStars expects for this pattern. The won versus
            // itself has 3 stars.
            Assert.Equal(2, bronze.CupStars);
            Assert.Equal(3, bronze.versus.RaceStars);
            Assert.True(silver.IsUnlocked);
            Assert.Equal(soft + bronze.softPrize, player.SmallPoints);
            Assert.Equal(hard + bronze.hardPrize, player.BigPoints);

            // A later, worse run keeps the best stars; the unlock and the results are saved.
            Career.startCup(bronze);
            // Restarting clears the versus result and sets the league back to its first track. The
            // saved cup stars and the silver unlock stay as they were.
            Assert.False(bronze.versus.IsPlayerWinner);
            Assert.Equal(0, bronze.league.CurrentTrackIndex);
            Assert.Equal(2, PlayerPrefs.GetInt(bronze.cupName + "cupStars"));
            Assert.Equal(1, PlayerPrefs.GetInt(silver.cupName + "isUnlocked"));
        }

        [Fact]
        public void AfterTheLeagueTheVersusAgainstTheChampionWinsTheCupAndOffersTheNextOne()
        {
            // With the intro marked as played, the career button goes straight to the career menu
            // once the game is bought.
            TestGame.Boot(() => { PlayerPrefs.SetInt("WasLanguageSelected", 1); PlayerPrefs.SetInt("IntroPlayed", 1); });
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 2", "click CareerBtn", "wait 1", "click PopupYes", "wait 1");
            GooglePlayBilling.CompletePendingPurchase();
            TestGame.Run("wait 1", "click InfoOk", "wait 3");
            // The bronze league is played out, the player first on points.
            var bronze = Career.Cups[0];
            Career.startCup(bronze);
            foreach (var track in bronze.league.TrackComponents.OrderBy(t => t.Key))
            {
                track.Value.RaceStars = 3;
                bronze.continueCup();
            }
            // Forty points are written directly so that the player leads the scoreboard, and the
            // league is then ready for the versus.
            bronze.league.Scoreboard.Single(p => p.getProfileName() == PlayerName).LeaguePoints = 40;
            Assert.True(bronze.league.isPlayerReadyForVersus());

            // League start now loads the versus track instead of a league track.
            TestGame.Run("click CareerBtn", "wait 1", "click CareerLeaguesGrid/00", "wait 1", "click LeagueStartBtn", "wait 6");
            Assert.Equal(GameManager.Instance.tracks[bronze.versus.trackIndex].name, Application.loadedLevelName);
            var race = GameManager.Instance.CurrentModel.RaceRules;
            // OrderBy puts "Player" first, because false sorts before true. The race must then
            // hold exactly the player and the versus enemy.
            Assert.Equal(new[] { "Player", bronze.versus.Enemy.name }, race.Ships.Select(s => s.name).OrderBy(n => n != "Player").ToArray());
            DriveLaps(bronze.versus.laps);
            Assert.Contains("ResultLabel: \"You won!\"", TestGame.Run("wait 1", "show"));
            // The coins are read after the race but before Continue, so the prize is measured from
            // this point.
            int coins = GameManager.Instance.dummy.player.SmallPoints;

            TestGame.Run("click ContinueBtn", "wait 2");
            Assert.True(bronze.WasFinished);
            Assert.True(Career.Cups[1].IsUnlocked);
            Assert.Equal(coins + bronze.softPrize, GameManager.Instance.dummy.player.SmallPoints);
            Assert.Contains("PopupText: \"You have finished the world league!\"", TestGame.Run("show"));

            // Accepting the popup makes the silver cup current and opens its league. The coins
            // stay the same, so the bronze prize was paid only once.
            TestGame.Run("click PopupYes", "wait 1");
            Assert.Same(Career.Cups[1], Career.CurrentCup);
            Assert.Contains("LeagueNameLabel: \"Silver cup\"", TestGame.Run("show"));
            Assert.Equal(coins + bronze.softPrize, GameManager.Instance.dummy.player.SmallPoints);
        }

        /// <summary>The league's back button closes the league after its button's delay (0.1 s),
        /// not at once.</summary>
        [Fact]
        public void TheLeaguesBackButtonClosesTheLeagueAfterItsDelay()
        {
            TestGame.Boot(() => { PlayerPrefs.SetInt("WasLanguageSelected", 1); PlayerPrefs.SetInt("IntroPlayed", 1); });
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 2", "click CareerBtn", "wait 1", "click PopupYes", "wait 1");
            GooglePlayBilling.CompletePendingPurchase();
            TestGame.Run("wait 1", "click InfoOk", "wait 3", "click CareerBtn", "wait 1", "click CareerLeaguesGrid/00", "wait 1");

            TestGame.Run("click LeagueBackBtn");
            // Right after the click the league menu is still there. After 0.2 s, which is past the
            // 0.1 s delay, it has given way to the career menu.
            Assert.NotNull(Host.GameStart.Lookup("LeagueMenu"));
            TestGame.Run("wait 0.2");
            Assert.Null(Host.GameStart.Lookup("LeagueMenu"));
            Assert.NotNull(Host.GameStart.Lookup("CareerMenu"));
        }

        [Fact]
        public void TheLeagueStarsCountTheRacesBelowThreeStars()
        {
            TestGame.Boot();
            var league = Career.Cups[0].league;
            var races = league.TrackComponents.OrderBy(t => t.Key).Select(t => t.Value).ToArray();
            // Sets the stars in the order of the track keys and then reads calculateStars. The
            // four cases fit the number of three-star races, with four such races capped at 3: for
            // example, {3,3,2,1} has two and gives 2.
            System.Func<int[], int> starsOf = s =>
            {
                for (int i = 0; i < races.Length; i++) races[i].RaceStars = s[i];
                return league.calculateStars();
            };
            Assert.Equal(3, starsOf(new[] { 3, 3, 3, 3 }));
            Assert.Equal(2, starsOf(new[] { 3, 3, 2, 1 }));
            Assert.Equal(1, starsOf(new[] { 3, 2, 1, 1 }));
            Assert.Equal(0, starsOf(new[] { 0, 0, 1, 1 }));
        }

        [Fact]
        public void ABonusIsTakenOnceAndOnlyByAShip()
        {
            StartFirstCupRace();
            var gun = GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun;
            // The counter is subscribed before any trigger, so every pickup is counted.
            var bonus = Object.FindObjectOfType<GunBonus>();
            int taken = 0;
            bonus.BonusTakenEvent += (s, e) => taken++;
            int ammo = gun.Ammo;

            // A checkpoint touching the bonus takes nothing.
            TestGame.Run("trigger GunBonus Checkpoint1");
            Assert.Equal(0, taken);
            // The player touches the bonus twice. The count stays at 1, the ammo rises by
            // ammoToAdd only once, and the bonus object is switched off.
            TestGame.Run("trigger Player GunBonus");
            TestGame.Run("trigger Player GunBonus");

            Assert.Equal(1, taken);
            Assert.Equal(ammo + bonus.ammoToAdd, gun.Ammo);
            Assert.False(bonus.gameObject.activeSelf);
        }
    }
}
