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
            TestGame.Run("wait 2.5");
            Assert.Equal("Splash", Application.loadedLevelName);
            Assert.StartsWith("scene ChooseLanguage", TestGame.Run("wait 1", "show"));
        }

        [Fact]
        public void ClickOnTheSplashGoesOnAtOnceAndOnlyOnce()
        {
            TestGame.Boot();
            int loads = 0;
            GameManager.Instance.LevelLoadingEvent += (s, e) => loads++;
            TestGame.Run("click PreSplashScreen/CloseButton");
            Assert.Equal("ChooseLanguage", Application.loadedLevelName);
            TestGame.Run("wait 4");
            Assert.Equal(1, loads);
        }

        [Fact]
        public void StartGameGoesToTheChoiceSceneOnceALanguageWasChosen()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            TestGame.Run("wait 4");
            Assert.Equal(GameManager.Instance.MainMenuSceneName, Application.loadedLevelName);
        }
    }
}
