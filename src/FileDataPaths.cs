/*
 * Gives the base names of the game's JSON data files and turns a name plus a storage location into
 * the path to load it from. Callers take a name from one of the properties and pass it with a
 * DataPath to GetDataFilePath. The chunk and scene directory constants are relative paths that
 * begin with a slash.
 */
using UnityEngine;

public static class FileDataPaths
{
    /// <summary>
    /// Each member selects one branch of GetDataFilePath.
    /// </summary>
    public enum DataPath
    {
        PersistantDataPath,
        StreamingAssetsPath,
        ResourcesFolder
    }

    public const string url_ServerRequests = "http://game-server.example/api?token=YOUR_API_TOKEN";

    private const string name_SequenceData = "SequenceData";
    private const string name_ChunkList    = "ChunkList";
    private const string name_DesignerData = "DesignerData";
    private const string name_MissionData = "MissionData";
    private const string name_CharacterData = "CharacterData";
    private const string name_ItemUpgrades = "ItemUpgradeData";
    private const string name_DailyWords = "DailyWords";
    private const string name_DailyRewards = "DailyRewards";
    private const string name_IAPData = "IAPData";

	public const string path_ChunkSceneDirectory = "/_Scenes/_Chunks/";
	public const string path_ChunkPrefabsDirectory = "/_Scenes/_Prefabs/";
	public const string path_ChunkScreenshotDirectory = "/_Scenes/_ScreenShots/";

    public const string path_ChunkDirectory = "/JSON/Chunks/";
    /// <summary>
    /// Only the streaming-assets case inserts this folder; persistent-data files sit directly in
    /// the root.
    /// </summary>
    private const string path_DataFiles = "/JSON/Data/";

    public static string SequenceData
    {
        get
        {
            return name_SequenceData;
        }
    }

    public static string ChunkList
    {
        get
        {
            return name_ChunkList;
        }
    }

    public static string DesignerData
    {
        get
        {
            return name_DesignerData;    
        }
    }

    public static string MissionData
    {
        get
        {
            return name_MissionData;    
        }
    }

    public static string CharacterData
    {
        get
        {
            return name_CharacterData;    
        }
    }
    
    public static string ItemUpgrades
    {
        get
        {
            return name_ItemUpgrades;    
        }
    }

    public static string DailyWords
    {
        get
        {
            return name_DailyWords;    
        }
    }

    public static string DailtRwards
    {
        get
        {
            return name_DailyRewards;    
        }
    }

    public static string IAPData
    {
        get
        {
            return name_IAPData;    
        }
    }

    /// <summary>
    /// Adds the .json extension for both disk locations but not for the resources case, since
    /// Resources.Load takes a path without an extension. For example, MissionData with
    /// StreamingAssetsPath gives the streaming assets path followed by /JSON/Data/MissionData.json,
    /// and with PersistantDataPath gives the persistent data path followed by /MissionData.json.
    /// </summary>
    public static string GetDataFilePath(DataPath location, string filename)
    {
    	Debug.Log ("Fetching-" + location + "-" + filename);
        switch(location)
        {
            case DataPath.PersistantDataPath:
                return Application.persistentDataPath + "/" + filename + ".json"; 
            case DataPath.StreamingAssetsPath:
                return Application.streamingAssetsPath + path_DataFiles + filename + ".json";
            case DataPath.ResourcesFolder:
                return filename;
            // Reached only for an integer cast outside the enum; callers get an empty string, not
            // an exception.
            default:
                Debug.LogError("Location does not exist returning empty string");
                return string.Empty;
        }
    }
}
