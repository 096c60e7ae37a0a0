using System;

/// <summary>
/// The magnet's pull for one upgrade level, parsed from that level's extraData.
/// </summary>
[Serializable]
public class MagnetUpgradeData
{
    public float radius;
    public float strength;
}
