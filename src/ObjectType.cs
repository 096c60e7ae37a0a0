/*
 * Kinds of level object, with explicit integers keeping each member's number fixed.
 */
using UnityEngine;

public enum ObjectType
{
    Coin = 0,
    Platform = 1,
    Breakable_Platform = 2,
    Powerup = 3,
    Letter_Spawn = 4,
    Laser = 5,
    Enemy_Flying = 6,
    Unknow = 7
}
