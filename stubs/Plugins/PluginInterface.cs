// Stand-in for the studio's plug-in SDK (PluginInterface and its services: game services, analytics, native
// calls, house adverts). No service is reached: settings are read from the game's own
// StreamingAssets/JSON/PluginSettings.json, achievements asked of game services are recorded, and the rest prints.
//
// PluginSettings.json shape (agreed with G2; also in /tmp/pluginsettings-shape.txt):
// {
//   "GameServices": {
//     "Achievements": [ { "Name", "Description", "Goal", "AndroidID", "AmazonID", "iOSID", "OneRun", "Type",
//                         "incremental", "incrementCount" (all strings, as AVAchievementManager parses them) } ],
//     "Leaderboards": [ { "Name", "AndroidID", "AmazonID", "iOSID", "Type" } ]
//   },
//   "HouseAds": { "<slot id, e.g. endoflevel>": { "AdList": [ { "adURL": "..." } ] } },
//   "FallbackAds": [ { "adURL": "..." } ]
// }
// Every ad gets a blank 512x256 Texture2D as its image (no picture is downloaded).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class PluginInterface
{
    public static string SettingsPath
    {
        get { return Application.streamingAssetsPath + "/JSON/PluginSettings.json"; }
    }

    public static readonly GameServicesPlugin GameServicesInstance = new GameServicesPlugin();
    public static readonly GoogleAnalyticsPlugin GoogleAnalyticsInstance = new GoogleAnalyticsPlugin();
    public static readonly NativePlugin NativeInstance = new NativePlugin();
    public static readonly HouseAdPlugin HouseAdInstance = new HouseAdPlugin();

    /// <summary>The settings file's root object (read from disk on each call).</summary>
    public static JObject ReadSettings()
    {
        return JObject.Parse(File.ReadAllText(SettingsPath));
    }

    /// <summary>The token at a '/'-separated path of object keys, or null when a key is missing.</summary>
    public static JToken GetToken(string path)
    {
        JToken token = ReadSettings();
        foreach (string key in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            JObject obj = token as JObject;
            if (obj == null)
            {
                return null;
            }
            token = obj[key];
            if (token == null)
            {
                return null;
            }
        }
        return token;
    }

    /// <summary>The array at the path (e.g. "GameServices/Achievements"), or null when there is none.</summary>
    public static JArray GetArray(string path)
    {
        return GetToken(path) as JArray;
    }
}

/// <summary>Game services (achievements). The game's AVAchievementID is passed as object (it is the game's type).</summary>
public class GameServicesPlugin
{
    public sealed class Increment
    {
        public object achievement;
        public int steps;
    }

    public readonly List<object> UnlockedAchievements = new List<object>();
    public readonly List<Increment> Increments = new List<Increment>();

    /// <summary>Records the unlock and answers true (accepted).</summary>
    public bool UnlockAchievement(object achievement)
    {
        UnlockedAchievements.Add(achievement);
        Debug.Log("[GameServices] UnlockAchievement " + achievement);
        return true;
    }

    public void IncrementAchievement(object achievement, int steps)
    {
        Increments.Add(new Increment { achievement = achievement, steps = steps });
        Debug.Log("[GameServices] IncrementAchievement " + achievement + " by " + steps);
    }
}

public class GoogleAnalyticsPlugin
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("[Analytics] " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }
}

public class NativePlugin
{
    public void OpenStoreToRate()
    {
        Console.WriteLine("[Native] OpenStoreToRate");
    }
}

public class HouseAd
{
    public string adURL;
    public Texture2D image;

    internal static HouseAd FromJson(JToken token)
    {
        HouseAd ad = new HouseAd();
        ad.adURL = (string)token["adURL"];
        ad.image = new Texture2D(512, 256);
        ad.image.name = ad.adURL;
        return ad;
    }
}

public class HouseAdSlot
{
    public string slotID;
    public List<HouseAd> AdList = new List<HouseAd>();
}

public class HouseAdPlugin
{
    /// <summary>The slot's ads from PluginSettings.json "HouseAds", or null when the slot is not there.</summary>
    public HouseAdSlot GetAdsWithSlotID(string slotID)
    {
        JObject slots = PluginInterface.GetToken("HouseAds") as JObject;
        JObject slotJson = slots != null ? slots[slotID] as JObject : null;
        if (slotJson == null)
        {
            return null;
        }
        HouseAdSlot slot = new HouseAdSlot();
        slot.slotID = slotID;
        JArray ads = slotJson["AdList"] as JArray;
        if (ads != null)
        {
            foreach (JToken ad in ads)
            {
                slot.AdList.Add(HouseAd.FromJson(ad));
            }
        }
        return slot;
    }
}

public static class OfflineAds
{
    /// <summary>The "FallbackAds" listed in PluginSettings.json, or null when there are none.</summary>
    public static HouseAd[] FetchFallbackScrolling()
    {
        JArray ads = PluginInterface.GetArray("FallbackAds");
        if (ads == null)
        {
            return null;
        }
        List<HouseAd> list = new List<HouseAd>();
        foreach (JToken ad in ads)
        {
            list.Add(HouseAd.FromJson(ad));
        }
        return list.ToArray();
    }
}

/// <summary>The web house-advert component (it shows nothing here).</summary>
public class WebHouseAdvert : MonoBehaviour
{
}
