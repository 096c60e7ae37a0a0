/// <summary>
/// Character ids and how each is bought. The ids index CharacterData.Characters and name the saved
/// unlock keys, so append new characters rather than renumbering.
/// </summary>
public static class CharacterList
{
    public enum Type
    {
        ANGRY_GRAN = 0,
        MONKEY = 1,
        DUCK = 2,
        HORSE = 3,
        UNICORN = 4,
        PANDA = 5,
        SANTA = 6
    }

    public enum BuyType
    {
        COINS,
        EVENT
    }
}
