using UnityEngine;
using Xunit;

public class PrefsTests : GameTest
{
    [Fact]
    public void SavedPrefsAreReadBackAfterARestart()
    {
        GamePrefs.Coins = 1200;
        GamePrefs.DistanceBest = 84.5f;
        MissionPrefs.Rank = 3;
        GamePrefs.Save();

        Engine.Reset();

        Assert.Equal(1200, GamePrefs.Coins);
        Assert.Equal(84.5f, GamePrefs.DistanceBest);
        Assert.Equal(3, MissionPrefs.Rank);
        Assert.Equal(GameConstants.GEMS_DEAFULT_START, GamePrefs.Gems);
    }
}
