using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// A named run of chunks, and the band of heights it may be picked in (both ends inclusive).
/// </summary>
[Serializable]
public class Sequence
{
    public string title;
    public List<string> chunkNames;
    public int minHeight;
    public int maxHeight;
}

/// <summary>
/// The sequences of SequenceData.json, and the random pick of the next one for a height.
/// </summary>
public class SequenceMap
{
    public enum SequenceType
    {
        STANDARD
    }

    private static SequenceMap _instance;

    public static SequenceMap Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SequenceMap();
            }
            return _instance;
        }
    }

    public List<Sequence> Data;

    /// <summary>
    /// Indices into Data picked since the last SeedSequenceSpawn.
    /// </summary>
    private List<int> _usedSequences = new List<int>();

    private SequenceMap()
    {
        string path = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.SequenceData);
        Data = JsonConvert.DeserializeObject<List<Sequence>>(File.ReadAllText(path));
    }

    /// <summary>
    /// Starts a new run: every sequence may be picked again.
    /// </summary>
    public void SeedSequenceSpawn()
    {
        _usedSequences.Clear();
    }

    /// <summary>
    /// A random sequence whose band holds the height (else those of the nearest band below, else
    /// the lowest band), preferring ones not used this run and not starting with prevChunk. Only
    /// STANDARD sequences exist, so type picks nothing yet.
    /// </summary>
    public Sequence GetRandomAvaiableSequence(int height, string prevChunk, SequenceType type)
    {
        List<int> inRange = GetSequencesForHeight(height);

        List<int> choices = inRange.FindAll(i => !_usedSequences.Contains(i) && !StartsWithChunk(i, prevChunk));
        if (choices.Count == 0)
        {
            // Every sequence of this band has been used: the band starts over.
            _usedSequences.RemoveAll(i => inRange.Contains(i));
            choices = inRange.FindAll(i => !StartsWithChunk(i, prevChunk));
            if (choices.Count == 0)
            {
                choices = inRange;
            }
        }

        int id = choices[UnityEngine.Random.Range(0, choices.Count)];
        _usedSequences.Add(id);
        return Data[id];
    }

    private bool StartsWithChunk(int id, string chunkName)
    {
        List<string> names = Data[id].chunkNames;
        return names.Count > 0 && names[0] == chunkName;
    }

    private List<int> GetSequencesForHeight(int height)
    {
        List<int> found = new List<int>();
        int nearestMaxBelow = int.MinValue;
        int lowestMin = int.MaxValue;

        for (int i = 0; i < Data.Count; i++)
        {
            if (height >= Data[i].minHeight && height <= Data[i].maxHeight)
            {
                found.Add(i);
            }
            if (Data[i].maxHeight < height)
            {
                nearestMaxBelow = Mathf.Max(nearestMaxBelow, Data[i].maxHeight);
            }
            lowestMin = Mathf.Min(lowestMin, Data[i].minHeight);
        }

        if (found.Count == 0)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                bool nearestBelow = nearestMaxBelow != int.MinValue && Data[i].maxHeight == nearestMaxBelow;
                bool lowest = nearestMaxBelow == int.MinValue && Data[i].minHeight == lowestMin;
                if (nearestBelow || lowest)
                {
                    found.Add(i);
                }
            }
        }
        return found;
    }
}
