/*
 * Drives the game through the test engine and checks what happens when a run ends. Most tests
 * clear the first play-through flag so the tutorial is skipped, start a game, and end the run with
 * RunAndDie. RunAndDie taps to start, runs frames, takes an object from the coin pool at the
 * player's centre, steps once, kills the player by collision, then runs 60 frames so the
 * end-of-run menus can open. The tests then check saved prefs, mission progress and the menus'
 * text. The tutorial test instead feeds taps and held touches until the tutorial hands over to
 * normal play.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Issue 7: what follows a run (saves, high score, tally, rewards, retry) and the tutorial.
/// </summary>
public class AfterRunTests : GameTest
{
    /// <summary>
    /// Calls Find on each access rather than caching, so it returns whatever player the game holds
    /// at that moment, including after a retry.
    /// </summary>
    private static PlayerController Player
    {
        get { return Find<PlayerController>(); }
    }

    /// <summary>
    /// frames sets how long the run lasts before the death; the retry test uses 50 for its second
    /// run.
    /// </summary>
    private static void RunAndDie(int frames = 100)
    {
        Tap(400f);
        Engine.Run(frames);
        EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.COINS, Player.CentrePosition);
        // The single step between placing the pooled object and the kill gives the game one frame
        // to react to it before the run ends.
        Engine.Step();
        Player.KillPlayerFromCollision();
        Engine.Run(60);
    }

    private static void StartWithoutTutorial()
    {
        // The flag must be cleared before StartGame; the tutorial test leaves it set and expects
        // tutorialActive.
        GamePrefs.FirstPlayThrough = false;
        StartGame();
    }

    [Fact]
    public void DeathSavesThenShowsHighScoreThenTheTally()
    {
        StartWithoutTutorial();
        RunAndDie();
        // Read after the death, so it is the final score that the saves and the tally are checked
        // against.
        int score = ScoreManager.Score;
        // The high-score menu comes first because this run beats an empty best; when the best is
        // higher, the game goes straight to GameOverMenu.
        Assert.IsType<HighScoreMenu>(OpenMenu);
        Assert.Equal(score, GamePrefs.ScoreBest);
        Assert.Equal(1, GamePrefs.GamesPlayed);
        Assert.Equal(GameController.DistanceInCurrentGame, GamePrefs.DistanceBest);
        // With one game played, the total distance equals the best.
        Assert.Equal(GamePrefs.DistanceBest, GamePrefs.DistanceTotal);

        Tap();
        // The tap leaves the high-score menu, and 300 frames give the tally time to reach its
        // final values.
        Engine.Run(300);
        GameOverMenu menu = Assert.IsType<GameOverMenu>(OpenMenu);
        // n0 adds thousands separators and drops decimals, e.g. 12345 shows as 12,345 in an
        // English culture; the height is cut to an int first, so 123.9 shows as 123m.
        Assert.Equal(score.ToString("n0"), menu.scoreTxt.text);
        Assert.Equal(((int)GamePrefs.DistanceLast).ToString("n0") + "m", menu.heightTxt.text);
        Assert.Equal(GameController.CoinsInCurrentGame.ToString("n0"), menu.coinTxt.text);
        Assert.True(menu.justCoinsPannel.activeSelf);
        Assert.False(menu.coinsGemsPannel.activeSelf);
        Assert.True(menu.freeGemsCoinsBtn.freeGemsObj.activeSelf);
        Assert.False(menu.freeGemsCoinsBtn.freeCoinsObj.activeSelf);
        Assert.True(menu.starterPackPromo.gameObject.activeSelf);
        Assert.True(menu.carousel.itemContainerRectTransform.childCount > 3);
        Assert.True(menu.missionSet.gameObject.activeInHierarchy);
        NoErrors();
    }

    [Fact]
    public void SkipTapStopsTheTallyAtItsFinalValues()
    {
        StartWithoutTutorial();
        RunAndDie();
        Tap();
        Engine.Run(10);
        GameOverMenu menu = Find<GameOverMenu>();
        // After only 10 frames the tally is still counting, so the text differs from the final
        // score; without this the skip would prove nothing.
        Assert.NotEqual(ScoreManager.Score.ToString("n0"), menu.scoreTxt.text);
        Click("SkipTallyButton");
        Assert.False(menu.hackyFullScreenBtn.gameObject.activeSelf);

        // No tally goes on counting after the skip.
        Engine.Run(200);
        Assert.Equal(ScoreManager.Score.ToString("n0"), menu.scoreTxt.text);
        Assert.Equal(GameController.CoinsInCurrentGame.ToString("n0"), menu.coinTxt.text);
        Assert.Equal(GameController.CoinsInCurrentGame.ToString("n0"), menu.coinTxt2.text);
    }

    [Fact]
    public void BestIsKeptWhenALaterRunIsLower()
    {
        // Seeded above anything this short run can reach, so neither best may change.
        GamePrefs.ScoreBest = 100000;
        GamePrefs.DistanceBest = 5000f;
        StartWithoutTutorial();
        RunAndDie();
        Assert.IsType<GameOverMenu>(OpenMenu);
        Assert.Equal(100000, GamePrefs.ScoreBest);
        Assert.Equal(5000f, GamePrefs.DistanceBest);
        // DistanceLast is written even when the best is kept.
        Assert.Equal(GameController.DistanceInCurrentGame, GamePrefs.DistanceLast);
    }

    [Fact]
    public void RetryStartsASecondRunFromTheGroundAndAddsCumulativeMissionProgress()
    {
        StartWithoutTutorial();
        RunAndDie();
        // Rookie: distance in one run (slot 0), coins over runs (slot 1).
        Assert.Equal(0, MissionPrefs.GetMissionProgress(0));
        int coins = GameController.CoinsInCurrentGame;
        Assert.Equal(coins, MissionPrefs.GetMissionProgress(1));
        Tap();
        Engine.Run(10);
        Click("RetryButton");
        Engine.Run(5);
        // Retry returns to the title menu rather than straight into play, with the player back at
        // its start height (to 2 decimal places) and the score at zero.
        Assert.Equal("TitleMenu", OpenMenu.name);
        Assert.Equal(Player.StartPosY, Player.transform.position.y, 2);
        Assert.Equal(0, ScoreManager.Score);

        RunAndDie(50);
        // Over 10 shows that the second run moved; the coins mission then holds the sum of both
        // runs' coins, and GamesPlayed reaches 2.
        Assert.True(GameController.DistanceInCurrentGame > 10f);
        Assert.Equal(coins + GameController.CoinsInCurrentGame, MissionPrefs.GetMissionProgress(1));
        Assert.Equal(2, GamePrefs.GamesPlayed);
        NoErrors();
    }

    [Fact]
    public void TutorialRunsOnTheFirstPlayThroughIntoNormalPlay()
    {
        // FirstPlayThrough is left set, so the tutorial starts.
        StartGame();
        Assert.True(GamePrefs.tutorialActive);
        Tap(400f);
        Engine.Run(60);
        // 160 and 480 lie in the left and right halves of the 640-pixel-wide screen.
        Hold(160f, 40);
        Hold(480f, 40);
        Tap(400f);
        Engine.Run(120);
        Assert.Equal(4, GameController.CoinsInCurrentGame);
        Tap(400f);
        Engine.Run(120);
        Hold(480f, 40);
        Engine.Run(120);
        Assert.Equal(1, MissionTrackingVars.Enemies_Killed);
        Tap(400f);
        Engine.Run(120);
        Tap(400f);
        Engine.Run(200);
        // The tap on endMessage ends the tutorial and clears both flags at once; 60 frames later
        // controls are on and a Chunk exists.
        Assert.Equal(PlayerController.tutorialState.endMessage, Player.currentTutorialstate);
        Tap(400f);
        Assert.False(GamePrefs.tutorialActive);
        Assert.False(GamePrefs.FirstPlayThrough);
        Engine.Run(60);
        Assert.True(PlayerController.ActiveControls);
        Assert.NotNull(GameObject.FindObjectOfType<Chunk>());
        NoErrors();
    }

    /// <summary>
    /// Holds a touch at height 480, the middle of the 960-pixel screen, for the given frames,
    /// releases it, then runs 60 more frames before the next input.
    /// </summary>
    private static void Hold(float x, int frames)
    {
        int touch = Input.AddTouch(new Vector2(x, 480f));
        Engine.Run(frames);
        Input.EndTouch(touch);
        Engine.Run(60);
    }
}
