/*
 * Drives each achievement by setting its properties on the AchievementManager that
 * GameManager.Instance holds after a boot, then checks two things: the text of the splash popup's
 * label and the values stored in PlayerPrefs. Each test boots first, with TestGame.Boot or
 * GarageTests.BootToHub. Several tests use "wait" to let the splash move on, because the splash
 * shows queued names one at a time.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// A getter rather than a stored field, so after each boot it reads the manager that
        /// GameManager.Instance holds at that moment.
        /// </summary>
        private static AchievementManager Achievements { get { return GameManager.Instance.AchievementManager; } }

        /// <summary>
        /// The label of the AchivementSplashPopup on the GameManager's object. The tests take its
        /// text as the name being shown, and an empty string means nothing has been shown.
        /// </summary>
        private static UILabel Splash { get { return GameManager.Instance.GetComponent<AchivementSplashPopup>().label; } }

        [Fact]
        public void LikingTheGameOnFacebookUnlocksWeldedexFanWithItsSplash()
        {
            GarageTests.BootToHub(0, 0);
            TestGame.Run("click FacebookBtn");
            // The unlock is checked in two places: the label in the "show" dump and the Liked flag
            // stored as 1.
            Assert.Contains("label: \"Achivement Unlocked: WeldedexFan\"", TestGame.Run("show"));
            Assert.Equal(1, PlayerPrefs.GetInt("WeldedexFanAchievement.Liked"));
        }

        [Fact]
        public void FlagUnlocksShowsTheSplashAndIsKeptAcrossStarts()
        {
            TestGame.Boot();
            // Clearing the flag first pins the percentage at 0. Setting it afterwards must put up
            // the splash at once, with no wait in between.
            Achievements.BeatDuke.BeatedDuke = false;
            Assert.Equal(0f, Achievements.BeatDuke.GetPercentage());
            Achievements.BeatDuke.BeatedDuke = true;
            Assert.Equal("Achivement Unlocked: BeatDuke", Splash.text);

            // A second boot with no setup. The flag and a full percentage must still read as set
            // after it.
            Host.GameStart.Boot();
            Assert.True(Achievements.BeatDuke.BeatedDuke);
            Assert.Equal(1f, Achievements.BeatDuke.GetPercentage());
        }

        [Fact]
        public void CounterUnlocksAtItsThresholdAndNotAgainOnLaterRises()
        {
            TestGame.Boot();
            // At 2 the splash is still empty and at 3 it unlocks, so the threshold is 3.
            Achievements.SerialKiller.CurrentKilled = 2;
            Assert.Equal("", Splash.text);
            Achievements.SerialKiller.CurrentKilled = 3;
            Assert.Equal(1f, Achievements.SerialKiller.GetPercentage());
            Assert.Equal("Achivement Unlocked: SerialKiller", Splash.text);

            // The wait lets the SerialKiller splash finish. After the count drops to 0 and climbs
            // to 4, the next name shown is WeldedexFan, so SerialKiller is not queued again. The
            // stored maximum is 4.
            TestGame.Run("wait 1.1");
            Achievements.SerialKiller.CurrentKilled = 0;
            Achievements.SerialKiller.CurrentKilled = 4;
            Achievements.WeldedexFan.Liked = true;
            Assert.Equal(4, PlayerPrefs.GetInt("SerialKillerAchievement.MaxKilledEnemies"));
            Assert.Equal("Achivement Unlocked: WeldedexFan", Splash.text);
        }

        [Fact]
        public void SplashShowsNamesThatArriveTogetherOneAfterAnother()
        {
            TestGame.Boot();
            Achievements.WeldedexFan.Liked = true;
            Achievements.TrueWinner.Won = true;
            // Both flags are set in the same frame. The first name stays up for at least 0.5 s,
            // and the second one shows by 1.1 s.
            Assert.Equal("Achivement Unlocked: WeldedexFan", Splash.text);
            TestGame.Run("wait 0.5");
            Assert.Equal("Achivement Unlocked: WeldedexFan", Splash.text);
            TestGame.Run("wait 0.6");
            Assert.Equal("Achivement Unlocked: TrueWinner", Splash.text);
        }

        [Fact]
        public void GunUsesAreSavedInBatchesAndUnlockUnderTheirOwnName()
        {
            // The setup presets the stored count to 990 before the boot. The jump to 1000 unlocks
            // the achievement and is stored at once.
            TestGame.Boot(() => PlayerPrefs.SetInt("GunslingerAchievement.Used", 990));
            Achievements.Gunslinger.Used = 1000;
            Assert.Equal(1000, PlayerPrefs.GetInt("GunslingerAchievement.Used"));
            Assert.Equal("Achivement Unlocked: Gunslinger", Splash.text);

            TestGame.Boot();
            // After a fresh boot, ten single steps leave the stored value at 0, and only the
            // eleventh step stores 11.
            for (int i = 1; i <= 10; i++) Achievements.Gunslinger.Used++;
            Assert.Equal(0, PlayerPrefs.GetInt("GunslingerAchievement.Used"));
            Achievements.Gunslinger.Used++;
            Assert.Equal(11, PlayerPrefs.GetInt("GunslingerAchievement.Used"));
        }

        [Fact]
        public void CoinsGainedCountForGoldenAvatarAndSpendingDoesNot()
        {
            TestGame.Boot();
            PlayerProfile player = GameManager.Instance.dummy.player;
            // Only gains count: 300 + 50 = 350. The 200 spent is not taken off.
            player.SmallPoints += 300;
            player.SmallPoints -= 200;
            player.SmallPoints += 50;
            Assert.Equal(350, Achievements.GoldenAvatar.Gold);
        }
    }
}
