/*
 * Stores the daily word task's progress in PlayerPrefs: the current word, a letter index, the
 * streak length, the streak's start date, a reset time and a letter-spawning flag. Dates are saved
 * as invariant-culture strings, and a missing or empty date falls back to a current time instead
 * of failing to parse. Every setter here except SpawningLetters flushes to disk at once. ResetData
 * clears all of it apart from that flag.
 */
using UnityEngine;
using System;
using System.Globalization;

public class DailyTaskData
{


    #region PrefKeys

    static string kTimeOfLastCheck = "TIME_OF_LAST_CHECK";
    static string kStartingDateOfStreak = "STARTING_DATE_OF_STREAK";
    static string kStreakCount = "STREAK_COUNT";
    static string kCurrentWord = "CURRENT_WORD";
    static string kCurrentLetterIndex = "CURRENT_LETTER_INDEX";
    static string kTimeDateOfReset = "TIME_OF_RESET";
    static string kSpawningLetters = "SPAWNING_LETTERS";

    #endregion

    /// <summary>
    /// Returns the stored streak start with its time of day dropped, or the task manager's current
    /// time when no date is stored or it was cleared to an empty string.
    /// </summary>
    public static DateTime GetDateOfStartingStreak()
    {
        if(PlayerPrefs.HasKey(kStartingDateOfStreak))
        {
            string timePlayerPrefs = PlayerPrefs.GetString(kStartingDateOfStreak, string.Empty);

            if(!string.IsNullOrEmpty(timePlayerPrefs))
            {
                // The date is written and read back in the invariant culture, so a change of the
                // device's culture between the save and the load reads the same date.
                return DateTime.Parse(timePlayerPrefs, CultureInfo.InvariantCulture).Date;
            }
        }

        return Dailys.DailyTaskManager.Manager.CurrentTime;
    }


    /// <summary>
    /// Writes the whole streak state together and flushes once; the start date is stored as
    /// midnight of that day.
    /// </summary>
    public static void SaveDailyData(string currentWord, int currentDay, int currentWordIndex, DateTime startingDate)
    {
        PlayerPrefs.SetString(kCurrentWord, currentWord);
        PlayerPrefs.SetInt(kStreakCount, currentDay);
        PlayerPrefs.SetInt(kCurrentLetterIndex, currentWordIndex);
        PlayerPrefs.SetString(kStartingDateOfStreak, startingDate.Date.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    public static int StreakCount
    {
        get
        {
            return PlayerPrefs.GetInt(kStreakCount, 0);
        }
        set
        {
            PlayerPrefs.SetInt(kStreakCount, value);
            PlayerPrefs.Save();
        }
    }

    public static int CurrentLetterIndex
    {
        get
        {
            return PlayerPrefs.GetInt(kCurrentLetterIndex, 0);
        }
        set
        {
            PlayerPrefs.SetInt(kCurrentLetterIndex, value);
            PlayerPrefs.Save();
        }
    }

    public static string CurrentWord
    {
        get
        {
            return PlayerPrefs.GetString(kCurrentWord, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(kCurrentWord, value);
            PlayerPrefs.Save();
        }
    }

    public static bool SpawningLetters
    {
        get
        {
            // Defaults to true, so letters spawn until the flag is first set false; unlike the
            // other setters this one does not flush.
            return PlayerPrefsBoolean.GetBool(kSpawningLetters, true);
        }
        set
        {
            PlayerPrefsBoolean.SetBool(kSpawningLetters, value);
        }
    }

    public static DateTime TimeOfReset
    {
        get
        {
            string timePlayerPrefs = PlayerPrefs.GetString(kTimeDateOfReset, string.Empty);

            if(!string.IsNullOrEmpty(timePlayerPrefs))
            {
                return DateTime.Parse(timePlayerPrefs, CultureInfo.InvariantCulture);
            }

            // The fallback is not stored, so each read without a saved value returns a fresh
            // current time.
            return System.DateTime.Now;
            
        }
        set
        {
            PlayerPrefs.SetString(kTimeDateOfReset, value.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    public static void ResetData()
    {
        // Each of these setters flushes on its own, so together with the Save below this writes to
        // disk four times.
        CurrentWord = string.Empty;
        CurrentLetterIndex = 0;
        StreakCount = 0;

        // The empty strings read back as missing in the getters above.
        PlayerPrefs.SetString(kTimeDateOfReset, string.Empty);
        PlayerPrefs.SetString(kStartingDateOfStreak, string.Empty);
        PlayerPrefs.Save();


    }
}
