using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Runs the game from the title through a run to game over and retry: starts the run on the
/// player's first touch, keeps distance, score and HUD, spawns chunks, picks up collectables near
/// the player, saves with the bubble, ends the run and stores its results. Also moves the
/// first play-through's tutorial on when the player taps.
/// </summary>
public class GameController : MonoBehaviour
{
    public static float DistanceInCurrentGame = 0.0f;
    public static int CoinsInCurrentGame = 0;
    public static int GemsInCurrentGame = 0;

    [Header("Menus")]
    public MenuManager menuManager;
    public BaseMenu titleScreen;
    public HUDMenu hudMenu;
    public PausedMenu pausedMenu;
    public GameOverMenu gameOverMenu;
    public HighScoreMenu highScoreMenu;
    public BubbleBuyMenu bubbleBuyMenu;

    [Header("Game")]
    public PlayerController player;
    public CameraController cameraController;
    public ChunkFactory chunkFactory;
    public Background background;
    public Notification notification;

    [Header("HUD")]
    public HUDItemDisplay scoreDisplay;
    public HUDItemDisplay coinDisplay;

    /// <summary>
    /// Collectables this close to the player's centre are picked up.
    /// </summary>
    public float pickupRadius = 1.0f;

    private const float kGameOverDelay = 1.0f;

    private enum GameState
    {
        TITLE,
        RUNNING,
        GAME_OVER
    }

    private GameState _state = GameState.TITLE;
    private int _scoredMetres = 0;
    private float _boostDistance = 0.0f;
    private bool _highScoreNotified = false;
    private bool _cameraFollowing = false;
    private float _chunkTriggerUsed = float.NaN;

    private void Start()
    {
        // The game services' achievements and leaderboards are loaded from their settings at launch.
        AVAchievementManager.Instance.Create();
        AVLeaderboardManager.Instance.Create();
        GameStatics.Game_Paused = false;
        Triggers.Reset();
        ResetRunCounters();
        menuManager.ShowMenu(titleScreen);
        chunkFactory.ProcessSequeneceMap();
        SetupNewGame();
    }

    private void Update()
    {
        if (_state == GameState.TITLE)
        {
            UpdateTitle();
        }
        else if (_state == GameState.RUNNING)
        {
            if (GameStatics.Game_Paused)
            {
                // Left for the title from a paused run: that run is dropped.
                if (titleScreen.IsOpen)
                {
                    ResetForNewGame();
                }
                return;
            }
            UpdateRun();
        }
        else if (titleScreen.IsOpen)
        {
            // Left for the title from the game-over screen: reset as a retry does.
            ResetForNewGame();
        }
    }

    #region Run

    private void UpdateTitle()
    {
        // The tutorial keeps the player from reading touches, so its first tap is read here.
        if (GamePrefs.tutorialActive && player.TouchToPlay && NewTouchNotOnUI())
        {
            player.TouchToPlay = false;
            player.StartGame();
        }
        if (!player.TouchToPlay)
        {
            BeginRun();
        }
    }

    private void BeginRun()
    {
        _state = GameState.RUNNING;
        ResetRunCounters();
        AVAchievementManager.Instance.ResetOneRunAchievements();
        MissionManager.Instance.StartTrackingMissions(true);

        menuManager.ShowMenu(hudMenu);
        scoreDisplay.ResetForNewGame(GamePrefs.ScoreBest);
        coinDisplay.ResetForNewGame(0);

        cameraController.InitateCameraPanForGameStart(false);
        if (!_cameraFollowing)
        {
            cameraController.SetFollowPlayer(true);
            _cameraFollowing = true;
        }
    }

    private void UpdateRun()
    {
        if (GamePrefs.tutorialActive)
        {
            UpdateTutorial();
        }

        float height = player.transform.position.y;

        // Distance only grows; falling back does not take it away.
        float distance = height - player.StartPosY;
        if (distance > DistanceInCurrentGame)
        {
            if (player.BoostActive)
            {
                _boostDistance += distance - DistanceInCurrentGame;
            }
            DistanceInCurrentGame = distance;
        }
        MissionTrackingVars.Distance = (int)DistanceInCurrentGame;
        int newMetres = (int)DistanceInCurrentGame - _scoredMetres;
        if (newMetres > 0)
        {
            _scoredMetres += newMetres;
            ScoreManager.IncrementScore(ScoreManager.ScoreType.DISTANCE, newMetres);
        }

        scoreDisplay.SetDisplay(ScoreManager.Score);
        coinDisplay.SetDisplay(CoinsInCurrentGame);

        if (!_highScoreNotified && GamePrefs.ScoreBest > 0 && ScoreManager.Score > GamePrefs.ScoreBest)
        {
            _highScoreNotified = true;
            notification.PingNotification(Notification.NotificationType.NEW_HIGH_SCORE);
        }

        if (!GamePrefs.tutorialActive && height > Triggers.ChunkSpawnTrigger && chunkFactory.Ready
            && Triggers.ChunkSpawnTrigger != _chunkTriggerUsed)
        {
            _chunkTriggerUsed = Triggers.ChunkSpawnTrigger;
            chunkFactory.SpawnChunk(ChunkFactory.ChunkSpawnType.STANDARD);
        }

        if (!PlayerController.ActiveControls)
        {
            EndRun();
            return;
        }

        PickUpCollectables();

        if (player.bubbleActive && height < Triggers.BubbleTrigger)
        {
            BubbleSave();
        }
        else if (height < Triggers.DeathTrigger)
        {
            player.ResetPlayer();
            PlayerController.ActiveControls = false;
            EndRun();
        }
    }

    /// <summary>
    /// The manager side of RunCollisionFromManager: coins, gems, letters and power-ups near the
    /// player's centre.
    /// </summary>
    private void PickUpCollectables()
    {
        Vector2 centre = player.CentrePosition;
        MapObject[] objects = FindObjectsOfType<MapObject>();
        for (int i = 0; i < objects.Length; i++)
        {
            MapObject obj = objects[i];
            bool collectable = obj is CoinObject || obj is GemCollectableObject || obj is LetterObject;
            PowerupObject powerup = obj as PowerupObject;
            if (powerup != null)
            {
                collectable = !powerup.InUse;
            }
            if (!collectable || !obj.gameObject.activeInHierarchy)
            {
                continue;
            }
            Vector2 pos = obj.transform.position;
            if (Vector2.Distance(pos, centre) <= pickupRadius)
            {
                obj.RunCollisionFromManager(player);
            }
        }
    }

    /// <summary>
    /// The bubble is used up: it throws the player back up and ends.
    /// </summary>
    private void BubbleSave()
    {
        PowerupObject[] powerups = player.GetComponentsInChildren<PowerupObject>();
        for (int i = 0; i < powerups.Length; i++)
        {
            if (powerups[i].InUse && powerups[i].Type == PowerupObject.ItemType.BUBBLE)
            {
                powerups[i].AddBackToPool();
            }
        }
        player.bubbleActive = false;
        player.BubbleSave();
        MissionTrackingVars.Revive++;
        AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.Revive, 1f);
        AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.REVIVE);
    }

    private void EndRun()
    {
        _state = GameState.GAME_OVER;
        GamePrefs.tutorialActive = false;
        cameraController.SetFollowPlayer(false);
        _cameraFollowing = false;
        StartCoroutine(GameOverRoutine());
    }

    private IEnumerator GameOverRoutine()
    {
        yield return Yield.WaitSeconds(kGameOverDelay);

        bool newBestScore = SaveRunResults();

        if (newBestScore)
        {
            highScoreMenu.menuCloseCallback = ShowGameOver;
            menuManager.ShowMenu(highScoreMenu);
        }
        else
        {
            ShowGameOver();
        }
    }

    /// <summary>
    /// Stores distance, score and games played, this run's mission progress and achievements.
    /// Coins and gems were saved as they were picked up. Returns true on a new best score.
    /// </summary>
    private bool SaveRunResults()
    {
        GamePrefs.DistanceLast = DistanceInCurrentGame;
        if (DistanceInCurrentGame > GamePrefs.DistanceBest)
        {
            GamePrefs.DistanceBest = DistanceInCurrentGame;
        }
        GamePrefs.DistanceTotal += DistanceInCurrentGame;

        bool newBestScore = ScoreManager.Score > GamePrefs.ScoreBest;
        if (newBestScore)
        {
            GamePrefs.ScoreBest = ScoreManager.Score;
        }
        GamePrefs.GamesPlayed++;

        MissionTrackingVars.Distance = (int)DistanceInCurrentGame;
        MissionTrackingVars.Score = ScoreManager.Score;
        MissionManager.Instance.SaveMissionProgress();

        AVAchievementManager achievements = AVAchievementManager.Instance;
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Distance, DistanceInCurrentGame);
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Score, ScoreManager.Score);
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Coins, CoinsInCurrentGame);
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Games_Played, 1f);
        if (_boostDistance > 0.0f)
        {
            achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Distance_Boost, _boostDistance);
        }
        achievements.SaveAll();

        int completed = 0;
        foreach (AVAchievementID achievement in achievements.AchievementList)
        {
            if (achievement.IsComplete)
            {
                completed++;
            }
        }
        GamePrefs.AchivementCount = completed;

        GamePrefs.Save();
        return newBestScore;
    }

    private void ShowGameOver()
    {
        menuManager.ShowMenu(gameOverMenu);
    }

    private void ResetRunCounters()
    {
        DistanceInCurrentGame = 0.0f;
        CoinsInCurrentGame = 0;
        GemsInCurrentGame = 0;
        _scoredMetres = 0;
        _boostDistance = 0.0f;
        _highScoreNotified = false;
        ScoreManager.Reset();
        MissionTrackingVars.Reset();
    }

    /// <summary>
    /// Lays the first chunk (the tutorial on the first play-through) and waits for the touch that
    /// starts the run.
    /// </summary>
    private void SetupNewGame()
    {
        _state = GameState.TITLE;
        _chunkTriggerUsed = float.NaN;
        if (GamePrefs.FirstPlayThrough)
        {
            GamePrefs.tutorialActive = true;
            player.currentTutorialstate = PlayerController.tutorialState.starting;
            chunkFactory.SpawnChunk(ChunkFactory.ChunkSpawnType.TUTORIAL);
        }
        else
        {
            GamePrefs.tutorialActive = false;
            player.currentTutorialstate = PlayerController.tutorialState.inactive;
            chunkFactory.SpawnChunk(ChunkFactory.ChunkSpawnType.START);
        }
        player.TouchToPlay = true;
    }

    private void ResetForNewGame()
    {
        StopAllCoroutines();
        GameStatics.Game_Paused = false;
        notification.StopNotifications();

        player.ResetPlayer();
        player.ResetPlayerForNewGame();
        // ResetForNewGame follows the player again, so a target left from a dropped run goes first.
        if (_cameraFollowing)
        {
            ProCamera2D.Instance.RemoveCameraTarget(cameraController.player, 0f);
        }
        cameraController.ResetForNewGame();
        _cameraFollowing = true;
        background.ResetForNewGame();
        chunkFactory.ResetChunkSystem(0);
        Triggers.Reset();
        hudMenu.ResetAllPowerupDisplays();
        ResetRunCounters();
        scoreDisplay.ResetForNewGame(GamePrefs.ScoreBest);
        coinDisplay.ResetForNewGame(0);

        SetupNewGame();
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// The steps that hold the player wait for a tap; each tap moves on one step with a bump.
    /// </summary>
    private void UpdateTutorial()
    {
        switch (player.currentTutorialstate)
        {
            case PlayerController.tutorialState.midBoost:
                // The last bump carries the player on a boost through the rest of the tutorial.
                if (!player.BoostActive)
                {
                    GiveTutorialBoost();
                }
                player.currentTutorialstate++;
                return;

            case PlayerController.tutorialState.collectCoins:
            case PlayerController.tutorialState.bouncePlatform:
            case PlayerController.tutorialState.moveToEnemy2:
            case PlayerController.tutorialState.lastBoost:
                if (NewTouchNotOnUI())
                {
                    player.currentTutorialstate++;
                    player.TutorialBump();
                }
                return;

            case PlayerController.tutorialState.endMessage:
                if (NewTouchNotOnUI())
                {
                    EndTutorial();
                }
                return;
        }
    }

    private void GiveTutorialBoost()
    {
        GameObject obj = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.POWERUP, player.CentrePosition);
        PowerupObject powerup = obj.GetComponent<PowerupObject>();
        PowerupJSON json = new PowerupJSON();
        json.types = new System.Collections.Generic.List<PowerupObject.ItemType>();
        json.types.Add(PowerupObject.ItemType.BOOST);
        powerup.Reset(json, 0, false, false);
        powerup.RunCollisionFromManager(player);
    }

    private void EndTutorial()
    {
        player.currentTutorialstate = PlayerController.tutorialState.ending;
        player.TutorialBump();
        chunkFactory.SpawnChunk(ChunkFactory.ChunkSpawnType.TUTORIALEND);
        GamePrefs.tutorialActive = false;
        GamePrefs.FirstPlayThrough = false;
        GamePrefs.Save();
    }

    private static bool NewTouchNotOnUI()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                return EventSystem.current == null || !EventSystem.current.IsPointerOverGameObject();
            }
        }
        return false;
    }

    #endregion

    #region Button Handlers

    public void OnPauseGame()
    {
        if (_state != GameState.RUNNING || GameStatics.Game_Paused)
        {
            return;
        }
        PauseRun();
        menuManager.ShowMenu(pausedMenu);
    }

    public void OnResumeGame()
    {
        if (!GameStatics.Game_Paused)
        {
            return;
        }
        if (!hudMenu.IsOpen)
        {
            menuManager.ShowMenu(hudMenu);
        }
        player.Resume();
        GameStatics.Game_Paused = false;
    }

    /// <summary>
    /// The bubble button: uses a bubble if there is one, else pauses and offers to buy more.
    /// </summary>
    public void OnTriggerPowerupButton()
    {
        if (_state != GameState.RUNNING || GameStatics.Game_Paused || player.bubbleActive)
        {
            return;
        }
        if (GamePrefs.Boosts > 0)
        {
            GamePrefs.Boosts--;
            player.ActivateBubble();
        }
        else
        {
            PauseRun();
            MenuManager.ShowPopup(bubbleBuyMenu);
        }
    }

    /// <summary>
    /// Every part back to its start, then touch-to-play on the title.
    /// </summary>
    public void OnRetry()
    {
        ResetForNewGame();
        menuManager.ShowMenu(titleScreen);
    }

    private void PauseRun()
    {
        player.Pause();
        GameStatics.Game_Paused = true;
    }

    #endregion
}
