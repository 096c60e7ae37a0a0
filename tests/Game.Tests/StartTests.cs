/*
 * Checks the game at start: it opens on TitleMenu showing the saved coin count, a title button
 * opens its menu, and Back returns to the title.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheGameStartsOnTheTitleWithTheSavedCoins()
    {
        // The coins are saved before StartGame, so the header shows them on start.
        GamePrefs.Coins = 750;
        StartGame();

        Assert.Equal("TitleMenu", OpenMenu.name);
        Assert.Equal("750", Find<CollectableHeaderDisplay>().coinsText.text);
        NoErrors();
    }

    [Fact]
    public void ATitleButtonOpensItsMenuAndBackReturns()
    {
        StartGame();

        Click("MissionsButton");
        Engine.Run(2);
        Assert.Equal("MissionsMenu", OpenMenu.name);

        Click("BackButton");
        Assert.Equal("TitleMenu", OpenMenu.name);
        NoErrors();
    }
}
