using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 19: log in, register, fast log-in and log out, from the choice scene.</summary>
    public class LoginTests
    {
        private static void BootAtChoiceScene(System.Action prefs = null)
        {
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                if (prefs != null) prefs();
            });
            TestGame.Run("wait 4");
        }

        private static void Register(string name, string password)
        {
            TestGame.Run("click CreateAccountButton", "type NewLogin " + name, "type NewPassword " + password, "click CreateBtn", "wait 1");
        }

        [Fact]
        public void FastLogInThenBackToTheLogInSceneRegisterAndLogOut()
        {
            BootAtChoiceScene();
            TestGame.Run("click MultipplayerButton", "wait 1");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.Contains("UsernameLabel: \"PC\"", TestGame.Run("show"));

            TestGame.Run("click BackToChoiceBtn", "wait 1");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
            Assert.False(GameManager.Instance.server.User.IsLoggedIn);

            Register("bob", "secret");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.Contains("UsernameLabel: \"bob\"", TestGame.Run("show"));
            Assert.Equal("bob", PlayerPrefs.GetString("savedLogin"));
            Assert.Equal("secret", PlayerPrefs.GetString("savedPassword"));

            TestGame.Run("click MainMenuBackBtn", "wait 1");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            Assert.False(GameManager.Instance.server.User.IsLoggedIn);
            Assert.False(GameManager.Instance.server.IsConnected);
        }

        /// <summary>With no server at the address, the attempt fails, the choice scene says so, and
        /// the next attempt is a new one that fails the same way.</summary>
        [Fact]
        public void WithNoServerAtTheAddressEachAttemptEndsInTheNoConnectionPopup()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1), data: d => d["GameManager"]["PhotonServer"]["ServerAdress"] = "localhost:5056");
            TestGame.Run("wait 4");
            for (int attempt = 0; attempt < 2; attempt++)
            {
                Assert.Contains("InfoText: \"UNABLE TO CONNECT TO SERVER\"", TestGame.Run("click MultipplayerButton", "wait 1", "show"));
                TestGame.Run("click InfoOk");
            }
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            Assert.False(((PhotonServer)GameManager.Instance.server).IsConnecting);
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheRegisteredOneAccepted()
        {
            BootAtChoiceScene();
            TestGame.Run("click MultipplayerButton", "wait 1", "click BackToChoiceBtn", "wait 1");
            Register("ann", "right");
            TestGame.Run("click BackToChoiceBtn", "wait 1");

            TestGame.Run("type LoginMenu/LoginInput ann", "type LoginMenu/PasswordInput wrong", "click LoginButton", "wait 1");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
            Assert.Contains("Text: \"Wrong login or password.\"", TestGame.Run("show"));
            Assert.False(GameManager.Instance.server.User.IsLoggedIn);

            TestGame.Run("click LoginMenu/Info/OkButton", "type LoginMenu/PasswordInput right", "click LoginButton", "wait 1");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.True(GameManager.Instance.server.User.IsLoggedIn);
        }

        [Fact]
        public void RegisteringATakenNameIsRefused()
        {
            BootAtChoiceScene();
            TestGame.Run("click MultipplayerButton", "wait 1", "click BackToChoiceBtn", "wait 1");
            Register("PC", "x");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
            Assert.Contains("Could not create the account", TestGame.Run("show"));
        }

        /// <summary>A fast log-in fails where the device's name is another account's; the log-in
        /// scene then logs in by itself with the saved name, and the hub loads once.</summary>
        [Fact]
        public void AFailedFastLogInLeavesTheLogInToTheLogInScene()
        {
            BootAtChoiceScene(() => PlayerPrefs.SetInt("FastLoginAsDefault", 0));
            TestGame.Run("click MultipplayerButton", "wait 1");
            Register("PC", "pw");
            TestGame.Run("quit");
            PlayerPrefs.SetInt("FastLoginAsDefault", 1);
            TestGame.Restart();
            TestGame.Run("wait 4");
            int loads = 0;
            GameManager.Instance.LevelLoadingEvent += (s, e) => loads++;

            TestGame.Run("click MultipplayerButton", "wait 2");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.Equal(2, loads);
        }

        /// <summary>Where fast log-in is not the default, the log-in scene logs in by itself with the
        /// saved name and password while auto log-in is on, after a restart too (the server keeps the
        /// account); coming back from the hub blocks that once, and the remembered password is filled
        /// in all the same.</summary>
        [Fact]
        public void AfterARestartAutoLogInWithTheSavedPasswordUnlessComingBackFromTheHub()
        {
            BootAtChoiceScene(() => PlayerPrefs.SetInt("FastLoginAsDefault", 0));
            TestGame.Run("click MultipplayerButton", "wait 1");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
            Register("cid", "pw");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);

            TestGame.Run("quit");
            TestGame.Restart();
            TestGame.Run("wait 4", "click MultipplayerButton", "wait 2");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.Contains("UsernameLabel: \"cid\"", TestGame.Run("show"));

            TestGame.Run("click BackToChoiceBtn", "wait 2");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
            Assert.Equal("pw", GameStartLookup("LoginMenu/PasswordInput").GetComponent<UIInput>().text);
        }

        /// <summary>The checkboxes show the settings inverted: a click on the checked-off "remember
        /// password" turns remembering off, so the next log-in saves the name but not the password.</summary>
        [Fact]
        public void PasswordIsNotSavedWhenRememberingIsTurnedOff()
        {
            BootAtChoiceScene(() => PlayerPrefs.SetInt("FastLoginAsDefault", 0));
            TestGame.Run("click MultipplayerButton", "wait 1");
            Assert.False(GameStartLookup("LoginMenu/RememberPasswordCheckbox").GetComponent<UICheckbox>().isChecked);

            TestGame.Run("click LoginMenu/RememberPasswordCheckbox", "click LoginMenu/LoginAutoCheckbox");
            Assert.False(GameManager.Instance.settings.RememberPassword);
            Assert.False(GameManager.Instance.settings.AutoLogin);
            Register("dan", "pw");

            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.Equal("dan", PlayerPrefs.GetString("savedLogin"));
            Assert.Equal("", PlayerPrefs.GetString("savedPassword"));
            Assert.Equal(0, PlayerPrefs.GetInt("rememerPassword"));
        }

        private static GameObject GameStartLookup(string path)
        {
            return Host.GameStart.Lookup(path);
        }
    }
}
