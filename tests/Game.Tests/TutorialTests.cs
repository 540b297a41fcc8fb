/*
 * Tests of the tutorial races. Each tutorial shows a description panel per task, stops time while
 * that panel is open and moves to the next task when the task's condition is met; the last task
 * returns to the hub. StartTutorial boots, skips the splash, selects a tutorial by name and loads
 * its race directly, so the tests start at the first task's panel.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 10: the tutorial race runs its tasks (description panel, conditions, actions),
    /// and can be skipped.</summary>
    public class TutorialTests
    {
        /// <summary>Past the splash, then the tutorial's race, as a tutorial button loads it; the
        /// race starts and the first task shows its panel.</summary>
        private static void StartTutorial(string name)
        {
            TestGame.Boot();
            TestGame.Run("click PreSplashScreen/CloseButton");
            // The tutorial must be selected before its model's loadLevel call loads the race.
            GameManager.Instance.SwitchTutorial(name);
            GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
            // "wait 6" covers the race start, after which the first panel is up.
            TestGame.Run("wait 6");
        }

        /// <summary>
        /// Panels are clones under the HUD; the lookup is null once a panel is closed.
        /// </summary>
        private static bool Shown(string panel) { return Host.GameStart.Lookup("HUD/" + panel + "(Clone)") != null; }

        [Fact]
        public void ATutorialButtonOfTheHubStartsThatTutorialsRace()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 2", "click TutorialBtn", "wait 1");
            Assert.NotNull(Host.GameStart.Lookup("TutorialMenu/TutorialWeaponsBtn"));

            TestGame.Run("click TutorialWeaponsBtn", "wait 6");

            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.Equal("tutorialWeapons", GameManager.Instance.TutorialManager.TutorialName);
            Assert.Contains("TutorialPanelGun(Clone): \"Fire your gun at the enemies.\"", TestGame.Run("show"));
        }

        [Fact]
        public void EachTaskShowsItsPanelWhileTheRaceWaitsAndMovesOnWhenItsConditionIsMet()
        {
            StartTutorial("tutorialRacing");
            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.True(Shown("TutorialPanelCheckpoint"));
            // An open panel keeps the time scale at 0 until it is closed.
            Assert.Equal(0f, Time.timeScale);

            TestGame.Run("click TutorialPanelCheckpoint(Clone)/CloseButton", "wait 0.5");
            Assert.False(Shown("TutorialPanelCheckpoint"));
            Assert.Equal(1f, Time.timeScale);
            // Another checkpoint than the task's does not fulfil it.
            TestGame.Run("trigger Player Checkpoint2", "wait 0.5");
            Assert.False(Shown("TutorialPanelBonus"));
            TestGame.Run("trigger Player Checkpoint1", "wait 0.5");
            Assert.True(Shown("TutorialPanelBonus"));

            TestGame.Run("click TutorialPanelBonus(Clone)/CloseButton", "wait 0.5", "trigger Player GunBonus");
            // The bonus task waits its WaitTime (1 s) before it moves on.
            Assert.False(Shown("TutorialPanelLap"));
            TestGame.Run("wait 1.5");
            Assert.True(Shown("TutorialPanelLap"));

            TestGame.Run("click TutorialPanelLap(Clone)/CloseButton", "wait 0.5",
                "trigger Player Checkpoint1", "trigger Player Checkpoint2", "trigger Player Checkpoint3", "wait 1", "trigger Player Checkpoint0", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AStartActionGivesAmmoAndAMineHitRestartsTheTask()
        {
            StartTutorial("tutorialWeapons");
            var gun = GameManager.Instance.CurrentModel.RaceRules.Player.ShipFight.gun;
            // The gun task's start action gives 50 rounds.
            Assert.Equal(50, gun.Ammo);
            TestGame.Run("click TutorialPanelGun(Clone)/CloseButton", "wait 0.5");
            // A shot uses a round: the gun task is done.
            gun.Ammo--;
            TestGame.Run("wait 0.5");
            Assert.True(Shown("TutorialPanelMines"));

            TestGame.Run("click TutorialPanelMines(Clone)/CloseButton", "wait 0.5", "collide Player TrackMine1", "wait 0.5");
            Assert.False(Shown("TutorialPanelMines"));
            // A mine hit fails the mines task and shows a message; pressing OK restarts the task
            // with its panel.
            Assert.Contains("Task failed, try again", TestGame.Run("show"));
            TestGame.Run("click HUD/InfoPopup/OkButton", "wait 0.5");
            Assert.True(Shown("TutorialPanelMines"));
            // The restarted task shows one description panel, not two.
            Assert.Single(Object.FindObjectsOfType<TutorialDescriptionPanel>());

            // Reaching Checkpoint2 completes the mines task, and the tutorial then ends in the
            // hub.
            TestGame.Run("click TutorialPanelMines(Clone)/CloseButton", "wait 0.5", "trigger Player Checkpoint2", "wait 0.5");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void SkippingFromThePanelGoesBackToTheMenuWithTimeRunning()
        {
            StartTutorial("tutorialRacing");
            Assert.Equal(0f, Time.timeScale);

            // Clicking the panel itself rather than its close button skips the tutorial, and the
            // time scale goes back to 1.
            TestGame.Run("click TutorialPanelCheckpoint(Clone)", "wait 1");

            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
