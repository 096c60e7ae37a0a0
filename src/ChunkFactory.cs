/*
 * Builds the level by loading named chunks from JSON in streaming assets and stacking them upward.
 * ProcessSequeneceMap must run first: it fills the name list with an override chunk, an override
 * sequence, or random sequences from SequenceMap. Each SpawnChunk then loads the next name in a
 * coroutine and places it at _currentYPos, with a gap based on spawn type and the previous chunk's
 * top object and jump height. It also sets the trigger height for the next spawn. Ready is false
 * while a load is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChunkFactory : MonoBehaviour
{
    public Transform player;

    /// <summary>
    /// World y where the next chunk's lowest point will sit; each load moves it up by the padding
    /// and by the chunk's height.
    /// </summary>
    private float _currentYPos = 0;
    private List<string> _chunkNames;
    /// <summary>
    /// Index of the next chunk name to spawn.
    /// </summary>
    private int _chunkIterator = 0;
    private bool _analyticsTutorialLoggedFirstOpen = false;
    private ObjectType _prevTopMapObjectType = ObjectType.Platform;
    private float _prevMaxJumpHeight = 0;

    /// <summary>
    /// How far below a new chunk's base the next spawn trigger is set.
    /// </summary>
    private const int kChunkSpawnPadding = 10;

    public UnityEngine.UI.Text chunkTxtDisplay;
    public UnityEngine.UI.Text sequenceTxtDisplay;
    public UnityEngine.UI.Text difficultyIDDisplay;
    public UnityEngine.UI.Text difficultyHeightDisplay;
    public DifficultyDebug.DifficultyZones zones;

    private string _seqName = string.Empty;
    private string _difficultyForID = string.Empty;
    private string _difficultyForHeight = string.Empty;

    public SequenceMap.SequenceType sequenceSpawnType;
    private bool _isSystemReady = true;
    public bool Ready
    {
        get { return _isSystemReady; }
    }

    public enum ChunkSpawnType
    {
        START,
        REVIVE,
        STANDARD,
        TUTORIAL,
        TUTORIALEND
    }

    //Sequence Funcs
    public void ProcessSequeneceMap()
    {
        // Clears the name list and iterator. In override modes nothing else changes, so
        // _currentYPos keeps its previous value.
        _chunkNames = new List<string>();
        _chunkIterator = 0;

        StartCoroutine(UpdateZoneForPlayerHeight());

        if (PlayGamePrefs.IsChunkRuntimeOverride)
        {
            _chunkNames.Add(PlayGamePrefs.ChunkToPlay);
        }
        else if (PlayGamePrefs.IsSequenceRuntimeOverride)
        {   
            _chunkNames = SequenceMap.Instance.Data[PlayGamePrefs.SequenceRuntimeOverrideID].chunkNames;
            _seqName = SequenceMap.Instance.Data[PlayGamePrefs.SequenceRuntimeOverrideID].title;
        }
        else
        {
            SequenceMap.Instance.SeedSequenceSpawn();
            _currentYPos = 0;
            SpawnSequence();
        }
    }

    private void SpawnSequence()
    {
        // The last queued name is passed on, presumably so the next sequence can follow it.
        string prevChunk = (_chunkNames.Count > 0) ? _chunkNames[_chunkNames.Count - 1] : string.Empty;
        Sequence avaiableSequence = SequenceMap.Instance.GetRandomAvaiableSequence((int)_currentYPos, prevChunk, sequenceSpawnType);

        _chunkNames.AddRange(avaiableSequence.chunkNames);

        // On first open, a tutorial analytics event is logged once, for the first sequence whose
        // title lacks "tut".
        if(GamePrefs.FirstOpen && !_analyticsTutorialLoggedFirstOpen)
        {
            if(!avaiableSequence.title.ToLower().Contains("tut"))
            {
                PluginInterface.GoogleAnalyticsInstance.LogEvent("First Open", "Step", "Tutorial", 0L);
                _analyticsTutorialLoggedFirstOpen = true;
            }
        }

        _seqName = avaiableSequence.title;
        zones.GetZoneForSequence(avaiableSequence, out _difficultyForID);
    }

    public void KillCurrentSequence(SequenceMap.SequenceType newSpawnType)
    {
        sequenceSpawnType = newSpawnType;
        // Drops every name that has not been spawned yet. Example: 8 names with the iterator at 3
        // removes 5. A sequence of the new type is then appended.
        _chunkNames.RemoveRange(_chunkIterator, _chunkNames.Count - _chunkIterator);
        SpawnSequence();
    }

    public void SpawnChunk(ChunkSpawnType spawnType)
    {
        // The list is indexed even for the tutorial types, so it needs an entry at the iterator.
        string chunkName = _chunkNames[_chunkIterator];
        string path = string.Empty;
        if(spawnType == ChunkSpawnType.TUTORIAL)
        {
           chunkName = "Tutorial";
        }
        if (spawnType == ChunkSpawnType.TUTORIALEND)
        {
            chunkName = "TutorialEnd";
        }
        path = Application.streamingAssetsPath + "/JSON/Chunks/" + chunkName + ".json";
        StartCoroutine(LoadJSON(path, chunkName, spawnType));
    }

    private IEnumerator LoadJSON(string path, string chunkName, ChunkSpawnType spawnType)
    {
        _isSystemReady = false;
        string json = string.Empty;

        if(path.Contains("://"))
        {
            WWW reader = new WWW(path);

            while (!reader.isDone)
            {
                yield return Yield.EndOfFrame;
            }

            json = reader.text;
            reader.Dispose();
        }
        else
        {
            System.IO.MemoryStream jsonStream = new System.IO.MemoryStream();

            const int BufferSize = 1024;
            byte[] buffer = new byte[BufferSize];

            using (System.IO.FileStream fs = System.IO.File.OpenRead(path))
            {
                while(true)
                {
                    // Reads 1 KB at a time and waits a frame after each block, so a large file is
                    // spread over many frames.
                    int bytesLeft = fs.Read(buffer, 0, buffer.Length);
                    if(bytesLeft == 0)
                    {
                        break;
                    }

                    jsonStream.Write(buffer, 0, bytesLeft);
                    yield return Yield.EndOfFrame;
                }
            }

            yield return Yield.EndOfFrame;
            json = System.Text.Encoding.UTF8.GetString(jsonStream.ToArray());
        }

        yield return Yield.EndOfFrame;

        ChunkJSONData data = JsonUtility.FromJson<ChunkJSONData>(json);

        yield return Yield.EndOfFrame;

        ObjectJSONData highestObj = data.objects[data.highestObjID];
        ObjectJSONData lowestObj = data.objects[data.lowestObjID];

        GameObject chunk = new GameObject();
        chunk.name = chunkName;
        chunk.transform.position = new Vector3(0, 0, -1);

        switch (spawnType)
        {
            case ChunkSpawnType.START:
                _currentYPos += 22;
                break;
            case ChunkSpawnType.REVIVE:
                _currentYPos += 20;
                break;
            case ChunkSpawnType.STANDARD:

                float padAmount = 0;
                // Example: previous maxJump 6, PlayerHeight 1 gives 5. A platform lowest object
                // with lowestObjBounds 2 then gives a pad of 3.
                float maxJumpHeight = (_prevMaxJumpHeight) - GamePrefs.PlayerHeight;

                if (lowestObj.type == ObjectType.Platform || lowestObj.type == ObjectType.Powerup )
                {
                    padAmount = maxJumpHeight - data.lowestObjBounds;
                }
                else
                {
                    padAmount = maxJumpHeight;

                    if (_prevTopMapObjectType == ObjectType.Platform)
                    {
                        padAmount = padAmount - data.lowestObjBounds * 1.25f;
                    }
                    else if (_prevTopMapObjectType == ObjectType.Breakable_Platform)
                    {
                        padAmount = padAmount - data.lowestObjBounds * 0.5f;
                    }
                    else if (_prevTopMapObjectType == ObjectType.Enemy_Flying)
                    {
                        padAmount = padAmount - data.lowestObjBounds * 1.5f;
                    }
                }

                _currentYPos += padAmount;
                break;

            case ChunkSpawnType.TUTORIAL:
                _currentYPos += 24;
                break;

            case ChunkSpawnType.TUTORIALEND:
                _currentYPos += 100;
                break;
        }

        // Shifts the chunk so its min point lands on _currentYPos. Example: minPoint -3 and
        // _currentYPos 40 give 43.
        float offset = -data.minPoint + _currentYPos;
        chunk.transform.SetPosY(offset);

        StartCoroutine(UpdateTxtDisplay(_currentYPos, chunkName, _seqName, _difficultyForID));

        // The next chunk is requested while the player is still 10 units below this chunk's base.
        Triggers.ChunkSpawnTrigger = _currentYPos - kChunkSpawnPadding;
        _currentYPos += data.Height();

        Chunk chunkData = chunk.AddComponent<Chunk>();
        chunkData._offset = offset;
        chunkData.objectData = data.objects.ToArray();

        _prevTopMapObjectType = highestObj.type;
        _prevMaxJumpHeight = data.maxJump;

        _chunkIterator++;
        if(PlayGamePrefs.IsChunkRuntimeOverride || PlayGamePrefs.IsSequenceRuntimeOverride)
        {
            // Override lists loop forever. Otherwise a new sequence is appended when the names run
            // out, so the list keeps growing.
            if (_chunkIterator >= _chunkNames.Count)
            {
                _chunkIterator = 0;
            }
        }
        else
        {
            if (_chunkIterator >= _chunkNames.Count)
            {
                SpawnSequence();
            }
        }

        _isSystemReady = true;
    }

    public void ResetChunkSystem(float resetPos)
    {
        //kill any non-paralax pool objects
        PoolObject[] poolObjs = GameObject.FindObjectsOfType<PoolObject>();

        // Returns every pooled object except parallax items, and tells the daily task manager
        // about each letter. Chunk objects are then cleaned up. Chunk names and the iterator are
        // kept.
        for(int i = 0; i < poolObjs.Length; i++)
        {
            if(poolObjs[i].poolName == EasyObjectPool.PoolNames.PARALAX_ITEM)
            {
                continue;
            }

            if (poolObjs[i].poolName == EasyObjectPool.PoolNames.LETTERS)
            {
                Dailys.DailyTaskManager.Manager.DeletedLetter();
            }

            EasyObjectPool.instance.ReturnObjectToPool(poolObjs[i].gameObject);
        }

        //kill any chunks
        Chunk[] chunks = FindObjectsOfType<Chunk>();
        foreach(Chunk chunk in chunks)
        {
            chunk.CleanUp();
        }

        _isSystemReady = true;
        _currentYPos = resetPos;
        _prevMaxJumpHeight = 0.0f;

        sequenceSpawnType = SequenceMap.SequenceType.STANDARD;

        chunkTxtDisplay.text = string.Empty;
        sequenceTxtDisplay.text = string.Empty;
        difficultyIDDisplay.text = string.Empty;
        difficultyHeightDisplay.text = string.Empty;
    }

    private IEnumerator UpdateTxtDisplay(float height, string chunkName, string seqName, string difficultyID)
    {
        // Waits until the player reaches the chunk's base before showing its names.
        while (player.position.y < height)
        {
            yield return null;
        }

        chunkTxtDisplay.text = chunkName;
        sequenceTxtDisplay.text = seqName;
        difficultyIDDisplay.text = difficultyID;
    }

    private IEnumerator UpdateZoneForPlayerHeight()
    {
        while(true)
        {
            // Refreshes the height difficulty label once per frame for as long as the object
            // lives.
            zones.GetZoneForHeight((int)player.position.y, out _difficultyForHeight);
            difficultyHeightDisplay.text = _difficultyForHeight;
            yield return null;
        }
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.Save();
    }
}
