using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Power-up upgrade levels from ItemUpgradeData.json. ItemList is indexed by PowerupObject.ItemType;
/// each item has one Upgrade per level, 0 to 6.
/// </summary>
public class ItemUpgradeData
{
    [Serializable]
    public class Item
    {
        public PowerupObject.ItemType type;
        public string spineSkin;
        public Upgrade[] upgrades;
    }

    private static ItemUpgradeData _instance;

    public List<Item> ItemList = new List<Item>();

    public static ItemUpgradeData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ItemUpgradeData();
                _instance.Load();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Items are placed by their type, whatever their order in the file. The magnet's extraData is
    /// parsed into additionalData, which the JSON reader skips.
    /// </summary>
    private void Load()
    {
        string path = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.ItemUpgrades);
        List<Item> items = JsonConvert.DeserializeObject<List<Item>>(File.ReadAllText(path));

        int typeCount = Enum.GetValues(typeof(PowerupObject.ItemType)).Length;
        for (int i = 0; i < typeCount; i++)
        {
            ItemList.Add(null);
        }

        foreach (Item item in items)
        {
            if (item.type == PowerupObject.ItemType.MAGNET)
            {
                for (int i = 0; i < item.upgrades.Length; i++)
                {
                    item.upgrades[i].additionalData = JsonConvert.DeserializeObject<MagnetUpgradeData>(item.upgrades[i].extraData);
                }
            }
            ItemList[(int)item.type] = item;
        }
    }
}
