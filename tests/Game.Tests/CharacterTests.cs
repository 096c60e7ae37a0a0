/*
 * Tests the character roster, buying, the event character and upgrades through the menus. Each
 * test starts the game, opens menus by clicking named buttons, and checks prefs and menu text.
 * Where a test needs a restart it calls Engine.Quit then Engine.Reset and expects saved prefs to
 * carry over, such as a bought character staying equipped. Tests that change the shared
 * CharacterData entry for the event character put it back in a finally block, so later tests see
 * the original data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : GameTest
{
    /// <summary>
    /// select names a roster entry by its object name; null leaves the menu on the character it
    /// opens with.
    /// </summary>
    private static CharacterMenu OpenCharacters(string select = null)
    {
        StartGame();
        Click("CharactersButton");
        Engine.Run(5);
        if (select != null)
        {
            // Roster entries share their button names: the entry's name picks one.
            UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.transform.parent.name == select).onClick.Invoke();
            // Three frames let the menu show the chosen entry before the caller reads it.
            Engine.Run(3);
        }
        return Find<CharacterMenu>();
    }

    [Fact]
    public void BuyingACharacterChargesEquipsAndIsKeptAfterARestart()
    {
        // 3000 coins less the 1,000 price leaves the 2000 checked after buying.
        GamePrefs.Coins = 3000;
        CharacterMenu menu = OpenCharacters("Monkey");
        Assert.Equal("1,000", menu.costText.text);
        Click("SelectBuyButton");

        Assert.Equal(2000, GamePrefs.Coins);
        Assert.Equal("EQUIPPED", menu.selectedText.text);
        // Equipping swaps the player's skeleton data to the bought character's.
        Assert.Equal("MONKEY_SkeletonData", Find<PlayerController>().skel.skeletonDataAsset.name);

        Engine.Quit();
        Engine.Reset();
        // Opened with no selection after the restart, the menu shows Monkey as equipped, so the
        // purchase and the choice were saved.
        menu = OpenCharacters();
        Assert.Equal("Monkey", menu.characterName.text);
        Assert.Equal("EQUIPPED", menu.selectedText.text);
        NoErrors();
    }

    [Fact]
    public void TooFewCoinsShowThePopupWithPacksCoveringTheShortfall()
    {
        GamePrefs.Coins = 2000;
        OpenCharacters("Horse");
        Click("SelectBuyButton");

        // Every pack offered must give at least 3000 coins in its first reward, and neither the
        // coins nor the unlock change.
        Assert.All(Find<NotEnoughCurrency>().avaiableItems, item => Assert.True(item.rewards[0].value >= 3000));
        Assert.Equal(2000, GamePrefs.Coins);
        Assert.False(CharacterUnlockPrefs.GetCharacterUnlocked(CharacterList.Type.HORSE));
        NoErrors();
    }

    [Fact]
    public void TheEventCharacterShowsItsCountdownAndCollectablesInTheMenuAndWhatsNew()
    {
        CharacterMenu menu = OpenCharacters("Santa");
        // 0/50 means no collectables yet of the 50 needed, while the selected label shows the
        // price.
        Assert.Equal("0/50", menu.collectablesText.text);
        Assert.Equal("$1.99", menu.selectedText.text);
        // The countdown is days then hh:mm:ss, e.g. "3 Days 04:05:06".
        Assert.Matches(@"^\d+ Days \d\d:\d\d:\d\d$", menu.timeRemainingText.text);

        Click("BackButton");
        Click("WhatsNewButton");
        Engine.Run(3);
        Assert.Equal("0/50", Find<WhatsNewPopup>().collectablesText.text);
        Assert.Matches(@"^\d+ Days", Find<WhatsNewPopup>().timeRemainingTxt.text);

        // Without a purchase there is no price, and the last selection's label is hidden.
        Character santa = CharacterData.Instance.Characters[(int)CharacterList.Type.SANTA];
        // santa is shared data, so the finally block puts hasIAP back for other tests.
        santa.hasIAP = false;
        try
        {
            Engine.Quit();
            Engine.Reset();
            Assert.False(OpenCharacters("Santa").selectedText.gameObject.activeSelf);
        }
        finally
        {
            santa.hasIAP = true;
        }
        NoErrors();
    }

    [Fact]
    public void TheEventCharacterIsListedOnlyWhileItsEventRunsOrOnceUnlockedByCollectables()
    {
        Character santa = CharacterData.Instance.Characters[(int)CharacterList.Type.SANTA];
        DateTime end = santa.eventData.endDate;
        // True when any LayoutElement is named Santa, that is, when the roster holds a Santa
        // entry.
        Func<bool> listed = () => UnityEngine.Object.FindObjectsOfType<LayoutElement>().Any(e => e.name == "Santa");
        try
        {
            // The countdown's end takes the open roster's last entry away.
            OpenCharacters("Santa");
            Assert.True(listed());
            // An end of now makes the countdown expire within the 60 frames run next.
            santa.eventData.endDate = DateTime.Now;
            Engine.Run(60);
            Assert.False(listed());

            // An event that ended a day ago keeps Santa out of a freshly opened roster.
            santa.eventData.endDate = DateTime.Now.AddDays(-1);
            Engine.Quit();
            Engine.Reset();
            OpenCharacters();
            Assert.False(listed());

            // 49 of 50 does not unlock; 50 does, and an unlocked Santa is listed even after its
            // event ended.
            CharacterUnlockPrefs.SetCharacterCollectableCount(CharacterList.Type.SANTA, 49);
            Assert.False(CharacterUnlockPrefs.GetCharacterUnlocked(CharacterList.Type.SANTA));
            CharacterUnlockPrefs.SetCharacterCollectableCount(CharacterList.Type.SANTA, 50);
            Engine.Quit();
            Engine.Reset();
            OpenCharacters();
            Assert.True(listed());
        }
        finally
        {
            santa.eventData.endDate = end;
        }
    }

    [Fact]
    public void EventCollectablesPickedUpInARunCountTowardTheEventCharacterUntilItUnlocks()
    {
        GamePrefs.FirstPlayThrough = false;
        // Starting at 48 takes two pickups: the first shows 49/50, the second unlocks Santa.
        CharacterUnlockPrefs.SetCharacterCollectableCount(CharacterList.Type.SANTA, 48);
        StartGame();
        Tap();
        Notification notification = Find<Notification>();
        // Polls 20 frames at a time, up to 100 times (2000 frames), until the notification shows
        // 49/50; the assertion after it checks the saved count, whether or not the loop found the
        // text.
        for (int i = 0; i < 100 && notification.collectableTxt.text != "49/50"; i++)
        {
            Engine.Run(20);
        }
        Assert.Equal(49, CharacterUnlockPrefs.GetCharacterCollectableCount(CharacterList.Type.SANTA));

        // Waits the same way for the unlock notice naming Santa; the count then stays at 50.
        for (int i = 0; i < 100 && notification.characterUnlockTxt.text != "Santa"; i++)
        {
            Engine.Run(20);
        }
        Assert.True(CharacterUnlockPrefs.GetCharacterUnlocked(CharacterList.Type.SANTA));
        Assert.Equal(50, CharacterUnlockPrefs.GetCharacterCollectableCount(CharacterList.Type.SANTA));
        NoErrors();
    }

    [Fact]
    public void UpgradeLevelsAreBoughtUpToSixThenShownCompleted()
    {
        // The first level costs 250 (15900 to 15650); all six levels cost 15750, leaving 150.
        GamePrefs.Coins = 15900;
        StartGame();
        Click("UpgradesButton");
        Engine.Run(5);
        // Takes the first upgrade display and treats it as BOOST's, whose fields are checked
        // below.
        UpgradeItemDisplay boost = Find<UpgradesMenu>().GetComponentsInChildren<UpgradeItemDisplay>()[0];

        Click("UpgradeBOOSTButton");
        Assert.Equal(15650, GamePrefs.Coins);
        Assert.Equal("500", boost.cost.text);
        Assert.True(boost.upgradeSlots[0].gameObject.activeSelf);

        for (int i = 0; i < 5; i++)
        {
            Click("UpgradeBOOSTButton");
        }
        Assert.Equal(150, GamePrefs.Coins);
        Assert.True(boost.completedTxt.activeSelf);
        Assert.False(boost.upgradeButton.gameObject.activeSelf);
        Assert.False(boost.cost.gameObject.activeInHierarchy);
        // Setting 7 reads back as 6, so stored levels are capped at six.
        UpgradePrefs.SetUpgradeValue(PowerupObject.ItemType.BOOST, 7);
        Assert.Equal(6, UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.BOOST));

        // The 150 coins left do not cover the magnet, so the not-enough popup opens and its level
        // stays 0.
        Click("UpgradeMAGNETButton");
        Assert.NotNull(Find<NotEnoughCurrency>());
        Assert.Equal(0, UpgradePrefs.GetUpgradeValue(PowerupObject.ItemType.MAGNET));
        NoErrors();
    }
}
