/*
 * Saves each character's unlock flag and collected-item count in PlayerPrefs, keyed by the
 * character enum's name, so renaming an enum member loses its saved data. Reaching a character's
 * collectable target unlocks it, and locking a character clears its stored count.
 */
using UnityEngine;

public static class CharacterUnlockPrefs
{
	const string kFAppend = "CHARACTER_";
	const string kBAppend = "_UNLOCKED";
	const string kCollectable = "COLLECTABLE_COUNT";

	public static int GetCharacterCollectableCount(CharacterList.Type id)
	{
		Character character = CharacterData.Instance.Characters[(int)id];

		return PlayerPrefs.GetInt(kFAppend + id.ToString() + kCollectable, 0);
	}

	public static void SetCharacterCollectableCount(CharacterList.Type id, int totalAmount)
	{
		Character character = CharacterData.Instance.Characters[(int)id];

		PlayerPrefs.SetInt(kFAppend + id.ToString() + kCollectable, totalAmount);

		// Reaching or passing the target unlocks: with a target of 10, storing 12 unlocks the
		// character and storing 9 does not.
		if(totalAmount >= character.collectables)
		{
			SetCharacterUnlocked(id, true);
		}
	}

	public static void SetCharacterUnlocked(CharacterList.Type id, bool unlocked)
	{
		PlayerPrefsBoolean.SetBool(kFAppend + id.ToString() + kBAppend, unlocked);

		// The count is cleared only if one was ever stored, and the nested call can only pass true
		// back here, so the recursion ends after one step.
		if(!unlocked && PlayerPrefs.HasKey(kFAppend + id.ToString() + kCollectable))
		{
			SetCharacterCollectableCount(id, 0);
		}
	}

	public static bool GetCharacterUnlocked(CharacterList.Type id)
	{
		return PlayerPrefsBoolean.GetBool(kFAppend + id.ToString() + kBAppend, false);
	}

	public static void ResetAllUnlocks(int maxCharacters)
	{
		// Starts at 1, so character 0 keeps its unlock state and then becomes the selected
		// character.
		for(int i = 1; i < maxCharacters; ++i)
		{
			SetCharacterUnlocked((CharacterList.Type)i, false);
		}

		GamePrefs.CurrentCharacterID = 0;
	}
}
