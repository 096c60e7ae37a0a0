/*
 * Tests the daily word and daily gems through DailyTaskManager and DailyTaskData: letters from a
 * spawn point, their pickup and display, the last-letter reward, word changes and streaks after a
 * reset, and the daily gem cap. SpawnFromLetterPoint lets a test see what a letter spawn point
 * yields in the manager's current state: a letter while the word is unfinished, a gem once every
 * letter is taken.
 */
using System;
using System.Linq;
using Dailys;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DailyTests : GameTest
{
    /// <summary>
    /// The y of -3.25 picks out the object this chunk placed from anything the level laid. One Step
    /// lets the chunk place it, and First throws if neither a letter nor a gem appeared there.
    /// </summary>
    private static MapObject SpawnFromLetterPoint()
    {
        Chunk chunk = new GameObject("Chunk").AddComponent<Chunk>();
        chunk.objectData = new[] { new ObjectJSONData { type = ObjectType.Letter_Spawn, position = new Vector3(0f, -3.25f, 0f) } };
        Engine.Step();
        return UnityEngine.Object.FindObjectsOfType<MapObject>().First(o => o.transform.position.y == -3.25f && (o is LetterObject || o is GemCollectableObject));
    }

    [Fact]
    public void LettersSpawnInOrderAndPickingThemUpLightsTheWord()
    {
        GamePrefs.FirstPlayThrough = false;
        StartGame();
        Engine.Run(50);
        string word = DailyTaskManager.Manager.CurrentWord;
        PlayerController player = Find<PlayerController>();

        // Each pass must find the letter at index i of the word, which shows letters come in
        // order; the sprite's name is the letter itself.
        for (int i = 0; i < 2; i++)
        {
            // A letter the start chunk placed counts as missed, so this spawn point places it again.
            DailyTaskManager.Manager.DeletedLetter();
            MapObject letter = SpawnFromLetterPoint();
            Assert.Equal(word[i].ToString(), letter.GetComponent<SpriteRenderer>().sprite.name);
            letter.RunCollisionFromManager(player);
            Engine.Run(5);
        }

        // Two pickups move the index from 0 to 2. In the missions menu the second letter image is
        // then fully opaque and the third still dimmed to 0.15 alpha.
        Assert.Equal(2, DailyTaskData.CurrentLetterIndex);
        Assert.True(Find<Notification>().dailyWordObj.activeSelf);
        Click("MissionsButton");
        Engine.Run(5);
        Image[] letters = Find<MissionsMenu>().dailyWord.wordContainer.GetComponentsInChildren<Image>();
        Assert.Equal(1f, letters[1].color.a);
        Assert.Equal(0.15f, letters[2].color.a);
        NoErrors();
    }

    [Fact]
    public void TheLastLetterPaysTheStreakDaysReward()
    {
        // The index sits on the last letter, so one CollectedLetter finishes the word. With a
        // streak of 3 and no gems, that leaves exactly 1 gem, counts the daily task and stops
        // further letters.
        string word = DailyTaskManager.Manager.CurrentWord;
        DailyTaskData.CurrentLetterIndex = word.Length - 1;
        DailyTaskData.StreakCount = 3;
        GamePrefs.Gems = 0;

        DailyTaskManager.Manager.CollectedLetter(0f);

        Assert.Equal(1, GamePrefs.Gems);
        Assert.Equal(1, MissionTrackingVars.Complete_Daily_Task);
        Assert.False(DailyTaskManager.Manager.ShouldSpawnLetter());
    }

    [Fact]
    public void AGemPickedUpInARunShowsInTheGameOverGems()
    {
        GamePrefs.FirstPlayThrough = false;
        GamePrefs.ScoreBest = 1000000;
        // An index equal to the word's length means every letter is taken, so the spawn point must
        // give a gem. A best score no run reaches keeps the end on the game-over screen.
        DailyTaskData.CurrentLetterIndex = DailyTaskManager.Manager.CurrentWord.Length;
        UnityEngine.Random.InitState(1);
        StartGame();
        Tap();
        int gems = GamePrefs.Gems;

        MapObject gem = SpawnFromLetterPoint();
        Assert.IsType<GemCollectableObject>(gem);
        gem.RunCollisionFromManager(Find<PlayerController>());
        Engine.Run(5);
        Assert.True(Find<Notification>().gemFoundObj.activeSelf);
        // With controls off the run ends within 300 frames; the gem is then counted once in the
        // prefs and shown as 1.
        PlayerController.ActiveControls = false;
        Engine.Run(300);

        Assert.Equal(gems + 1, GamePrefs.Gems);
        Assert.Equal("1", Find<GameOverMenu>().gemTxt.text);
        NoErrors();
    }

    [Fact]
    public void ANewWordComesAfterTheResetAndTheStreakFollowsTheDates()
    {
        DailyTaskManager manager = DailyTaskManager.Manager;
        DateTime today = DateTime.Now.Date;

        // Completed yesterday, streak begun the day before: kept, day 3.
        DailyTaskData.SaveDailyData("JUMP", 2, 4, today.AddDays(-2));
        // After each reset time at or before now, CurrentWord gives the next word, in the order
        // BOUNCE, CLOUD, STAR after JUMP.
        DailyTaskData.TimeOfReset = today;
        Assert.Equal("BOUNCE", manager.CurrentWord);
        Assert.Equal(3, DailyTaskData.StreakCount);

        // Not completed: broken.
        DailyTaskData.TimeOfReset = DateTime.Now.AddMinutes(-1);
        Assert.Equal("CLOUD", manager.CurrentWord);
        Assert.Equal(1, DailyTaskData.StreakCount);

        // Completed, but more than a day ago: broken.
        DailyTaskData.SaveDailyData("CLOUD", 4, 5, today.AddDays(-5));
        DailyTaskData.TimeOfReset = today.AddDays(-2);
        Assert.Equal("STAR", manager.CurrentWord);
        Assert.Equal(1, DailyTaskData.StreakCount);
    }

    [Fact]
    public void NoMoreGemsSpawnThanTheDayAllowsAndALostGemIsGivenBack()
    {
        DailyTaskManager manager = DailyTaskManager.Manager;
        for (int i = 0; i < GameConstants.MAX_GEMS_PER_DAY; i++)
        {
            Assert.True(manager.CanSpawnGem());
            manager.SpawnedGem();
        }
        Assert.False(manager.CanSpawnGem());

        manager.DeletedGem();
        Assert.True(manager.CanSpawnGem());

        // Moving the day's start back a full day makes the next spawn begin a new count, so the
        // counter reads 1 rather than continuing.
        GamePrefs.DailyGemRewardStartTime = DateTime.Now.AddDays(-1);
        manager.SpawnedGem();
        Assert.Equal(1, GamePrefs.DailyGemRewardCounter);
    }
}
