/*
 * Boots the game into the choice scene or the single-player hub and checks the menus by scripted
 * clicks, keys and slides. Results are read from the screen text that "show" returns, from
 * GameStart.Lookup for objects present or absent, and from PlayerPrefs and the live GameManager.
 * BootToHub closes the welcome and tutorial popups when they appear, so later steps start on a
 * bare hub. Logged captures standard error, where opened links are written, for the commands it
 * runs. BackFromTheLeague reloads the hub with its last sub-menu set to the league, which reaches
 * the rating prompt without racing.
 */
using System;
using System.IO;
using Host;
using netDumbster.smtp;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The choice scene, the single-player hub and its frame (labels, sub-menus, popups,
    /// prizes, locks), settings, music, links and the simple (kiosk) build, run from the start.</summary>
    public class MenuTests
    {
        /// <summary>
        /// WasLanguageSelected skips the language choice; the optional prefs and data callbacks are
        /// applied before the game starts, and the 4 s wait reaches the choice scene.
        /// </summary>
        private static void BootToChoice(Action prefs = null, Action<JObject> data = null)
        {
            TestGame.Boot(() =>
            {
                PlayerPrefs.SetInt("WasLanguageSelected", 1);
                if (prefs != null) prefs();
            }, data: data);
            TestGame.Run("wait 4");
        }

        /// <summary>To the hub past its first-visit popups (welcome bonus, tutorial suggestion).</summary>
        private static void BootToHub(Action prefs = null, Action<JObject> data = null)
        {
            BootToChoice(prefs, data);
            TestGame.Run("click SinglePlayerButton", "wait 1");
            // Each popup is closed only if present: with prefs that mark the bonus given, or on a
            // later visit, it does not appear.
            if (GameStart.Lookup("InfoOk") != null) TestGame.Run("click InfoOk");
            if (GameStart.Lookup("PopupNo") != null) TestGame.Run("click PopupNo");
        }

        private static string Logged(params string[] commands)
        {
            var old = Console.Error;
            var log = new StringWriter();
            // Standard error is redirected only while the commands run and is restored in finally,
            // even if a command throws.
            Console.SetError(log);
            try { TestGame.Run(commands); }
            finally { Console.SetError(old); }
            return log.ToString();
        }

        [Fact]
        public void ChoiceSceneAsksBeforeQuittingAndLoadsTheHub()
        {
            BootToChoice();
            TestGame.Run("click QuitBtn");
            // QuitBtn asks first; PopupNo closes the question without quitting.
            Assert.Contains("PopupText: \"Do you want to quit the game?\"", TestGame.Run("show"));
            TestGame.Run("click PopupNo", "click SinglePlayerButton", "wait 1");
            Assert.False(Engine.QuitRequested);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The single-player hub leaves multiplayer inactive.
            Assert.False(GameManager.Instance.multiplayer.IsActive);

            // From the choice scene, PopupYes requests the quit while the scene stays loaded.
            TestGame.Run("click BackToChoiceBtn", "wait 1", "click QuitBtn", "click PopupYes");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void ChoiceSceneConnectsForMultiplayerWithFastLoginOrGoesToTheLoginScene()
        {
            BootToChoice();
            TestGame.Run("click MultipplayerButton");
            // With fast log-in as the default, the click connects and shows the connecting text
            // before the hub loads.
            Assert.Contains("InfoText: \"CONNECTING TO SERVER", TestGame.Run("show"));
            TestGame.Run("wait 2");
            Assert.Equal("MultiplayerMainMenu", Application.loadedLevelName);
            Assert.True(GameManager.Instance.multiplayer.IsActive);

            // A second boot in the same test, with fast log-in off, lands in the log-in scene
            // instead.
            BootToChoice(() => PlayerPrefs.SetInt("FastLoginAsDefault", 0));
            TestGame.Run("click MultipplayerButton", "wait 2");
            Assert.Equal("MultiplayerLogin", Application.loadedLevelName);
        }

        [Fact]
        public void HubGivesTheWelcomeBonusOnceAndShowsTheCoins()
        {
            BootToChoice();
            TestGame.Run("click SinglePlayerButton", "wait 1");
            var screen = TestGame.Run("show");
            Assert.Contains("InfoText: \"Welcome! You have been rewarded 0 (h) and 5,000 (s).\"", screen);
            // The coins label reads 0 while the welcome popup is up; 5,000 appears after both
            // popups close.
            Assert.Contains("CashAmmountLabel: \"0\"", screen);
            TestGame.Run("click InfoOk");
            Assert.Contains("PopupText: \"Do you want to play the tutorial first?\"", TestGame.Run("show"));
            TestGame.Run("click PopupNo");
            Assert.Contains("CashAmmountLabel: \"5,000\"", TestGame.Run("show"));

            TestGame.Run("click BackToChoiceBtn", "wait 1", "click SinglePlayerButton", "wait 1");
            screen = TestGame.Run("show");
            // On the second visit no popup is shown and the balance is unchanged.
            Assert.DoesNotContain("InfoRoot", screen);
            Assert.Contains("CashAmmountLabel: \"5,000\"", screen);
            Assert.Equal(5000, PlayerPrefs.GetInt("smallPoints"));
        }

        [Fact]
        public void HubGivesTheDailyPrizeOnANewDayOnly()
        {
            BootToChoice(() =>
            {
                PlayerPrefs.SetInt("OneTimeBonusGiven", 1);
                PlayerPrefs.SetInt("smallPoints", 100);
                PlayerPrefs.SetInt("bigPoints", 15);
                // Yesterday's date makes this boot a new day.
                PlayerPrefs.SetString("LAST_PLAYED_SINGLEPLAYER_DATE", DateTime.Today.AddDays(-1).ToShortDateString());
            });
            TestGame.Run("click SinglePlayerButton", "wait 1");
            var screen = TestGame.Run("show");
            Assert.Contains("InfoText: \"Congratulations! You have been rewarded 500 (s).\"", screen);
            // 100 + 500 = 600 coins; the diamonds stay at 15.
            Assert.Contains("CashAmmountLabel: \"600\"", screen);
            Assert.Contains("HardCashAmmountLabel: \"15\"", screen);
            // The date is moved to today, so the next visit below gives no prize.
            Assert.Equal(DateTime.Today.ToShortDateString(), PlayerPrefs.GetString("LAST_PLAYED_SINGLEPLAYER_DATE"));

            TestGame.Run("click InfoOk", "click BackToChoiceBtn", "wait 1", "click SinglePlayerButton", "wait 1");
            Assert.DoesNotContain("InfoRoot", TestGame.Run("show"));
            Assert.Equal(600, PlayerPrefs.GetInt("smallPoints"));
        }

        [Fact]
        public void HubButtonsOpenTheirSubMenusAndBackButtonsCloseThem()
        {
            BootToHub();
            Assert.Null(GameStart.Lookup("MainMenuChina"));
            // Each triple is a hub button, the sub-menu it opens and that sub-menu's back button.
            foreach (var m in new[]
            {
                new[] { "SingleRaceBtn", "SingleRaceMenu", "SingleRaceBackBtn" },
                new[] { "TutorialBtn", "TutorialMenu", "TutorialBackBtn" },
                new[] { "GarageBtn", "GarageMenu", "GarageBackBtn" },
                new[] { "ShopBtn", "ShopMenu", "ShopBackBtn" },
                new[] { "MusicBtn", "PlaylistMenu", "MusicBackBtn" },
                new[] { "SettingsBtn", "SettingsMenu", "SettingsBackBtn" },
                new[] { "FeedbackButton", "FeedBackWindow", "FeedbackBackBtn" }
            })
            {
                TestGame.Run("click " + m[0], "wait 0.2");
                Assert.NotNull(GameStart.Lookup(m[1]));
                TestGame.Run("click " + m[2], "wait 0.2");
                Assert.Null(GameStart.Lookup(m[1]));
            }
            // The main buttons take no input while a race menu is open.
            TestGame.Run("click SingleRaceBtn", "click TutorialBtn");
            // TutorialBtn is ignored while the single race menu is open and works again after it
            // closes.
            Assert.Null(GameStart.Lookup("TutorialMenu"));
            TestGame.Run("click SingleRaceBackBtn", "click TutorialBtn");
            Assert.NotNull(GameStart.Lookup("TutorialMenu"));

            TestGame.Run("click QuitBtn");
            Assert.Contains("PopupText: \"Do you want to quit the game?\"", TestGame.Run("show"));
            TestGame.Run("click PopupYes");
            // Quitting from the hub asks the same question as the choice scene.
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void LockedHubButtonsOfferTheUnlockWhichTheUnpaidStoreRefuses()
        {
            BootToHub();
            foreach (var button in new[] { "CareerBtn", "TimeTrialBtn", "DestructionRaceBtn", "EliminationRaceBtn" })
            {
                // Each locked button carries a LockedButtonRoot child.
                Assert.NotNull(GameStart.Lookup(button + "/LockedButtonRoot"));
                TestGame.Run("click " + button);
                Assert.Contains("PopupText: \"Unlock the full game?\"", TestGame.Run("show"));
                // Accepting the unlock goes to the store, which does not pay, so no menu opens.
                TestGame.Run("click PopupYes", "wait 1");
            }
            Assert.Null(GameStart.Lookup("CareerMenu"));
            Assert.Null(GameStart.Lookup("TimeTrialMenu"));
            Assert.True(GameManager.Instance.DemoLockManager.IsGameLocked);
            Assert.NotNull(GameStart.Lookup("CareerBtn/LockedButtonRoot"));
        }

        [Fact]
        public void TheDemoLeavesTrack1AndTrack2FreeInTheSingleRaceMenu()
        {
            BootToHub();
            TestGame.Run("click SingleRaceBtn", "wait 1");
            // Grid entries 00 and 01 (Track1 and Track2) have no lock; 02 does.
            Assert.Null(GameStart.Lookup("TracksGrid/00/LockedButtonRoot"));
            Assert.Null(GameStart.Lookup("TracksGrid/01/LockedButtonRoot"));
            Assert.NotNull(GameStart.Lookup("TracksGrid/02/LockedButtonRoot"));
            Assert.True(GameManager.Instance.DemoLockManager.IsGameLocked);
        }

        [Fact]
        public void SettingsAreSavedInThePreferences()
        {
            BootToHub();
            TestGame.Run("click SettingsBtn", "wait 0.2", "click SoundSwitch", "click MusicSwitch", "click EqualizerSwitch",
                "click ManualAccSwitch", "click SensitivitySlider", "key RightArrow", "click ControllBtn");
            Assert.Equal(0, PlayerPrefs.GetInt("isSoundOn"));
            Assert.Equal(0, PlayerPrefs.GetInt("isMusicOn"));
            Assert.Equal(0, PlayerPrefs.GetInt("isEqualizer"));
            Assert.Equal(1, PlayerPrefs.GetInt("controlManualAcceleration"));
            // The music switch mutes the music player's audio source at once.
            Assert.True(MusicPlayer.Instance.audio.mute);
            // The keyboard's sensitivity moves up an eighth of its 0.3-1.0 range; with no pad
            // connected the scheme stays the keyboard.
            Assert.Equal(0.65f + 0.7f / 8, PlayerPrefs.GetFloat("KeyboardControl"), 0.001f);
            Assert.Contains("ControllLabel: \"Keyboard\"", TestGame.Run("show"));

            // The volume sliders are inverted: the slider at 0.75 is a volume of 0.25, which the
            // music player divides by the settings' denominator.
            TestGame.Run("slide MusicVolumeSlider 0.75");
            // 1 - 0.75 = 0.25 is stored.
            Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume"), 0.001f);
            Assert.Equal(0.25f / GameManager.Instance.settings.MusicVolumeDenominator, MusicPlayer.Instance.audio.volume, 0.001f);

            // The graphics setting is applied when the window closes and the player confirms.
            TestGame.Run("click GraphicsQualityBtn", "click GraphicsQualityBtn");
            // Two clicks from the level in use, High, pass Next gen to reach Default.
            Assert.Contains("GraphicsQualityLabel: \"Default\"", TestGame.Run("show"));
            // Three more clicks end at Medium; closing the window with a changed level brings up
            // the confirmation.
            TestGame.Run("click GraphicsQualityBtn", "click GraphicsQualityBtn", "click GraphicsQualityBtn", "click SettingsBackBtn");
            Assert.Contains("InfoText: \"Graphic quality changed\"", TestGame.Run("show"));
            TestGame.Run("click InfoOk");
            // Medium is stored once InfoOk is clicked, and the settings window is gone.
            Assert.Equal((int)QualityManager.QualityLevel.Medium, PlayerPrefs.GetInt("QualityLevel"));
            Assert.Null(GameStart.Lookup("SettingsMenu"));
        }

        [Fact]
        public void ControlsMenuLeavesNoHandlerOnTheSettingsWhenTheHubCloses()
        {
            BootToHub();
            TestGame.Run("click SettingsBtn", "wait 0.2");
            // Opening settings registers a handler on the settings' control-change event.
            Assert.NotNull(GameManager.Instance.settings.OnControlChangeEvent);
            TestGame.Run("click SettingsBackBtn", "wait 0.2", "click BackToChoiceBtn", "wait 1");
            Assert.Equal("ChoseMenu", Application.loadedLevelName);
            // Leaving the hub removes that handler.
            Assert.Null(GameManager.Instance.settings.OnControlChangeEvent);
        }

        [Fact]
        public void MusicPlaylistPicksATrackOrRandom()
        {
            BootToHub();
            TestGame.Run("click MusicBtn", "wait 0.2");
            Assert.True(GameManager.Instance.playlist.IsRandom);
            // The random row is highlighted while random play is on.
            Assert.NotNull(GameStart.Lookup("ZZZ 99999. Random/HighlightSprite"));

            // The next track index wraps over the three tracks, and next + 1 Down presses reach
            // it; for example, Index 2 gives next 0 and one press.
            int next = (GameManager.Instance.playlist.Index + 1) % 3;
            for (int i = 0; i <= next; i++) TestGame.Run("key DownArrow");
            Assert.False(GameManager.Instance.playlist.IsRandom);
            Assert.Equal(next, GameManager.Instance.playlist.Index);
            // Clip names in index order.
            Assert.Equal(new[] { "NeonDrive", "HoverRush", "CanyonRun" }[next], MusicPlayer.Instance.audio.clip.name);
            Assert.Null(GameStart.Lookup("ZZZ 99999. Random/HighlightSprite"));
            // Choosing a track starts playing it.
            Assert.True(MusicPlayer.Instance.isPlaying());

            // Clicking the random row switches random play back on and highlights the row again.
            TestGame.Run("click ZZZ 99999. Random");
            Assert.True(GameManager.Instance.playlist.IsRandom);
            Assert.NotNull(GameStart.Lookup("ZZZ 99999. Random/HighlightSprite"));
        }

        [Fact]
        public void LinksOpenTheirPagesAndFeedbackIsMailedAndCleared()
        {
            // A local SMTP server on a free port, stopped when disposed at the end of the test;
            // the feedback window's mail port points at it through the scene data.
            using var mail = SimpleSmtpServer.Start();
            BootToHub(data: d => d["Scenes"]["MainMenu"]["FeedBackWindow"]["MailPort"] = mail.Configuration.Port);
            var log = Logged("click FacebookBtn", "click WeldedexGamesBtn", "click MoreGamesBtn");
            // Each link button writes OpenURL with its address to standard error.
            Assert.Contains("OpenURL: " + GameManager.Instance.FacebookUrl, log);
            Assert.Contains("OpenURL: " + GameManager.Instance.WeldedexGamesUrl, log);
            Assert.Contains("OpenURL: " + GameManager.Instance.MoreGamesGoogleUrl, log);
            // The link clicks also mark an achievement as liked.
            Assert.True(GameManager.Instance.AchievementManager.WeldedexFan.Liked);

            TestGame.Run("click FeedbackButton", "type FeedbackInput Great game", "click FeedbackSendBtn");
            Assert.Null(GameStart.Lookup("FeedBackWindow"));
            // Sending closes the window and delivers one mail whose first part is the typed text.
            Assert.Equal("Great game", Assert.Single(mail.ReceivedEmail).MessageParts[0].BodyData);
            TestGame.Run("click FeedbackButton");
            // Reopened, the input is empty.
            Assert.Equal("", GameStart.Lookup("FeedbackInput").GetComponent<UIInput>().text);
            TestGame.Run("type FeedbackInput More tracks", "click FeedbackSendBtn");
            // The second send adds a second mail.
            Assert.Equal(2, mail.ReceivedEmailCount);
            Assert.Contains(mail.ReceivedEmail, m => m.MessageParts[0].BodyData == "More tracks");
            // Both mails share the configured sender and have a single configured recipient.
            foreach (var m in mail.ReceivedEmail)
            {
                Assert.Equal("player@example.com", m.FromAddress.Address);
                Assert.Equal("feedback@example.com", Assert.Single(m.ToAddresses).Address);
            }
        }

        /// <summary>The hub is left (as for a league race) and loaded again; the menu it keeps
        /// for its return is the league's.</summary>
        private static void BackFromTheLeague()
        {
            // loadMenu reloads the hub; the MenuSurvival found afterwards is told the last menu
            // was the league.
            GameManager.Instance.loadMenu();
            ((MenuSurvival)UnityEngine.Object.FindObjectOfType(typeof(MenuSurvival))).LastMenu = MenuSurvival.SubMenuType.League;
        }

        [Fact]
        public void AWonLeagueAsksOnceForARating()
        {
            BootToHub();
            // Back from a won versus race of a cup, with cups left to play.
            var career = GameManager.Instance.singlePlayer.career;
            // The first cup is made current and its versus race marked won, so the hub returns to
            // a won league cup.
            career.CurrentCup = GameManager.Instance.dummy.cups[0];
            career.CurrentCup.versus.IsPlayerWinner = true;
            BackFromTheLeague();
            // PopupNo closes the popup shown on return, and the rating window then opens.
            TestGame.Run("wait 1", "click PopupNo");
            Assert.NotNull(GameStart.Lookup("RatingWindow/RatingRoot"));
            var log = Logged("click RatingYes");
            Assert.Contains("OpenURL: https://example.com/rate", log);
            // Saying yes opens the rating page and stores that the user rated the game.
            Assert.Equal(1, PlayerPrefs.GetInt("KEY_USER_WAS_RATING_GAME"));

            BackFromTheLeague();
            TestGame.Run("wait 1");
            // On the second return the finished-league popup appears, and no rating window
            // follows.
            Assert.Contains("PopupText: \"You have finished the world league!\"", TestGame.Run("show"));
            TestGame.Run("click PopupNo");
            Assert.Null(GameStart.Lookup("RatingWindow/RatingRoot"));
        }

        [Fact]
        public void SimpleVersionGoesStraightToTheSingleRaceMenuWithoutExits()
        {
            TestGame.Boot(() => PlayerPrefs.SetInt("WasLanguageSelected", 1),
                data: d => d["GameManager"]["GameManager"]["IsSimpleVersion"] = true);
            TestGame.Run("wait 4");
            // The choice scene shows no quit or multiplayer button.
            Assert.Null(GameStart.Lookup("QuitBtn"));
            Assert.Null(GameStart.Lookup("MultipplayerButton"));
            // It moves on to the hub by itself, with no click.
            TestGame.Run("wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            TestGame.Run("wait 1");
            var screen = TestGame.Run("show");
            // The single race menu is already open and the main menu panel is absent.
            Assert.Contains("SingleRaceMenu", screen);
            Assert.DoesNotContain("01.Main_Menu", screen);
            foreach (var exit in new[] { "QuitBtn", "BackToChoiceBtn", "ShopBtn", "FacebookBtn" })
                Assert.Null(GameStart.Lookup(exit));
        }
    }
}
