/*
 * Tests level building: ChunkFactory laying chunks as the player climbs, pooled objects leaving
 * and returning to EasyObjectPool around the delete trigger, background tiling and parallax,
 * moving objects, platforms, lasers, chunk gaps and sequence choice by height. StartLevel can
 * force every chunk to one named file, and StartRun adds the tap that starts the climb. Parallax
 * items are kept out of the level-object lists because they are recycled against the background's
 * own delete trigger.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The title from a save past the tutorial, with its first chunk laid; optionally every chunk
    /// is the one named.
    /// </summary>
    private static void StartLevel(string chunk = null)
    {
        GamePrefs.FirstPlayThrough = false;
        if (chunk != null)
        {
            // Both prefs are set before StartGame so that the first chunk laid is already the
            // named one.
            PlayGamePrefs.IsChunkRuntimeOverride = true;
            PlayGamePrefs.ChunkToPlay = chunk;
        }
        StartGame();
        // The factory reads a chunk file a kilobyte a frame.
        Engine.Run(10);
    }

    private static PlayerController StartRun(string chunk = null)
    {
        StartLevel(chunk);
        Tap(330f, 300f);
        return Find<PlayerController>();
    }

    private static List<PoolObject> ActiveLevelObjects()
    {
        return Object.FindObjectsOfType<PoolObject>().Where(p => p.poolName != EasyObjectPool.PoolNames.PARALAX_ITEM).ToList();
    }

    private static bool InPool(PoolObject po)
    {
        // An object counts as returned only if it is inactive and also back on its pool's
        // available stack.
        return !po.gameObject.activeSelf && EasyObjectPool.instance.GetPool(po.poolName).availableObjStack.Contains(po);
    }

    private static List<Chunk> Chunks()
    {
        // Sorting by offset puts the lowest chunk first, which the gap test relies on.
        return Object.FindObjectsOfType<Chunk>().OrderBy(c => c._offset).ToList();
    }

    [Fact]
    public void ClimbingMakesTheFactoryPlaceChunkAfterChunkAndShowTheirNames()
    {
        PlayerController player = StartRun();
        Engine.Run(1000);

        // After 1000 frames the climb is past 150 units with at least four chunks laid, and the
        // spawn trigger is already above the player, waiting for the next chunk.
        Assert.True(player.transform.position.y > 150f);
        Assert.True(Chunks().Count >= 4);
        Assert.True(Triggers.ChunkSpawnTrigger > player.transform.position.y);

        ChunkFactory factory = Find<ChunkFactory>();
        // Single fails unless exactly one sequence has the displayed title. The displayed chunk
        // must belong to that sequence, and the difficulty label must be its zone.
        Sequence shown = SequenceMap.Instance.Data.Single(s => s.title == factory.sequenceTxtDisplay.text);
        Assert.Contains(factory.chunkTxtDisplay.text, shown.chunkNames);
        string zone;
        factory.zones.GetZoneForSequence(shown, out zone);
        Assert.Equal(zone, factory.difficultyIDDisplay.text);
        // The height label shows the easy band, and a sequence titled SQTut maps to the very easy
        // zone. The trailing slash and colon are part of the expected text.
        Assert.Equal(" EASY /", factory.difficultyHeightDisplay.text);
        factory.zones.GetZoneForSequence(new Sequence { title = "SQTut" }, out zone);
        Assert.Equal("VERY EASY :", zone);
        NoErrors();
    }

    [Fact]
    public void ObjectsAboveAreActiveAndThoseBelowTheDeleteTriggerAreBackInTheirPools()
    {
        PlayerController player = StartRun();
        List<PoolObject> firstChunk = ActiveLevelObjects();
        float firstTop = firstChunk.Max(p => p.transform.position.y);

        Engine.Run(700);

        float deleteY = CameraController.GetDeleteTriggerLocation();
        Assert.True(deleteY > firstTop);
        // Pooled objects are reused, so a first-chunk object may be active again, but then only
        // higher up in a later chunk; otherwise it must be back in its pool.
        Assert.All(firstChunk, p => Assert.True(InPool(p) || p.transform.position.y > firstTop));
        List<PoolObject> active = ActiveLevelObjects();
        // No level object stays active below the delete trigger, and at least one platform waits
        // above the player.
        Assert.All(active, p => Assert.True(p.transform.position.y >= deleteY));
        Assert.Contains(active, p => p.poolName == EasyObjectPool.PoolNames.PLATFORM && p.transform.position.y > player.transform.position.y);
        NoErrors();
    }

    [Fact]
    public void TheBackgroundKeepsTilingFromItsPoolAsTheCameraRises()
    {
        StartRun();
        Engine.Run(1000);

        // An orthographic camera shows its size above and below its centre. So top is centre plus
        // size, and bottom is top minus twice size.
        float top = Camera.main.transform.position.y + Camera.main.orthographicSize;
        float bottom = top - 2f * Camera.main.orthographicSize;
        List<SpriteRenderer> tiles = Object.FindObjectsOfType<SpriteRenderer>()
            .Where(s => s.gameObject.name == "BackgroundTile" && s.bounds.max.y > bottom && s.bounds.min.y < top).ToList();
        // The visible tiles include at least one taken from the pool, and together they reach past
        // both edges of the view.
        Assert.Contains(tiles, t => t.GetComponent<PoolObject>() != null);
        Assert.True(tiles.Max(t => t.bounds.max.y) >= top);
        Assert.True(tiles.Min(t => t.bounds.min.y) <= bottom);
        float deleteY = CameraController.GetBGDeleteTriggerLocation();
        Assert.All(Object.FindObjectsOfType<PoolObject>().Where(p => p.poolName == EasyObjectPool.PoolNames.PARALAX_ITEM),
            p => Assert.True(p.transform.position.y > deleteY));

        // A far item rises by its z times the camera's rise, so z 0.5 keeps half the climb.
        Transform item = Object.FindObjectsOfType<PoolObject>().Where(p => p.poolName == EasyObjectPool.PoolNames.PARALAX_ITEM && p.transform.parent.GetComponent<SpriteRenderer>() == null)
            .OrderByDescending(p => p.transform.position.y).First().transform;
        // The item chosen above is the highest parallax item whose parent has no sprite renderer.
        // Its y and the camera's y are where the measurement starts.
        float itemY = item.position.y;
        float camY = Camera.main.transform.position.y;
        float camRise = 0f;
        // Steps until the camera has risen 10 units, capped at 300 frames so that a camera which
        // stops rising cannot loop forever.
        for (int frames = 0; camRise < 10f && frames < 300; frames++)
        {
            Engine.Step();
            camRise = Camera.main.transform.position.y - camY;
        }
        // The measured rise over the camera rise times z should be about 1. With a camera rise of
        // 10 and z 0.5, an item rise between 4 and 6 passes the 0.8 to 1.2 band.
        Assert.InRange((item.position.y - itemY) / (camRise * item.position.z), 0.8f, 1.2f);
        NoErrors();
    }

    [Fact]
    public void AChunkTakesEachOfItsObjectsFromItsPoolWithItsData()
    {
        StartLevel("Hard1");
        // Hard1 is the only chunk so far, so its offset is the base for the positions checked
        // below.
        float offset = Chunks().Single()._offset;

        PlatformBreakableObject breakable = Object.FindObjectsOfType<PlatformBreakableObject>().OrderBy(b => b.transform.position.y).First();
        // The lowest breakable is a half-size platform, and the second point of its edge collider
        // is at x 0.575.
        Assert.Equal(PlatformBase.P_Size.HALF, breakable.SizeType);
        Assert.Equal(new Vector2(0.575f, 0f), breakable.GetComponent<EdgeCollider2D>().points[1]);

        LaserObject laser = Object.FindObjectsOfType<LaserObject>().OrderBy(l => l.transform.position.y).First();
        Assert.Equal(offset + 5f, laser.transform.position.y, 3);
        Assert.Equal(1.8f, laser.startPos.position.x, 3);
        Assert.Equal(5.5f, laser.endPos.position.x, 3);

        EnemyObject[] enemies = Object.FindObjectsOfType<EnemyObject>();
        // The parented enemy rides a platform: its own mover is off and the platform's is on, so
        // it moves only by being carried. The unparented enemy moves by itself.
        EnemyObject rider = enemies.Single(e => e.transform.parent != null);
        Assert.IsType<PlatformObject>(rider.transform.parent.GetComponent<PlatformBase>());
        Assert.False(rider.GetComponent<Dynamic>().enabled);
        Assert.True(rider.transform.parent.GetComponent<Dynamic>().enabled);
        EnemyObject flying = enemies.Single(e => e.transform.parent == null);
        Assert.True(flying.GetComponent<Dynamic>().enabled);

        Assert.NotNull(Find<PowerupObject>());
        Assert.NotNull(Find<LetterObject>());
        Assert.NotNull(Find<CoinObject>());
        NoErrors();
    }

    [Fact]
    public void MovingObjectsFollowTheirLineOrCircle()
    {
        StartLevel("Medium2");
        float offset = Chunks().Single()._offset;
        List<Dynamic> movers = Object.FindObjectsOfType<Dynamic>().Where(d => d.enabled).ToList();
        // Single fails unless Medium2 has exactly one enabled linear mover; for the circle, the
        // first mover that carries a platform is used.
        Dynamic line = movers.Single(d => d.movementType == Dynamic.Type.Linear);
        Dynamic circle = movers.First(d => d.movementType == Dynamic.Type.Circular && d.GetComponent<PlatformObject>() != null);
        Vector3 lineStart = line.transform.position;
        Vector3 circleStart = circle.transform.position;

        Engine.Run(50);

        // After 50 frames the linear mover is still 15 above the offset and has moved sideways
        // within 0.6 of centre. The circular platform is still 1.5 from its centre at x 3.5, 22
        // above the offset.
        Assert.Equal(offset + 15f, line.transform.position.y, 3);
        Assert.InRange(line.transform.position.x, -0.6f, 0.6f);
        Assert.NotEqual(lineStart.x, line.transform.position.x);
        Vector3 centre = new Vector3(3.5f, offset + 22f, 0f);
        Assert.Equal(1.5f, Vector2.Distance(circle.transform.position, centre), 3);
        Assert.NotEqual(circleStart, circle.transform.position);
        NoErrors();
    }

    [Fact]
    public void APlatformLandedOnBouncesThePlayer()
    {
        PlayerController player = StartRun("Easy1");
        float platformY = Chunks().Single()._offset;

        // The ground jump peaks about 21 up, then the chunk's first platform catches the fall.
        int frames = 0;
        // Both loops share one budget of 150 frames. The first runs to the peak, where upward
        // speed ends; the second runs to the landing, where speed turns upward again.
        while (player.RigidBody.velocity.y >= 0f && frames++ < 150)
        {
            Engine.Step();
        }
        while (player.RigidBody.velocity.y < 0f && frames++ < 150)
        {
            Engine.Step();
        }

        Assert.InRange(player.transform.position.y, platformY, platformY + 1f);
        // jumpPower 400 at mass 10.
        Assert.InRange(player.RigidBody.velocity.y, 38f, 40f);
        NoErrors();
    }

    [Fact]
    public void ABreakablePlatformBreaksAndGoesBackToItsPoolWhenItsTrackCompletes()
    {
        // With the delete trigger off only the break returns it.
        CameraController.deleteTriggerOverride = true;
        try
        {
            PlayerController player = StartRun("Easy2");
            PlatformBreakableObject breakable = Object.FindObjectsOfType<PlatformBreakableObject>().OrderBy(b => b.transform.position.y).First();

            int frames = 0;
            // A disabled collider marks the break. At that moment the platform is still active and
            // the player is already rising from it.
            while (breakable.GetComponent<EdgeCollider2D>().enabled && frames++ < 150)
            {
                Engine.Step();
            }
            Assert.True(breakable.gameObject.activeSelf);
            Assert.True(player.RigidBody.velocity.y > 0f);

            Engine.Run(30);

            Assert.True(InPool(breakable.GetComponent<PoolObject>()));
            NoErrors();
        }
        finally
        {
            // The flag is static, so finally clears it even when an assertion throws and it does
            // not carry into later tests.
            CameraController.deleteTriggerOverride = false;
        }
    }

    [Fact]
    public void LasersSwitchTogetherWithTheGlobalLaserState()
    {
        StartLevel("Medium2");
        GlobalLaserState state = GlobalLaserState.Instance;
        LaserObject[] lasers = Object.FindObjectsOfType<LaserObject>();
        // Medium2 has two lasers. At 170, 245 and 345 frames they are all flashing with colliders
        // off, then fully off, then fully on again, always together.
        Assert.Equal(2, lasers.Length);

        Engine.Run(170);
        Assert.True(state.IsFlashActive);
        Assert.All(lasers, l => Assert.False(l.laserCollider.enabled));

        Engine.Run(75);
        Assert.False(state.IsEnabled);
        Assert.False(state.IsFlashActive);
        Assert.All(lasers, l => Assert.False(l.GetComponent<LineRenderer>().enabled));

        Engine.Run(100);
        Assert.True(state.IsEnabled);
        Assert.All(lasers, l => Assert.True(l.laserCollider.enabled && l.GetComponent<LineRenderer>().enabled));
        NoErrors();
    }

    [Theory]
    [InlineData("Easy1")]
    [InlineData("Hard1")]
    public void TheStandardGapComesFromThePreviousChunksJumpHeight(string name)
    {
        StartLevel(name);
        // The expected numbers come from the chunk's own JSON. Its highest object must be a
        // platform for the 1.25 rule described below to hold.
        ChunkJSONData data = JsonUtility.FromJson<ChunkJSONData>(File.ReadAllText(Application.streamingAssetsPath + "/JSON/Chunks/" + name + ".json"));
        ObjectJSONData lowest = data.objects[data.lowestObjID];
        ObjectJSONData top = data.objects[data.highestObjID];
        Assert.Equal(ObjectType.Platform, top.type);

        // With the override still set, the standard spawn lays the same chunk again above the
        // first.
        Find<ChunkFactory>().SpawnChunk(ChunkFactory.ChunkSpawnType.STANDARD);
        Engine.Run(20);

        // A platform at the bottom takes off its half height; anything else, after a platform on
        // top of the last chunk, 1.25 times it.
        float pad = data.maxJump - GamePrefs.PlayerHeight - data.lowestObjBounds * (lowest.type == ObjectType.Platform ? 1f : 1.25f);
        List<Chunk> chunks = Chunks();
        Assert.Equal(2, chunks.Count);
        // The new offset is the old one plus the chunk's max point and the pad, minus its min
        // point, so its lowest object sits at the gap. The spawn trigger is then 10 below that
        // lowest point.
        Assert.Equal(chunks[0]._offset + data.maxPoint + pad - data.minPoint, chunks[1]._offset, 3);
        Assert.Equal(chunks[1]._offset + data.minPoint - 10f, Triggers.ChunkSpawnTrigger, 3);
        NoErrors();
    }

    [Fact]
    public void ASequenceIsPickedForTheCurrentHeight()
    {
        SequenceMap map = SequenceMap.Instance;
        map.SeedSequenceSpawn();
        foreach (int height in new[] { 0, 150, 250, 450 })
        {
            Sequence seq = map.GetRandomAvaiableSequence(height, string.Empty, SequenceMap.SequenceType.STANDARD);
            // Each pick for heights 0, 150, 250 and 450 must come from a sequence whose band
            // contains that height.
            Assert.InRange(height, seq.minHeight, seq.maxHeight);
        }

        // Above every band the highest band is used; its sequences come round before one repeats.
        int top = map.Data.Max(s => s.maxHeight);
        int inTopBand = map.Data.Count(s => s.maxHeight == top);
        map.SeedSequenceSpawn();
        List<string> picked = new List<string>();
        for (int i = 0; i < inTopBand; i++)
        {
            picked.Add(map.GetRandomAvaiableSequence(top + 1000, string.Empty, SequenceMap.SequenceType.STANDARD).title);
        }
        // With N sequences in the top band, N picks far above every band must give N different
        // titles, all from that band.
        Assert.Equal(inTopBand, picked.Distinct().Count());
        Assert.All(picked, t => Assert.Equal(top, map.Data.Single(s => s.title == t).maxHeight));
    }

    [Fact]
    public void ResetChunkSystemReturnsEveryLevelObjectToItsPool()
    {
        StartRun();
        Engine.Run(200);
        List<PoolObject> used = ActiveLevelObjects();
        Assert.NotEmpty(used);

        ChunkFactory factory = Find<ChunkFactory>();
        // Resetting to 0 and running one frame must release every object the run had taken, remove
        // all chunks and clear the chunk label.
        factory.ResetChunkSystem(0);
        Engine.Step();

        Assert.All(used, p => Assert.True(InPool(p)));
        Assert.Empty(ActiveLevelObjects());
        Assert.Empty(Chunks());
        Assert.Equal(string.Empty, factory.chunkTxtDisplay.text);
        NoErrors();
    }
}
