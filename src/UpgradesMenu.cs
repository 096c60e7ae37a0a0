/// <summary>
/// The power-up upgrades screen: buying a power-up's next level with coins.
/// </summary>
public class UpgradesMenu : BaseMenu
{
    /// <summary>
    /// Charges the next level's cost and raises the level by one, or shows the not-enough-coins
    /// popup with the shortfall.
    /// </summary>
    public void BuyUpgrade(UpgradeItemDisplay item)
    {
        int level = UpgradePrefs.GetUpgradeValue(item.type);
        int cost = ItemUpgradeData.Instance.ItemList[(int)item.type].upgrades[level + 1].cost;

        if (GamePrefs.Coins >= cost)
        {
            GamePrefs.Coins -= cost;
            UpgradePrefs.SetUpgradeValue(item.type, level + 1);
            header.UpdateCollectableDisplay();
            item.IncrementSlot(level);
            AVAchievementManager achievements = AVAchievementManager.Instance;
            achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Upgrade, 1f);
            achievements.SaveAll();
            GamePrefs.AchivementCount = achievements.AchievementList.FindAll(a => a.IsComplete).Count;
        }
        else
        {
            notEnoughCurrenyPopup.InitForCurrencyType(Consumables.Currency.COINS, cost - GamePrefs.Coins);
            MenuManager.ShowPopup(notEnoughCurrenyPopup);
        }
    }
}
