using UnityEngine;

/// <summary>
/// The plain platform: bounces the player and goes back to the pool once below the screen, all
/// through PlatformBase.
/// </summary>
public class PlatformObject : PlatformBase
{
}
