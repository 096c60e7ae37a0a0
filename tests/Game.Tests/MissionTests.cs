/*
 * Tests missions through MissionManager and MissionPrefs: a one-run distance goal completed during
 * and after a run, skipping missions for coins and the rank that follows, cumulative coin progress
 * across runs, and mission sets that loop past the top rank. Progress kept in MissionPrefs is what
 * the menus display, so most tests read both.
 */
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
    private static MissionsMenu OpenMissions()
    {
        StartGame();
        Click("MissionsButton");
        // 100 frames let the menu open before its texts are read.
        Engine.Run(100);
        return Find<MissionsMenu>();
    }

    [Fact]
    public void ARunReachingAOneRunGoalCompletesItOnTheGameOverScreen()
    {
        GamePrefs.FirstPlayThrough = false;
        GamePrefs.ScoreBest = 1000000;
        StartGame();
        Tap();
        // Runs up to 100 batches of 20 frames and stops once the run has covered 100 m. The huge
        // best score keeps the end on the game-over screen.
        for (int i = 0; i < 100 && GameController.DistanceInCurrentGame < 100f; i++)
        {
            Engine.Run(20);
        }
        PlayerController.ActiveControls = false;
        Engine.Run(300);

        Assert.Equal("GameOverMenu", OpenMenu.name);
        Assert.True(MissionPrefs.GetMissionCompleted(0));
        Assert.Equal("Reach 100m in one run", Find<Notification>().missionName.text);
        MenuMissionDisplay row = Find<MissionSetDisplay>().missions[0];
        Assert.True(row.tick.gameObject.activeSelf);
        Assert.Equal("100/100", row.progressText.text);
        NoErrors();
    }

    [Fact]
    public void SkippingChargesOnceEachAndThreeSkipsRaiseTheRank()
    {
        GamePrefs.Coins = 1000;
        MissionsMenu menu = OpenMissions();
        Assert.Equal("ROOKIE", menu.rankName.text);
        Assert.Equal("x1", menu.currentRank.text);
        Assert.Equal("0/20", menu.missionSet.missions[1].progressText.text);

        Click("SkipMission0Button");
        // Each skip costs 250: 1000 coins become 750 after the first and 250 after three. The
        // three completions raise the rank from ROOKIE to HOPPER.
        Assert.Equal("250", Find<SkipMissionPopup>().costTxt.text);
        Click("SkipButton");
        Engine.Run(100);
        Assert.Equal(750, GamePrefs.Coins);
        Assert.True(MissionPrefs.GetMissionCompleted(0));
        Assert.Equal("1/3", menu.rankProgress.text);

        Click("SkipMission1Button");
        Click("SkipButton");
        Engine.Run(100);
        Click("SkipMission2Button");
        Click("SkipButton");
        Engine.Run(200);

        Assert.Equal(250, GamePrefs.Coins);
        Assert.Equal(2, MissionPrefs.Rank);
        Assert.Equal("HOPPER", menu.rankName.text);
        Assert.Equal("1", menu.achivements.text);
        Assert.Equal("3", menu.missionCompleted.text);
        NoErrors();
    }

    [Fact]
    public void ASkipWithTooFewCoinsShowsThePopupAndCompletesNothing()
    {
        GamePrefs.Coins = 100;
        OpenMissions();

        // 100 coins is below the 250 cost, so only the not-enough popup appears, and coins and the
        // mission stay unchanged.
        Click("SkipMission0Button");
        Click("SkipButton");

        Assert.NotNull(Find<NotEnoughCurrency>());
        Assert.Equal(100, GamePrefs.Coins);
        Assert.False(MissionPrefs.GetMissionCompleted(0));
        NoErrors();
    }

    [Fact]
    public void ARunCompletesItsGoalWhileRunningAndAddsItsCoinsOnce()
    {
        GamePrefs.FirstPlayThrough = false;
        GamePrefs.ScoreBest = 1000000;
        MissionPrefs.SetMissionProgress(1, 5);
        StartGame();
        Tap();
        Notification notification = Find<Notification>();
        // Stops when the notification names the distance goal. The HUD still being open shows the
        // goal was completed during the run.
        for (int i = 0; i < 100 && notification.missionName.text != "Reach 100m in one run"; i++)
        {
            Engine.Run(20);
        }
        Assert.Equal("HUDMenu", OpenMenu.name);
        Assert.True(MissionPrefs.GetMissionCompleted(0));

        PlayerController.ActiveControls = false;
        Engine.Run(300);
        // Mission 1 counts coins on top of the 5 already saved, and the run's coins must be added
        // exactly once.
        int progress = 5 + MissionTrackingVars.Coins;
        Assert.Equal(progress, MissionPrefs.GetMissionProgress(1));
        Assert.Equal(progress + "/20", Find<MissionSetDisplay>().missions[1].progressText.text);
        NoErrors();
    }

    [Fact]
    public void CumulativeMissionsAddThisRunUntilItIsSavedAndOneRunOnesReadOnlyThisRun()
    {
        MissionManager manager = MissionManager.Instance;
        // Worked through: distance 99 leaves the 100 m goal open. After saving, distance 100
        // completes it on the next frame, while mission 1 stands at 5 plus 10, so 15 of 20. A new
        // run with 5 more coins brings it to 20, and StartTrackingMissions completes it at once.
        MissionPrefs.SetMissionProgress(1, 5);
        MissionTrackingVars.Distance = 99;
        MissionTrackingVars.Coins = 10;
        manager.StartTrackingMissions(true);
        Assert.False(MissionPrefs.GetMissionCompleted(0));

        manager.SaveMissionProgress();
        MissionTrackingVars.Distance = 100;
        Engine.Step();
        Assert.True(MissionPrefs.GetMissionCompleted(0));
        Assert.False(MissionPrefs.GetMissionCompleted(1));
        Assert.Equal(15, MissionPrefs.GetMissionProgress(1));

        MissionTrackingVars.Reset();
        MissionTrackingVars.Coins = 5;
        manager.StartTrackingMissions(true);
        Assert.True(MissionPrefs.GetMissionCompleted(1));
    }

    [Fact]
    public void LoopedSetsFollowTheStandardOnesAndKeepTheTopRank()
    {
        MissionPrefs.CurrentMissionSetID = 2;
        MissionPrefs.Rank = 3;
        StartGame();
        MissionManager manager = MissionManager.Instance;

        // From set 2 at rank 3, completing switches to the looped sets, starting again at 0, and
        // raises the rank to 4, Legend. Later completions stay at set 0 and rank 4, and the call
        // with true first shows the looped-set notification.
        manager.CompleteMissionSet(false, false);
        Assert.False(MissionPrefs.IsStandardMissionSet);
        Assert.Equal(0, MissionPrefs.CurrentMissionSetID);
        Assert.Equal(4, MissionPrefs.Rank);
        Assert.Equal("Legend", manager.CurrentMissionSet.rankName);

        manager.CompleteMissionSet(false, false);
        manager.CompleteMissionSet(true, false);
        Engine.Run(2);
        Assert.True(Find<Notification>().missionSetLoopedCompletedObj.activeSelf);
        Assert.Equal(0, MissionPrefs.CurrentMissionSetID);
        Assert.Equal(4, MissionPrefs.Rank);
        // Each of the three completions is recorded in completedList.
        Assert.Equal(3, manager.completedList.Count);
    }
}
