/*
 * Wraps the game's saved player settings and statistics as static properties over PlayerPrefs,
 * each bound to a fixed key and to a default used when the key is missing. No setter flushes to
 * disk: writes stay in PlayerPrefs until Save is called or Unity saves on quit. The currency
 * setters compare the new value with the stored one to decide whether to play a spend sound. The
 * date properties store invariant-culture strings and create their key on first read. Reset writes
 * the default back to most properties.
 */
using UnityEngine;
using System;
using System.Globalization;

public static class GamePrefs
{
    public static bool EUPolicySet
    {
        get
        {
            return true;
        }
        set
        {
            if(value)
            {
                PlayerPrefs.SetString("EU_Policy_Set", "TRUE");
            }
            else
            {
                PlayerPrefs.SetString("EU_Policy_Set", "TRUE");
            }
        }
    }

    public static bool EUAllowAds
    {
        get
        {
            return false;
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetString("EU_Policy_Allow", "FALSE");
            }
            else
            {
                PlayerPrefs.SetString("EU_Policy_Allow", "FALSE");
            }
        }
    }

    public static bool NotInEU
    {
        get
        {
            return true;
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("NOT_EU", "TRUE");
            }
            else
            {
                PlayerPrefs.SetString("NOT_EU", "TRUE");
            }
        }
    }

	/// <summary>
	/// No check against the old value is made here; callers decide whether a score is a new best.
	/// </summary>
	public static int ScoreBest
	{
		get
		{
			return PlayerPrefs.GetInt("SCORE_BEST", 0);
		}
        set
        {
            PlayerPrefs.SetInt("SCORE_BEST", value);
        }
	}

	public static float DistanceBest
	{
		get
		{
			return PlayerPrefs.GetFloat("DIST_BEST", 0f);
		}
		set
		{
			PlayerPrefs.SetFloat("DIST_BEST", value);
		}
	}

	public static float DistanceLast
	{
		get
		{
			return PlayerPrefs.GetFloat("DIST_LAST", 0f);
		}
		set
		{
			PlayerPrefs.SetFloat("DIST_LAST", value);
		}
	}

	/// <summary>
	/// Stored as a float, so a very large running total loses precision in its smaller digits.
	/// </summary>
	public static float DistanceTotal
	{
		get
		{
			return PlayerPrefs.GetFloat("DIST_TOTAL", 0f);
		}
		set
		{
			PlayerPrefs.SetFloat("DIST_TOTAL", value);
		}
	}

	public static int Coins
	{
		get
		{
			return PlayerPrefs.GetInt("COINS", 0);
		}
		set
        {
                // The sound plays only in play mode, so editor code can set the balance without an
                // AudioController instance.
                if(Application.isPlaying)
                {
                    // The getter reads the old balance, so this comparison must run before SetInt
                    // below: going from 300 to 200 plays the spend sound, and going from 200 to
                    // 300 does not.
                    if(value < Coins)
                    {
                        AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.SPEND_COINS);
                    }
                }

            PlayerPrefs.SetInt("COINS", value);
		}
	}

    public static int Gems
    {
        get
        {
            // A player with no saved key reads GEMS_DEAFULT_START, which is 5, not zero.
            return PlayerPrefs.GetInt("GEMS", GameConstants.GEMS_DEAFULT_START);
        }
        set
        {
            if (Application.isPlaying)
            {
                if(value < Gems)
                {
                    AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.SPEND_GEMS);
                }
            }
            PlayerPrefs.SetInt("GEMS", value);
        }
    }

    public static int Boosts
    {
        get
        {
            return PlayerPrefs.GetInt("BOOSTS", GameConstants.BOOSTS_DEFAULT_START);
        }
        set
        {
            if (Application.isPlaying)
            {
                if(value < Boosts)
                {
                    // Boosts reuse the coin spend sound.
                    AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.SPEND_COINS);
                }
            }
            PlayerPrefs.SetInt("BOOSTS", value);
        }
    }

	public static int MissionVideoCountdown
	{
		get
		{
			return PlayerPrefs.GetInt("SKIP_MISSION_VIDEO_THRESHOLD", 0);
		}
		set
		{
			PlayerPrefs.SetInt("SKIP_MISSION_VIDEO_THRESHOLD", value);
		}
	}

    /// <summary>
    /// An index into the character list; ResetAllUnlocks in CharacterUnlockPrefs sets it back to 0.
    /// </summary>
    public static int CurrentCharacterID
    {
        get
        {
            return PlayerPrefs.GetInt("PLAYER_CHAR", 0);
        }

        set
        {
            PlayerPrefs.SetInt("PLAYER_CHAR", value);
        }
    }

    public static int AchivementCount
    {
        get
        {
            return PlayerPrefs.GetInt("ACHIVEMENT_COUNT", 0);
        }
        set
        {
            PlayerPrefs.SetInt("ACHIVEMENT_COUNT", value);
        }
    }

    public static float LeanSensitivity
    {
        get
        {
            return PlayerPrefs.GetFloat("LEAN_SENSITIVITY", 1f);
        }

        set
        {
            PlayerPrefs.SetFloat("LEAN_SENSITIVITY", value);
        }
    }

    public static float PlayerHeight
    {
        get
        {
            return PlayerPrefs.GetFloat("PLAYER_HEIGHT", 0f);
        }

        set
        {
            PlayerPrefs.SetFloat("PLAYER_HEIGHT", value);
        }
    }

    public static int GamesPlayed
    {
        get
        {
            return PlayerPrefs.GetInt("GAMES_PLAYED", 0);
        }
        set
        {
            PlayerPrefs.SetInt("GAMES_PLAYED", value);
        }
    }

    /// <summary>
    /// Both first-run flags default to true and stay true until something writes false.
    /// </summary>
    public static bool FirstPlayThrough
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("FIRST_PLAY", true);
        }
        set
        {
            PlayerPrefsBoolean.SetBool("FIRST_PLAY", value);
        }
    }

    public static bool FirstOpen
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("FIRST_OPEN", true);
        }
        set
        {
            PlayerPrefsBoolean.SetBool("FIRST_OPEN", value);
        }
    }

    public static bool BannerOverride
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("BANNER_OVERRIDE", false);
        }
        set
        {
            PlayerPrefsBoolean.SetBool("BANNER_OVERRIDE", value);
        }
    }

	/// <summary>
	/// Stored in PlayerPrefs, so the flag survives an app restart until something clears it.
	/// </summary>
	public static bool HasUsedRevive
	{
		get
		{
            return PlayerPrefsBoolean.GetBool("HAS_REVIVED", false);
		}

		set
		{
            PlayerPrefsBoolean.SetBool("HAS_REVIVED", value);
		}
	}

    public static int NotEnoughCoinsPopupCount
    {
        get
        {
            return PlayerPrefs.GetInt("CANT_AFFORD_POPUP_COUNT", 0);
        }

        set
        {
            PlayerPrefs.SetInt("CANT_AFFORD_POPUP_COUNT", value);
        }
    }

    public static bool MusicEnabled
    {
        get
        {
    		return PlayerPrefsBoolean.GetBool("MUSIC_ENABLED", true);
        }
        set
        {
    		PlayerPrefsBoolean.SetBool("MUSIC_ENABLED", value);
        }
    }

    public static bool SFXEnabled
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("SFX_ENABLED", true);
        }

        set
        {
            PlayerPrefsBoolean.SetBool("SFX_ENABLED", value);
        }
    }

    public static int DailyGemRewardCounter
    {
        get
        {
            return PlayerPrefs.GetInt("DAILY_GEM_REWARDS", 0);
        }

        set
        {
            PlayerPrefs.SetInt("DAILY_GEM_REWARDS", value);
        }
    }

    /// <summary>
    /// Reading this when the key is missing or empty stores the current time, so the first read
    /// fixes the start time and later reads return that stored moment.
    /// </summary>
    public static DateTime DailyGemRewardStartTime
    {
        get
        {
            // key exists get key value
            if(PlayerPrefs.HasKey("DAILY_GEM_START_TIME"))
            {
                string time = PlayerPrefs.GetString("DAILY_GEM_START_TIME", string.Empty);

                //Return from key value if not null
                if(!string.IsNullOrEmpty(time))
                	return DateTime.Parse(time, CultureInfo.InvariantCulture);	
            }

            //key doesnt exist -> create it
            PlayerPrefs.SetString("DAILY_GEM_START_TIME", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            // The stored string keeps only whole seconds and comes from a separate DateTime.Now
            // call, so a later read can return a time slightly earlier than this return value.
            return DateTime.Now;

        }
        set
        {
            PlayerPrefs.SetString("DAILY_GEM_START_TIME", value.ToString(CultureInfo.InvariantCulture));
        }

    }

    public static bool RateMeShown
    {
        set
        {
            PlayerPrefsBoolean.SetBool("HAS_RATE_ME", true);
        }

        get
        {
            return true;
        }
    }

    public static bool ShouldStarterPackPromoOverrideTimedEvent
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("SHOW_STARTER_PACK_PROMO", true);
        }
        set
        {
            PlayerPrefsBoolean.SetBool("SHOW_STARTER_PACK_PROMO", value);
        }

    }

    /// <summary>
    /// Works like DailyGemRewardStartTime: the first read of a missing or empty key records the
    /// current time as the moment the promo was shown.
    /// </summary>
    public static DateTime StarterPackPromoShownAt
    {
        get
        {
            // key exists get key value
            if(PlayerPrefs.HasKey("STARTER_PACK_PROMO_POPUP_SHOWN_AT"))
            {
                string time = PlayerPrefs.GetString("STARTER_PACK_PROMO_POPUP_SHOWN_AT", string.Empty);

                //Return from key value if not null
                if(!string.IsNullOrEmpty(time))
                    return DateTime.Parse(time, CultureInfo.InvariantCulture);    
            }

            //key doesnt exist -> create it
            PlayerPrefs.SetString("STARTER_PACK_PROMO_POPUP_SHOWN_AT", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            return DateTime.Now;
        }
        set
        {
            PlayerPrefs.SetString("STARTER_PACK_PROMO_POPUP_SHOWN_AT", value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static bool ChristmasPopupShown
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("CHRISTMAS_POPUP_SHOWN", false);
        }

        set
        {
            PlayerPrefsBoolean.SetBool("CHRISTMAS_POPUP_SHOWN", value);
        }
    }

	/// <summary>
	/// Flushes every pending PlayerPrefs write, including those made by the other prefs classes,
	/// since they all share one store.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Restores defaults but does not flush, so call Save afterwards to keep them. During play,
	/// zeroing a positive coin balance, or lowering gems or boosts, plays the spend sound like any
	/// other decrease.
	/// </summary>
	public static void Reset()
	{
		ScoreBest = 0;
		CurrentCharacterID = 0;
		Coins = 0;
		Gems = GameConstants.GEMS_DEAFULT_START;
		Boosts = GameConstants.BOOSTS_DEFAULT_START;
		DistanceBest = 0;
		DistanceLast = 0;
		DistanceTotal = 0;
		AchivementCount = 0;
        NotEnoughCoinsPopupCount = 0;
        GamesPlayed = 0;
        DailyGemRewardCounter = 0;

        FirstPlayThrough = true;
        FirstOpen = true;
        HasUsedRevive = false;
        RateMeShown = true;
        // Both timestamps restart at the moment of the reset instead of being deleted, so their
        // keys stay present.
        DailyGemRewardStartTime = DateTime.Now;
        StarterPackPromoShownAt = DateTime.Now;

	}

	/// <summary>
	/// Not stored in PlayerPrefs; it starts false whenever the class is loaded.
	/// </summary>
	public static bool tutorialActive = false;
}
