/*
 * Checks the quality level's clamped steps and how they are saved, language switching and its
 * fallbacks, and Player's SetLabel.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The core rules the menus rest on: the quality range, a language change reaching a
    /// label; and the TextMesh label Player.</summary>
    public class CoreTests
    {
        [Fact]
        public void QualityStepsStopAtTheEndsOfTheRangeAndAreSaved()
        {
            // Saving Low before Boot makes the manager start at the bottom of the range.
            TestGame.Boot(() => PlayerPrefs.SetInt("QualityLevel", (int)QualityManager.QualityLevel.Low));
            var quality = GameManager.Instance.settings.QualityManager;
            Assert.Equal(QualityManager.QualityLevel.Low, quality.CurrentQualityLevel);
            int changes = 0;
            quality.QualityLevelChanged += (s, e) => changes++;
            // Decreasing at Low stays at Low. An increase goes to Medium and is saved under
            // QualityLevel.
            quality.DecreaseQuality();
            Assert.Equal(QualityManager.QualityLevel.Low, quality.CurrentQualityLevel);
            quality.IncreaseQuality();
            Assert.Equal(QualityManager.QualityLevel.Medium, quality.CurrentQualityLevel);
            Assert.Equal((int)QualityManager.QualityLevel.Medium, PlayerPrefs.GetInt("QualityLevel"));

            quality.CurrentQualityLevel = QualityManager.QualityLevel.VeryHigh;
            quality.IncreaseQuality();
            Assert.Equal(QualityManager.QualityLevel.VeryHigh, quality.CurrentQualityLevel);
            quality.DecreaseQuality();
            Assert.Equal(QualityManager.QualityLevel.High, quality.CurrentQualityLevel);
            // Over four step calls and one direct set, the test expects exactly three
            // QualityLevelChanged events.
            Assert.Equal(3, changes);
        }

        [Fact]
        public void ALanguageChangeInTheSettingsReachesTheLabels()
        {
            // These preferences are saved before Boot, so that the main menu can be reached by the
            // clicks below.
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                PlayerPrefs.SetInt("OneTimeBonusGiven", 1);
                PlayerPrefs.SetString("LAST_PLAYED_SINGLEPLAYER_DATE", DateTime.Today.ToShortDateString());
            });
            TestGame.Run("wait 4", "click SinglePlayerButton", "wait 1");
            Assert.Contains("SingleRaceLabel: \"Single race\"", TestGame.Run("show"));
            // The language button reloads MainMenu. After that the labels show the new language,
            // and Language is saved as 1.
            TestGame.Run("click SettingsBtn", "wait 0.2", "click ChangeLanguageButton_ch", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            var screen = TestGame.Run("show");
            Assert.Contains("SingleRaceLabel: \"单场比赛\"", screen);
            Assert.Contains("BackToChoiceLabel: \"返回\"", screen);
            Assert.Equal(1, PlayerPrefs.GetInt("Language"));
            // A text that the language lacks is read from English; a key that no language has shows as it is.
            Assert.Equal("Unlock the full game?", LanguageManager.Instance.getValue("unlockGame"));
            Assert.Equal("noSuchKey", LanguageManager.Instance.getValue("noSuchKey"));
        }

        [Fact]
        public void PlayerSetLabelSetsItsTextMesh()
        {
            TestGame.Boot();
            var go = new GameObject("Player", typeof(Player), typeof(TextMesh));
            var player = go.GetComponent<Player>();
            // The TextMesh field is set by hand before the message is sent.
            player.textmesh = go.GetComponent<TextMesh>();
            // SendMessage reaches the SetLabel method by name on the object's components.
            go.SendMessage("SetLabel", "Player 2");
            Assert.Equal("Player 2", go.GetComponent<TextMesh>().text);
        }
    }
}
