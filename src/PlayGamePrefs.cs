/*
 * Holds replay and run-time override settings in PlayerPrefs: a replay flag, the name of a chunk
 * to play, a developer name, switches for overriding chunks and sequences, and a sequence id. No
 * setter flushes; Save writes them out.
 */
using UnityEngine;

public static class PlayGamePrefs
{

    public static bool Replay
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("REPLAY", false);
        }
        set
        {
            PlayerPrefsBoolean.SetBool("REPLAY", value);
        }
    }

    public static string ChunkToPlay
    {
        get
        {
            // Reads as an empty string when no name was ever stored.
            return PlayerPrefs.GetString("CHUNK_NAME_PLAY_NOW", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("CHUNK_NAME_PLAY_NOW", value);
        }
    }

    public static string Developer
    {
        get
        {
            return PlayerPrefs.GetString("DEV_NAME", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("DEV_NAME", value);
        }
    }

    public static bool IsSequenceRuntimeOverride
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("SEQ_RUNTIME_OVERRIDE", false);
        }

        set
        {
            PlayerPrefsBoolean.SetBool("SEQ_RUNTIME_OVERRIDE", value);
        }
    }

    public static bool IsChunkRuntimeOverride
    {
        get
        {
            return PlayerPrefsBoolean.GetBool("CHUNK_RUNTIME_OVERRIDE", false);
        }

        set
        {
            PlayerPrefsBoolean.SetBool("CHUNK_RUNTIME_OVERRIDE", value);
        }
    }

    /// <summary>
    /// Defaults to 0 when never stored, which cannot be told apart from an explicit id of 0.
    /// </summary>
    public static int SequenceRuntimeOverrideID
    {
        get
        {
            return PlayerPrefs.GetInt("RUNTIME_OVERRIDE_ID", 0);
        }
        set
        {
            PlayerPrefs.SetInt("RUNTIME_OVERRIDE_ID", value);
        }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
