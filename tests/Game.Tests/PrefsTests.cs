/*
 * Writes coins, best distance, rank and several times under one culture, then saves and resets the
 * engine. It reads them back under another culture to check that values survive and dates do not
 * depend on the culture's date format.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class PrefsTests : GameTest
{
    [Fact]
    public void SavedPrefsAreReadBackAfterARestart()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        DateTime time = new DateTime(2026, 3, 4, 10, 30, 0);
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            GamePrefs.Coins = 1200;
            GamePrefs.DistanceBest = 84.5f;
            MissionPrefs.Rank = 3;
            GamePrefs.DailyGemRewardStartTime = time;
            GamePrefs.StarterPackPromoShownAt = time;
            DailyTaskData.TimeOfReset = time;
            DailyTaskData.SaveDailyData("WORD", 1, 0, time);
            GamePrefs.Save();

            Engine.Reset();
            // Times read the same after the device's language changes.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");

            Assert.Equal(1200, GamePrefs.Coins);
            Assert.Equal(84.5f, GamePrefs.DistanceBest);
            Assert.Equal(3, MissionPrefs.Rank);
            // Gems were never set, so they read the default start value.
            Assert.Equal(GameConstants.GEMS_DEAFULT_START, GamePrefs.Gems);
            Assert.Equal(time, GamePrefs.DailyGemRewardStartTime);
            Assert.Equal(time, GamePrefs.StarterPackPromoShownAt);
            Assert.Equal(time, DailyTaskData.TimeOfReset);
            // The streak start reads back as the day of the saved time, without its hours.
            Assert.Equal(time.Date, DailyTaskData.GetDateOfStartingStreak());
        }
        finally
        {
            // Puts the thread's culture back so later tests run under the culture they started
            // with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
