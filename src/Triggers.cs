/// <summary>
/// Holds global float thresholds for death, bubble and chunk spawn in static fields that any code
/// can read or set. Reset puts the death threshold back to float.MinValue and the chunk spawn
/// threshold back to float.MaxValue.
/// </summary>
public static class Triggers
{
    public static float DeathTrigger
    {
        get { return _playerDeathTrigger; }
        set { _playerDeathTrigger = value; }
    }

    public static float BubbleTrigger
    {
        get { return _bubbleTrigger; }
        set { _bubbleTrigger = value; }
    }

    public static float ChunkSpawnTrigger
    {
        get { return _chunkSpawnTrigger; }
        set { _chunkSpawnTrigger = value; }
    }

    public static void Reset()
    {
        _playerDeathTrigger = float.MinValue;
        _chunkSpawnTrigger = float.MaxValue;
    }

    private static float _playerDeathTrigger = float.MinValue;
    private static float _bubbleTrigger = float.MinValue;
    private static float _chunkSpawnTrigger = float.MaxValue;
}
