/*
 * Tests of the start sequence: the splash timing, the language choice and its saved keys, and the
 * loading screen of the choice scene. Each test boots with new preferences, so only the keys
 * written in its beforeBoot action exist.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashGoesOnToTheLanguageSceneAfterThreeSeconds()
        {
            TestGame.Boot();
            // At 2.5 s the splash is still showing; one second later the dump, whose first line
            // names the scene, shows the language scene.
            TestGame.Run("wait 2.5");
            Assert.Equal("Splash", Application.loadedLevelName);
            Assert.StartsWith("scene ChooseLanguage", TestGame.Run("wait 1", "show"));
        }

        [Fact]
        public void ClickOnTheSplashGoesOnAtOnceAndOnlyOnce()
        {
            TestGame.Boot();
            int loads = 0;
            // Counting the load events shows that the splash's timer does not load the language
            // scene a second time after the click has already done so.
            GameManager.Instance.LevelLoadingEvent += (s, e) => loads++;
            TestGame.Run("click PreSplashScreen/CloseButton");
            Assert.Equal("ChooseLanguage", Application.loadedLevelName);
            TestGame.Run("wait 4");
            Assert.Equal(1, loads);
        }

        [Fact]
        public void ChosenLanguageIsConfirmedSavedAndShownInTheChoiceScene()
        {
            TestGame.Boot();
            TestGame.Run("wait 4", "click LanguageButton_ch", "click LanguageConfirmedButton");
            Assert.Contains("PopupText: \"Are you sure?\"", TestGame.Run("show"));
            // Refusing the confirmation keeps the player in the language scene and saves nothing.
            TestGame.Run("click PopupNo");
            Assert.Equal("ChooseLanguage", Application.loadedLevelName);
            Assert.False(PlayerPrefs.HasKey("WasLanguageSelected"));

            TestGame.Run("click LanguageConfirmedButton", "click PopupYes", "wait 1");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            // The choice scene's label is shown in the chosen language, and both keys are now
            // saved.
            Assert.Contains("SinglePlayerLabel: \"单人游戏\"", TestGame.Run("show"));
            Assert.Equal(1, PlayerPrefs.GetInt("WasLanguageSelected"));
            Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        }

        [Fact]
        public void ChoiceSceneShowsTheLoadingSplashOnlyAfterTheStart()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            var shown = TestGame.Run("wait 4", "show");
            Assert.StartsWith("scene ChoseMenu", shown);
            // The loading splash shows on the first arrival at the choice scene and is gone after
            // 3 s more.
            Assert.Contains("LoadingScreen(Clone)", shown);
            TestGame.Run("wait 3");
            Assert.DoesNotContain("LoadingScreen(Clone)", TestGame.Run("show"));
            // Going into the single player menu and back to the choice scene does not bring the
            // loading splash back.
            TestGame.Run("click SinglePlayerButton", "wait 1", "click InfoOk", "click PopupNo", "click BackToChoiceBtn", "wait 1");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            Assert.DoesNotContain("LoadingScreen(Clone)", TestGame.Run("show"));
        }
    }
}
