using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The characters from CharacterData.json, ordered by CharacterList.Type so an id is also an index.
/// </summary>
public class CharacterData
{
    private static CharacterData _instance;

    private List<Character> _characters;

    public static CharacterData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CharacterData();
                _instance.Load();
            }
            // Checked on every use, so saved data that was cleared while running still owns the
            // free characters.
            _instance.UnlockFreeCharacters();
            return _instance;
        }
    }

    public List<Character> Characters
    {
        get { return _characters; }
    }

    /// <summary>
    /// The characters that get a roster entry: bought with coins or through an event.
    /// </summary>
    public List<Character> CharactersActive
    {
        get
        {
            return _characters.FindAll(c => c.buyType == CharacterList.BuyType.COINS || c.buyType == CharacterList.BuyType.EVENT);
        }
    }

    public int Count
    {
        get { return _characters.Count; }
    }

    public void UnlockCharacter(CharacterList.Type id)
    {
        CharacterUnlockPrefs.SetCharacterUnlocked(id, true);
        PlayerPrefs.Save();
    }

    private void Load()
    {
        string path = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.CharacterData);
        _characters = JsonConvert.DeserializeObject<List<Character>>(File.ReadAllText(path));
        _characters.Sort((a, b) => ((int)a.id).CompareTo((int)b.id));
    }

    /// <summary>
    /// Free coin characters (cost 0) are always unlocked, so the starting character is owned.
    /// </summary>
    private void UnlockFreeCharacters()
    {
        foreach (Character c in _characters)
        {
            if (c.buyType == CharacterList.BuyType.COINS && c.cost == 0 && !CharacterUnlockPrefs.GetCharacterUnlocked(c.id))
            {
                CharacterUnlockPrefs.SetCharacterUnlocked(c.id, true);
            }
        }
    }
}
