using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 12: the attract mode (DemoMenu, DemoModel) and the benchmark that the graphics
    /// setting's detect choice starts (BenchmarkRaceModel, BenchmarkRace, Benchmark).</summary>
    public class DemoBenchmarkTests
    {
        [Fact]
        public void TheDemoSceneWaitsForInputThenRunsTheDemoRace()
        {
            // A kiosk build starts in the attract mode's scene.
            TestGame.Boot(data: d => d["FirstScene"] = "Demo");
            TestGame.Run("wait 2");
            Assert.Equal("Demo", Application.loadedLevelName);

            TestGame.Run("key Space", "wait 1");

            var demo = GameManager.Instance.singlePlayer.DemoModel;
            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.Same(demo, GameManager.Instance.CurrentModel);
            Assert.Equal(demo.trackComponent.laps, demo.RaceRules.LapPerRace);
            Assert.Same(GameManager.Instance.singlePlayer.diffLevels[demo.DifficultyLevelIndex], demo.RaceRules.DifficultLevel);
            Assert.Contains("allLapsLabel: \"" + demo.trackComponent.laps + "\"", TestGame.Run("show"));

            RaceTests.DriveRace("Player", demo.trackComponent.laps);
            TestGame.Run("click VersusRaceSummaryWindow/ContinueBtn", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
        }

        [Fact]
        public void DetectSettingsRunsTheBenchmarkWhichSavesTheMeasuredLevelAndGoesBack()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 2", "click SettingsBtn", "wait 1");
            Assert.Null(QualityManager.LoadBenchmarkedQuality());
            // The setting cycles from the level in use (High) to Next gen, Default, then Detect settings.
            TestGame.Run("click GraphicsQualityBtn", "click GraphicsQualityBtn", "click GraphicsQualityBtn");
            Assert.Contains("GraphicsQualityLabel: \"Detect settings\"", TestGame.Run("show"));
            TestGame.Run("click SettingsBackBtn", "wait 1", "click InfoOk", "wait 1");
            Assert.Equal("Track1", Application.loadedLevelName);
            Assert.Same(GameManager.Instance.benchmark, GameManager.Instance.CurrentModel);
            Assert.NotNull(Object.FindObjectOfType<Benchmark>());

            TestGame.Run("wait 25");

            // The stand-in runs frames of 1/30 s: just under 30 FPS, below MinimumFpsForHigh.
            Assert.Equal(QualityManager.QualityLevel.Medium, QualityManager.LoadBenchmarkedQuality());
            Assert.Equal(QualityManager.QualityLevel.Medium, GameManager.Instance.settings.QualityManager.CurrentQualityLevel);
            Assert.Equal((int)QualityManager.QualityLevel.Medium, PlayerPrefs.GetInt("QualityLevel"));
            Assert.Equal(GameManager.Instance.SingleplayerMenuSceneName, Application.loadedLevelName);
        }
    }
}
