/*
 * Stores each power-up's upgrade level and collected flag in PlayerPrefs under keys built from the
 * item type's name, plus a running count of upgrades made.
 */
using UnityEngine;
using System;

public static class UpgradePrefs
{
    const string kAppend = "_UPGRADE_VALUE";
    public const int NUMBER_ITEM_UPGRADES = 6;

    public static void SetUpgradeValue(PowerupObject.ItemType type, int v)
    {
        // Any level up to 6 is accepted, including 0 and negatives; 7 logs an error and changes
        // nothing.
        if(v > 6)
        {
            Debug.LogError("Attempting to upgrade " + type.ToString() + " further than MAX amount!");
            return;
        }

        // Counts every accepted call, even one that stores the same or a lower level.
        ++TotalUpgrades;

        PlayerPrefs.SetInt(type.ToString() + kAppend, v);
    }

    public static int TotalUpgrades
    {
        get
        {
            return PlayerPrefs.GetInt("TOTAL_UPGRADES", 0);
        }

        private set
        {
            PlayerPrefs.SetInt("TOTAL_UPGRADES", value);
        }
    }

    public static int GetUpgradeValue(PowerupObject.ItemType type)
    {
        return PlayerPrefs.GetInt(type.ToString() + kAppend, 0);
    }

    public static int GetHighestUpgradeValue()
    {
        int val = 0;

        // Starts from 0 and keeps the largest level over every item type: with levels 2, 5 and 0
        // it returns 5, and if all are unset it returns 0.
        foreach(PowerupObject.ItemType type in Enum.GetValues(typeof(PowerupObject.ItemType)))
        {
            int tempV = GetUpgradeValue(type);

            if(tempV > val)
            {
                val = tempV;
            }
        }

        return val;
    }
    
    public static void ResetAllUpgrades()
    {
        foreach(PowerupObject.ItemType type in Enum.GetValues(typeof(PowerupObject.ItemType)))
        {
            SetUpgradeValue(type, 0);
        }

        // Must follow the loop, since each SetUpgradeValue call above adds one to the total.
        TotalUpgrades = 0;
    }

    public static bool CollectedForAchievement(PowerupObject.ItemType type)
    {
        return PlayerPrefsBoolean.GetBool(type.ToString() + "_COLLECTED", false);
    }

    public static void SetCollectedForAchivement(PowerupObject.ItemType type)
    {
        PlayerPrefsBoolean.SetBool(type.ToString() + "_COLLECTED", true);
    }
}
