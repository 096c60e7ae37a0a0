/*
 * Mission type enums and serializable upgrade data. Primary types name what a mission counts, such
 * as distance, coins, powerups, purchases or upgrades. Secondary types add an optional condition,
 * and None means there is no condition. Every member has an explicit integer, so its number stays
 * the same if the declarations are reordered.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum MissionTypePrimary
{
    Distance = 0,
    Score = 1,
    Score_With_2x = 2,
    Coins = 3,
    Enemies_Killed = 4,
    Revive = 5,
    Powerups = 6,
    Powerup_Magnets = 7,
    Powerup_DuoCoins = 8,
    Powerup_DuoScore = 9,
    Powerup_Shield = 10,
    Powerup_Boost = 11,
    Pickup_Coins_With_Magnet = 12,
    Pickup_Coins_With_2x = 13,
    Zapped_By_Laser = 14,
    Death = 15,
    Complete_Daily_Task = 16,
    Games_Played = 17,
    Purchase_Character_Monkey = 18,
    Purchase_Character_Duck = 19,
    Purchase_Character_Horse = 20,
    Purchase_Character_Panda = 21,
    Upgrade_Magnet = 22,
    Upgrade_Boost = 23,
    Upgrade_Shield = 24,
    Upgrade_Score = 25,
    Upgrade_Coins = 26,
    Upgrade_Any_Powerup = 27,
    Off_Screen = 28,
    Powerup_Expand = 29
}

public enum MissionTypeSecondary
{
    None = 0,
    Specific_Character = 1
}

[Serializable]
public struct Upgrade
{
    public int id;
    public int cost;
    public float duration;
    public string extraData;

    /// <summary>
    /// Marked NonSerialized, so it is left out when the other fields are serialized and keeps its
    /// default value until code assigns it.
    /// </summary>
    [NonSerialized] public MagnetUpgradeData additionalData;
}
