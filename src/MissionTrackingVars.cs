/// <summary>
/// This run's counters for the mission types, reset at the start of every run. Types that are
/// not per-run counters are read from the saved state instead (success false).
/// </summary>
public static class MissionTrackingVars
{
    /// <summary>
    /// Each counter is returned by GetTrackingVar for its mission type, and Reset puts every one of
    /// them back to 0.
    /// </summary>
    public static int Distance;
    public static int Score;
    public static int Score_With_2x;
    public static int Coins;
    public static int Enemies_Killed;
    public static int Revive;
    public static int Powerups;
    public static int Powerup_Magnets;
    public static int Powerup_DuoCoins;
    public static int Powerup_DuoScore;
    public static int Powerup_Shield;
    public static int Powerup_Boost;
    public static int Powerup_Expand;
    public static int Pickup_Coins_With_Magnet;
    public static int Pickup_Coins_With_2x;
    public static int Zapped_By_Laser;
    public static int Death;
    public static int Complete_Daily_Task;
    public static int Gone_Offscreen;

    /// <summary>
    /// Touches only these counters; saved mission progress in MissionPrefs is unaffected, so
    /// counters of a run that was never saved are dropped.
    /// </summary>
    public static void Reset()
    {
        Distance = 0;
        Score = 0;
        Score_With_2x = 0;
        Coins = 0;
        Enemies_Killed = 0;
        // Revive is reset per run but reported with success false, so MissionManager compares it
        // as it is and never adds it to saved progress.
        Revive = 0;
        Powerups = 0;
        Powerup_Magnets = 0;
        Powerup_DuoCoins = 0;
        Powerup_DuoScore = 0;
        Powerup_Shield = 0;
        Powerup_Boost = 0;
        Powerup_Expand = 0;
        Pickup_Coins_With_Magnet = 0;
        Pickup_Coins_With_2x = 0;
        Zapped_By_Laser = 0;
        Death = 0;
        Complete_Daily_Task = 0;
        Gone_Offscreen = 0;
    }

    /// <summary>
    /// success is true for this run's counters. It is false for values that are not counted per
    /// run (games played, characters owned, upgrade levels, revive), which are shown as they are.
    /// </summary>
    public static int GetTrackingVar(Mission m, out bool success)
    {
        // Every type matched by the first switch reports success true, and MissionManager adds it
        // to saved progress for missions that are not one-run: saved 300 plus 120 this run gives
        // 420 against the goal until the run is saved.
        success = true;

        switch (m.type)
        {
            case MissionTypePrimary.Distance: return Distance;
            case MissionTypePrimary.Score: return Score;
            case MissionTypePrimary.Score_With_2x: return Score_With_2x;
            case MissionTypePrimary.Coins: return Coins;
            case MissionTypePrimary.Enemies_Killed: return Enemies_Killed;
            case MissionTypePrimary.Powerups: return Powerups;
            case MissionTypePrimary.Powerup_Magnets: return Powerup_Magnets;
            case MissionTypePrimary.Powerup_DuoCoins: return Powerup_DuoCoins;
            case MissionTypePrimary.Powerup_DuoScore: return Powerup_DuoScore;
            case MissionTypePrimary.Powerup_Shield: return Powerup_Shield;
            case MissionTypePrimary.Powerup_Boost: return Powerup_Boost;
            case MissionTypePrimary.Powerup_Expand: return Powerup_Expand;
            case MissionTypePrimary.Pickup_Coins_With_Magnet: return Pickup_Coins_With_Magnet;
            case MissionTypePrimary.Pickup_Coins_With_2x: return Pickup_Coins_With_2x;
            case MissionTypePrimary.Zapped_By_Laser: return Zapped_By_Laser;
            case MissionTypePrimary.Death: return Death;
            case MissionTypePrimary.Complete_Daily_Task: return Complete_Daily_Task;
            // Off_Screen reads Gone_Offscreen; the two names differ.
            case MissionTypePrimary.Off_Screen: return Gone_Offscreen;
        }

        // Only types outside the first switch reach here, so success is false for every return
        // below.
        success = false;

        switch (m.type)
        {
            case MissionTypePrimary.Revive: return Revive;
            // A saved total over all runs, so comparing it directly counts earlier games too.
            case MissionTypePrimary.Games_Played: return GamePrefs.GamesPlayed;
            // Character missions read 1 when the character is unlocked and 0 otherwise, so a goal
            // of 1 means owning it.
            case MissionTypePrimary.Purchase_Character_Monkey: return Owned(CharacterList.Type.MONKEY);
            case MissionTypePrimary.Purchase_Character_Duck: return Owned(CharacterList.Type.DUCK);
            case MissionTypePrimary.Purchase_Character_Horse: return Owned(CharacterList.Type.HORSE);
            case MissionTypePrimary.Purchase_Character_Panda: return Owned(CharacterList.Type.PANDA);
            // Upgrade missions read the power-up's saved upgrade level, not a count of upgrades
            // made this run.
            case MissionTypePrimary.Upgrade_Magnet: return UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.MAGNET);
            case MissionTypePrimary.Upgrade_Boost: return UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.BOOST);
            case MissionTypePrimary.Upgrade_Shield: return UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.SHIELD);
            case MissionTypePrimary.Upgrade_Score: return UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.DUO_SCORE);
            case MissionTypePrimary.Upgrade_Coins: return UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.DUO_COINS);
            case MissionTypePrimary.Upgrade_Any_Powerup: return UpgradePrefs.GetHighestUpgradeValue();
        }

        // A type in neither switch gives 0 with success false, so its mission can only be met by a
        // goal of 0 or less.
        return 0;
    }

    private static int Owned(CharacterList.Type id)
    {
        return CharacterUnlockPrefs.GetCharacterUnlocked(id) ? 1 : 0;
    }
}
