using UnityEngine;

/// <summary>
/// The scene's letter sprites, A to Z, for the daily word.
/// </summary>
public class SpritesMapObject : MonoBehaviour
{
    public static SpritesMapObject Instance;

    public Sprite[] letterSprites;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Case is ignored. Anything outside A to Z has no sprite and gives null.
    /// </summary>
    public Sprite GetLetterSprite(char letter)
    {
        int index = char.ToUpperInvariant(letter) - 'A';
        if (letterSprites == null || index < 0 || index >= letterSprites.Length)
        {
            return null;
        }
        return letterSprites[index];
    }
}
