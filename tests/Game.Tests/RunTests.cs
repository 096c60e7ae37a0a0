/*
 * Plays runs from start to end: tapping to start, steering and wrapping, stomping enemies, dying
 * to a laser, collecting coins and powerups, powerup duration, score rules, pausing and the bubble
 * boost. Objects are taken straight from EasyObjectPool at or next to the player, so a pickup or
 * collision happens within the next frames rather than by chance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 6: a run from the tap that starts it to the death that ends it.
/// </summary>
public class RunTests : GameTest
{
    private static PlayerController Player
    {
        // Looked up on every access, so it is always the player of the current game.
        get { return Find<PlayerController>(); }
    }

    private static void StartRun(int frames = 20)
    {
        GamePrefs.FirstPlayThrough = false;
        StartGame();
        Tap(400f);
        Engine.Run(frames);
    }

    private static PowerupObject Powerup(PowerupObject.ItemType type)
    {
        // The powerup is placed at the player's centre and reset to hold only the given type.
        GameObject obj = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.POWERUP, Player.CentrePosition);
        PowerupObject powerup = obj.GetComponent<PowerupObject>();
        powerup.Reset(new PowerupJSON { types = new List<PowerupObject.ItemType> { type } }, 0, false, false);
        return powerup;
    }

    [Fact]
    public void TapStartsTheRunAndTheHudCountsIt()
    {
        GamePrefs.ScoreBest = 5;
        StartRun(200);
        Assert.IsType<HUDMenu>(OpenMenu);
        Assert.True(GameController.DistanceInCurrentGame > 20f);
        Assert.True(ScoreManager.Score > 20);
        // The HUD's score text must match the score ScoreManager holds.
        Assert.Equal(ScoreManager.Score.ToString(), Find<GameController>().scoreDisplay.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.True(Find<Notification>().highScoreText.text.Length > 0);
        // With no best distance yet the bar still fills.
        DistanceBar bar = Find<DistanceBar>();
        // The fill must be a finite height above its base size.
        Assert.True(float.IsFinite(bar.fill.sizeDelta.y) && bar.fill.sizeDelta.y > bar.baseSizeDeltaY);
        NoErrors();
    }

    [Fact]
    public void HeldTouchSteersAndWrapsAtTheEdge()
    {
        StartRun();
        // A touch held at x 100, left of the taps used to start runs, pushes the player past x -3
        // within 8 frames. Holding it longer carries the player off the edge, where the wrap is
        // counted.
        int touch = Input.AddTouch(new Vector2(100f, 480f));
        Engine.Run(8);
        Assert.True(Player.transform.position.x < -3f);
        Engine.Run(20);
        Input.EndTouch(touch);
        Assert.True(MissionTrackingVars.Gone_Offscreen > 0);
    }

    [Fact]
    public void StompedEnemyDiesAndBouncesThePlayer()
    {
        StartRun(40);
        // Waits until the player is falling, then places an enemy 0.9 below its feet so the next
        // frames land on it from above.
        while (Player.RigidBody.velocity.y > -1f)
        {
            Engine.Step();
        }
        Vector3 feet = Player.transform.position;
        EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.ENEMY, new Vector3(feet.x, feet.y - 0.9f, 0f));
        Engine.Run(10);
        Assert.Equal(1, MissionTrackingVars.Enemies_Killed);
        Assert.True(Player.RigidBody.velocity.y > 0f);
        Assert.True(PlayerController.ActiveControls);
    }

    [Fact]
    public void EnemyOrLaserHitEndsTheRun()
    {
        StartRun();
        GameObject laser = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.LASER, Vector3.zero);
        // The laser's trigger is called directly with the player's collider, so the death happens
        // at once, without a frame.
        laser.GetComponentInChildren<LaserObjectCollision>().OnTriggerEnter2D(Player.GetComponent<Collider2D>());
        Assert.False(PlayerController.ActiveControls);
        Assert.Equal(1, MissionTrackingVars.Death);
        Engine.Run(100);
        Assert.IsType<HighScoreMenu>(OpenMenu);
        NoErrors();
    }

    [Fact]
    public void CoinsAndPowerupsNearThePlayerArePickedUp()
    {
        StartRun();
        EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.COINS, Player.CentrePosition);
        // The coin and the duo-coins powerup both sit on the player, so one step collects them.
        // The first coin counts 1; the next, with doubling on, adds 2 for a total of 3.
        Powerup(PowerupObject.ItemType.DUO_COINS);
        Engine.Step();
        Assert.Equal(1, GameController.CoinsInCurrentGame);
        Assert.Equal(1, GamePrefs.Coins);
        Assert.True(Player.DoubleCollectables);
        PowerupTimer timer = System.Array.Find(Find<HUDMenu>().timers, t => t.Active);
        Assert.Equal(PowerupObject.ItemType.DUO_COINS, timer.Type);
        EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.COINS, Player.CentrePosition);
        Engine.Step();
        Assert.Equal(3, GameController.CoinsInCurrentGame);
    }

    [Fact]
    public void PowerupLastsTheDurationOfItsUpgradeLevel()
    {
        // At magnet level 2 the effect is still on after 590 frames and gone by 610, so its
        // duration lies between the two.
        UpgradePrefs.SetUpgradeValue(PowerupObject.ItemType.MAGNET, 2);
        StartGame();
        Powerup(PowerupObject.ItemType.MAGNET).RunCollisionFromManager(Player);
        Engine.Run(590);
        Assert.True(Player.MagnetActive);
        Engine.Run(20);
        Assert.False(Player.MagnetActive);
    }

    [Fact]
    public void ScoreDependsOnTypeDoubleScoreAndRank()
    {
        MissionPrefs.Rank = 2;
        ScoreManager.Reset();
        ScoreManager.IncrementScore(ScoreManager.ScoreType.COINS, 3f);
        // At rank 2, three coins score 60. With double score on, one enemy adds 400 and 5 distance
        // adds 20, for 480.
        Assert.Equal(60, ScoreManager.Score);
        ScoreManager.DoubleScoreActive = true;
        ScoreManager.IncrementScore(ScoreManager.ScoreType.ENEMIES, 1f);
        ScoreManager.IncrementScore(ScoreManager.ScoreType.DISTANCE, 5f);
        Assert.Equal(60 + 400 + 20, ScoreManager.Score);
    }

    [Fact]
    public void PauseAndResume()
    {
        StartRun();
        Click("PauseButton");
        Assert.IsType<PausedMenu>(OpenMenu);
        float y = Player.transform.position.y;
        Engine.Run(20);
        // While paused, the player does not move over 20 frames; five frames after resuming, it
        // has.
        Assert.Equal(y, Player.transform.position.y);
        Click("ResumeButton");
        Engine.Run(5);
        Assert.IsType<HUDMenu>(OpenMenu);
        Assert.NotEqual(y, Player.transform.position.y);
        NoErrors();
    }

    [Fact]
    public void BubbleButtonUsesABubbleOrOffersToBuyOne()
    {
        GamePrefs.Boosts = 1;
        StartRun();
        Click("BubbleButton");
        Assert.True(Player.bubbleActive);
        Assert.Equal(0, GamePrefs.Boosts);
        Engine.Run(200);
        Assert.False(Player.bubbleActive);

        // With no bubbles left, the button opens the buy popup. Buying fails with the starting
        // coins and succeeds once coins are set to 600, and using the bought bubble unpauses the
        // game.
        Click("BubbleButton");
        Assert.True(MenuManager.IsPopupActive());
        Assert.True(Find<BubbleBuyMenu>().IsOpen);
        Click("BuyBubbleButton");
        Assert.True(Find<NotEnoughCurrency>().IsOpen);
        MenuManager.ClosePopup();
        GamePrefs.Coins = 600;
        Click("BuyBubbleButton");
        Assert.Equal(1, GamePrefs.Boosts);
        Click("UseBubbleButton");
        Assert.True(Player.bubbleActive);
        Assert.False(GameStatics.Game_Paused);
        NoErrors();
    }

    [Fact]
    public void BubbleSavesOnlyWhileActive()
    {
        GamePrefs.Boosts = 1;
        StartRun();
        Click("BubbleButton");
        // Dropping the player below the bubble trigger with a bubble active revives it upward
        // once. The second drop, with the bubble used up, ends the run and the HUD closes.
        Player.RigidBody.position = new Vector2(0f, Triggers.BubbleTrigger - 1f);
        Engine.Step();
        Assert.Equal(1, MissionTrackingVars.Revive);
        Assert.True(Player.RigidBody.velocity.y > 0f);
        Assert.True(PlayerController.ActiveControls);

        Player.RigidBody.position = new Vector2(0f, Triggers.BubbleTrigger - 1f);
        Player.RigidBody.velocity = Vector2.zero;
        Engine.Run(100);
        Assert.Equal(1, MissionTrackingVars.Revive);
        Assert.IsNotType<HUDMenu>(OpenMenu);
    }
}
