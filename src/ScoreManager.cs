using UnityEngine;

/// <summary>
/// This run's score. Points depend on what earned them, are doubled while the double-score
/// power-up is on, and are multiplied by the mission rank.
/// </summary>
public static class ScoreManager
{
    public enum ScoreType
    {
        DISTANCE,
        COINS,
        ENEMIES
    }

    private const int kPointsPerMetre = 1;
    private const int kPointsPerCoin = 10;
    private const int kPointsPerEnemy = 100;

    private static int _score = 0;

    public static bool DoubleScoreActive = false;

    public static int Score
    {
        get { return _score; }
    }

    /// <summary>
    /// amount is metres, coins or enemies. For example 3 coins at rank 2 with double score on
    /// give 3 * 10 * 2 * 2 = 120 points.
    /// </summary>
    public static void IncrementScore(ScoreType type, float amount)
    {
        int points = Mathf.RoundToInt(amount * PointsFor(type)) * MissionPrefs.Rank;
        if (DoubleScoreActive)
        {
            points *= 2;
            MissionTrackingVars.Score_With_2x += points;
        }
        _score += points;
        MissionTrackingVars.Score = _score;
    }

    public static void Reset()
    {
        _score = 0;
        DoubleScoreActive = false;
    }

    private static int PointsFor(ScoreType type)
    {
        switch (type)
        {
            case ScoreType.COINS:
                return kPointsPerCoin;
            case ScoreType.ENEMIES:
                return kPointsPerEnemy;
            default:
                return kPointsPerMetre;
        }
    }
}
