namespace Consumables
{
    /// <summary>
    /// Stored as its number in the data files, so keep the values unchanged.
    /// </summary>
    public enum Currency
    {
        COINS = 0,
        GEMS = 1
    }
}
