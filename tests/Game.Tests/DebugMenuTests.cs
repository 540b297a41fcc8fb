/*
 * Starts the game on the TestMenu scene by writing FirstScene into the start data, then presses
 * its IMGUI buttons by their text with "gui" commands. In the show output, bracketed text marks a
 * button. Each test walks one page (singleplayer, multiplayer, career, time, settings, debug) and
 * checks the text shown, the scene that loads, and the state in GameManager.Instance, its server
 * or PlayerPrefs. Some tests edit the start data's JSON to change the server address or the deploy
 * type.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The test menus (job 26): the test scene is the first scene of a developer's build, so
    /// the start is given it as its first scene; its IMGUI buttons are pressed with `gui TEXT`.</summary>
    public class DebugMenuTests
    {
        private static void BootTestScene(Action<JObject> data = null, Action beforeBoot = null)
        {
            TestGame.Boot(beforeBoot, data: d =>
            {
                // FirstScene is set before the caller's edit runs, so a caller's data can still
                // change it.
                d["FirstScene"] = "TestMenu";
                if (data != null) data(d);
            });
        }

        [Fact]
        public void SingleplayerPageSetsUpARaceAndLoadsItWithTheFrameRateAndSpeedShown()
        {
            BootTestScene();
            var screen = TestGame.Run("gui SINGLEPLAYER", "gui SINGLE", "gui +", "gui + 3", "show");
            Assert.Contains("gui DIFFICULT: medium", screen);
            Assert.Contains("gui TRACK: Track2 (STARS: 0)", screen);
            // The frame rate is parsed with the invariant culture, so the decimal point in the
            // text is read the same on any system locale. The comparison is to two decimal places.
            var fps = float.Parse(Regex.Match(screen, @"gui FPS: ([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.Equal(30f, fps, 2);

            screen = TestGame.Run("gui PLAY", "wait 1", "show");
            Assert.Equal("Track2", Application.loadedLevelName);
            Assert.Same(GameManager.Instance.singlePlayer.singleRaceModel, GameManager.Instance.CurrentModel);
            Assert.Equal("medium", GameManager.Instance.CurrentModel.RaceRules.DifficultLevel.name);
            // The race scene's speed indicator follows the player's ship.
            Assert.Contains("gui Player Speed: " + GameManager.Instance.CurrentModel.RaceRules.Player.rigidbody.velocity.magnitude, screen);
        }

        [Fact]
        public void SingleplayerPageLapsButtonSetsTheLapsOfTheRace()
        {
            BootTestScene();
            // After the two "gui + 2" presses the page shows five laps, and the race that loads
            // must use them.
            Assert.Contains("gui LAPS: 5", TestGame.Run("gui SINGLEPLAYER", "gui SINGLE", "gui + 2", "gui + 2", "show"));
            TestGame.Run("gui PLAY", "wait 1");
            Assert.Equal(5, GameManager.Instance.CurrentModel.RaceRules.LapPerRace);
        }

        [Fact]
        public void MultiplayerPageRegistersLogsOutLogsInAgainAndBackDisconnects()
        {
            BootTestScene();
            // Tab moves focus between the IMGUI fields, and the key presses type a name and a
            // password before the second Register submits.
            TestGame.Run("gui MULTIPLAYER", "wait 0.5", "gui Register",
                "key Tab", "key B", "key O", "key B", "key Tab", "key P", "key Alpha1", "gui Register", "wait 0.5");
            Assert.Contains("gui [GHOST RACE]", TestGame.Run("show"));
            Assert.True(GameManager.Instance.multiplayer.IsActive);
            Assert.Contains("gui TRACK: Track1", TestGame.Run("gui GHOST RACE", "show"));

            Assert.Contains("gui [Login]", TestGame.Run("gui Logout", "wait 0.5", "show"));
            Assert.False(GameManager.Instance.multiplayer.IsActive);
            Assert.False(GameManager.Instance.server.User.IsLoggedIn);

            // The log-in handlers that Logout attached again bring the logged-in menu back.
            Assert.Contains("gui [GHOST RACE]", TestGame.Run("gui Login", "wait 0.5", "show"));

            // Back leaves multiplayer mode in its own frame, before the disconnect is reported.
            TestGame.Run("gui BACK");
            // Leaving multiplayer mode is checked straight after BACK, and the disconnect is
            // checked only after the wait.
            Assert.False(GameManager.Instance.multiplayer.IsActive);
            var screen = TestGame.Run("wait 0.5", "show");
            Assert.Contains("gui [SINGLEPLAYER]", screen);
            Assert.False(GameManager.Instance.server.IsConnected);
            Assert.False(GameManager.Instance.multiplayer.IsActive);
        }

        [Fact]
        public void MultiplayerPageRegistersAndLogsInOnceAfterGoingBackToLogin()
        {
            BootTestScene();
            TestGame.Run("gui MULTIPLAYER", "wait 0.5", "gui Register", "gui Back to Login", "gui Register",
                "key Tab", "key B", "key O", "key B", "key Tab", "key P", "gui Register");
            int logins = 0;
            // The counter is subscribed after the submit but before the wait, so the login is
            // expected to finish only during the wait, and only once.
            GameManager.Instance.server.User.LoginSuccessful += (sender, e) => logins++;
            Assert.Contains("gui [GHOST RACE]", TestGame.Run("wait 0.5", "show"));
            Assert.Equal(1, logins);
        }

        [Fact]
        public void MultiplayerPageShowsAWrongPasswordAndATakenName()
        {
            BootTestScene();
            TestGame.Run("gui MULTIPLAYER", "wait 0.5", "gui Register",
                "key Tab", "key B", "key O", "key B", "key Tab", "key P", "gui Register", "wait 0.5", "gui Logout", "wait 0.5");

            // Backspace and Q change the last letter of the password, so the login fails.
            Assert.Contains("gui Unable to login. Try again", TestGame.Run("key Backspace", "key Q", "gui Login", "wait 0.5", "show"));
            Assert.False(GameManager.Instance.server.User.IsLoggedIn);

            // Registering again with the same name is refused, and the page stays logged out.
            var screen = TestGame.Run("gui Register", "gui Register", "wait 0.5", "show");
            Assert.Contains("gui Registration Failed! Username is already reserved.", screen);
            Assert.DoesNotContain("gui [GHOST RACE]", screen);
        }

        [Fact]
        public void MultiplayerPageWithoutAServerSaysDisconnectedAndBackLeavesIt()
        {
            // The server address is pointed at port 1 on localhost, so the connection fails and
            // the page reports a disconnect.
            BootTestScene(d => d["GameManager"]["PhotonServer"]["ServerAdress"] = "localhost:1");
            Assert.Contains("gui You have been disconnected from server!", TestGame.Run("gui MULTIPLAYER", "wait 1", "show"));
            Assert.Contains("gui [SINGLEPLAYER]", TestGame.Run("gui BACK", "show"));
            Assert.False(GameManager.Instance.server.IsConnected);
        }

        [Fact]
        public void CareerPageStartsACupWhoseCurrentTrackAloneIsPlayable()
        {
            BootTestScene();
            var screen = TestGame.Run("gui SINGLEPLAYER", "gui CAREER", "show");
            Assert.Contains("gui silverCup is LOCKED To unlock finish previous cup.", screen);

            // Choosing the bronze cup makes it active. Its single race is a button, while its time
            // trial is shown only as text.
            screen = TestGame.Run("gui bronzeCup 0", "show");
            Assert.Contains("gui [ACTIVE bronzeCup 0]", screen);
            Assert.Contains("gui [singleRaceDescription 0]", screen);
            Assert.Contains("gui timeTrialDescription 0", screen);
            Assert.DoesNotContain("gui [timeTrialDescription 0]", screen);

            TestGame.Run("gui singleRaceDescription 0", "wait 0.1");
            Assert.Equal("Track1", Application.loadedLevelName);
        }

        [Fact]
        public void LockedCupIsOfferedForSaleOutsideTheWorldPaidBuild()
        {
            // With the deploy type changed in the start data, the locked silver cup shows a price.
            BootTestScene(d => d["GameManager"]["GameManager"]["GameDeployType"] = "ChinaF2P");
            Assert.Contains("gui [silverCup PRICE: 20 5000]", TestGame.Run("gui SINGLEPLAYER", "gui CAREER", "show"));
        }

        [Fact]
        public void TimePageOffersNoPlayOnALockedTrack()
        {
            BootTestScene();
            // Two presses of "+" reach Track3. It is locked, so no PLAY button is shown.
            var screen = TestGame.Run("gui SINGLEPLAYER", "gui TIME", "gui +", "gui +", "show");
            Assert.Contains("gui TRACK: Track3", screen);
            Assert.Contains("gui LOCKED", screen);
            Assert.DoesNotContain("gui [PLAY]", screen);
        }

        [Fact]
        public void SettingsPageScrollbarSetsTheMusicVolume()
        {
            BootTestScene();
            // The page's scrollbar 2 writes its value to the saved music volume.
            TestGame.Run("gui SINGLEPLAYER", "gui SETTINGS", "scrollbar 2 0.25");
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume"));
        }

        [Fact]
        public void DebugPageResetWipesThePreferences()
        {
            // The key saved before Boot must be gone after RESET.
            BootTestScene(beforeBoot: () => PlayerPrefs.SetInt("WasLanguageSelected", 1));
            TestGame.Run("gui SINGLEPLAYER", "gui DEBUG", "gui RESET");
            Assert.False(PlayerPrefs.HasKey("WasLanguageSelected"));
        }
    }
}
