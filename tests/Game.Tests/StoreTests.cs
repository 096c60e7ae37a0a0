/*
 * Drives the store and achievements through the running game: buying packs with the store's paid
 * answer off and on, picking packs for a currency shortfall, and playing runs to check achievement
 * progress, what is reported to game services and what survives a restart.
 */
using System;
using System.Linq;
using IAPs;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Starts the game, opens the store from the title and returns the first listed pack of the
    /// given type; First throws if that type is not listed.
    /// </summary>
    private static BaseIAP OpenStoreAt(IAPEnumType type)
    {
        StartGame();
        Click("StoreButton");
        Engine.Run(3);
        return Find<IAPMenu>().GetComponentsInChildren<BaseIAP>().First(i => i.type == type);
    }

    [Fact]
    public void TheStoreListsThePacksWithPricesAndAnUnpaidBuyGrantsNothing()
    {
        BaseIAP pack = OpenStoreAt(IAPEnumType.Coin_Pack_2);
        int coins = GamePrefs.Coins;

        Assert.Equal("$1.99", pack.priceText.text);
        Assert.Equal(9, Find<IAPMenu>().GetComponentsInChildren<IAPCurrency>().Length);
        // The store does not answer paid here, so the click must leave coins, the purchase record
        // and the popup untouched.
        Click("BuyCoin_Pack_2Button");

        Assert.Equal(coins, GamePrefs.Coins);
        Assert.False(IAPPrefs.HasPurchasedIAP("coin_pack_2"));
        Assert.False(MenuManager.IsPopupActive());
        NoErrors();
    }

    [Fact]
    public void APaidPurchaseGrantsThePackAndShowsThePopup()
    {
        BaseIAP pack = OpenStoreAt(IAPEnumType.Gem_Pack_1);
        int gems = GamePrefs.Gems;
        bool ran = false;
        pack.onPurchaseFunc = () => ran = true;
        StoreService.AnswerPaidForTests = true;
        try
        {
            Click("BuyGem_Pack_1Button");
        }
        finally
        {
            // The flag is static, so it is reset in finally to keep a failing click from leaving
            // later tests with paid purchases.
            StoreService.AnswerPaidForTests = false;
        }

        // Gem_Pack_1 must add 10 gems, record its purchase, run its callback and open the received
        // popup.
        Assert.Equal(gems + 10, GamePrefs.Gems);
        Assert.True(IAPPrefs.HasPurchasedIAP("gem_pack_1"));
        Assert.True(ran);
        Assert.NotNull(Find<RecievedPopup>());
        NoErrors();
    }

    [Fact]
    public void TheShortfallPicksThePacksThatCoverItOrThrowsWhenTooFewDo()
    {
        StartGame();
        // The search starts at the menu manager's parent and includes inactive objects, so the
        // popup is found even while hidden.
        NotEnoughCurrency popup = Find<MenuManager>().transform.parent.GetComponentsInChildren<NotEnoughCurrency>(true)[0];

        // For a 2000-coin shortfall, Coin_Pack_2 then Coin_Pack_3 must be the first packs listed.
        popup.InitForCurrencyType(Consumables.Currency.COINS, 2000);
        Assert.Equal(IAPEnumType.Coin_Pack_2, popup.avaiableItems[0].type);
        Assert.Equal(IAPEnumType.Coin_Pack_3, popup.avaiableItems[1].type);

        // 20000 coins is more than the packs cover, so InitForCurrencyType must throw.
        Assert.Throws<ArgumentException>(() => popup.InitForCurrencyType(Consumables.Currency.COINS, 20000));
    }

    [Fact]
    public void RunsWithKillsAndDeathsAdvanceAndSaveTheAchievements()
    {
        AVAchievementManager achievements = AVAchievementManager.Instance;
        Assert.Equal(7, achievements.AchievementList.Count);
        Assert.Equal(2, AVLeaderboardManager.Instance.LeaderboardList.Count);
        GamePrefs.FirstPlayThrough = false;
        GamePrefs.ScoreBest = 1000000;
        StartGame();
        for (int run = 0; run < 3; run++)
        {
            // Each pass taps to start a run and adds two kills, then turns controls off and waits
            // so that the run ends in a death before Retry starts the next run.
            Tap();
            Engine.Run(20);
            achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Kill_Enemies, 1f);
            achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Kill_Enemies, 1f);
            PlayerController.ActiveControls = false;
            Engine.Run(300);
            Click("RetryButton");
            Engine.Run(5);
        }

        // Three deaths complete Try Again, which must be unlocked in game services and counted
        // once in the saved achievement count.
        AVAchievementID tryAgain = achievements.AchievementList.First(a => a.Name == "Try Again");
        Assert.True(tryAgain.IsComplete);
        Assert.Contains(tryAgain, PluginInterface.GameServicesInstance.UnlockedAchievements);
        Assert.Equal(1, GamePrefs.AchivementCount);
        // Stomper: 10 kills in 5 steps of 2, so 6 kills report 3 steps.
        Assert.Equal(3, PluginInterface.GameServicesInstance.Increments.Where(i => ((AVAchievementID)i.achievement).Name == "Stomper").Sum(i => i.steps));

        // Quitting and resetting the engine gives a fresh manager, so Stomper's 6 progress and 3
        // steps must come from saved data.
        Engine.Quit();
        Engine.Reset();
        AVAchievementID stomper = AVAchievementManager.Instance.AchievementList.First(a => a.Name == "Stomper");
        Assert.Equal(6f, stomper.Progress);
        Assert.Equal(3, stomper.Steps);
    }

    [Fact]
    public void OneRunAchievementsStartAgainEachRunUnlessDone()
    {
        AVAchievementManager achievements = AVAchievementManager.Instance;
        // One completing does not keep the progress from the next of its type.
        achievements.AchievementList.Insert(0, new AVAchievementID { Name = "Near", Type = AVAchievementID.AchievementType.Distance, Goal = 100f, OneRun = true });
        // The 200 distance feeds both Near and Sky High.
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Distance, 200f);
        Assert.True(achievements.AchievementList[0].IsComplete);
        Assert.Equal(200f, achievements.AchievementList.First(a => a.Name == "Sky High").Progress);
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Score, 2500f);
        // Resetting clears unfinished one-run progress such as Sky High's 200, while Big Scorer,
        // completed by the 2500 score, stays done.
        achievements.ResetOneRunAchievements();

        Assert.Equal(0f, achievements.AchievementList.First(a => a.Name == "Sky High").Progress);
        Assert.True(achievements.AchievementList.First(a => a.Name == "Big Scorer").IsComplete);
    }
}
