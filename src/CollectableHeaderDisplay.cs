/*
 * Shows the saved coin and gem totals, refreshing them each time the header is enabled and
 * whenever UpdateCollectableDisplay is called. It also switches all store buttons on or off
 * together, and shows or hides the purchase badges by type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The header bar with the saved coins and gems, the store buttons and the purchase-available
/// badges.
/// </summary>
public class CollectableHeaderDisplay : MonoBehaviour
{
    public Text coinsText;
    public Text gemsText;
    public Button[] storeButtons;
    public PurchaseAvaiableIcon[] purchaseIcons;

    private void OnEnable()
    {
        // Refreshing on enable means totals that changed while the header was hidden are correct
        // when it appears again.
        UpdateCollectableDisplay();
    }

    public void UpdateCollectableDisplay()
    {
        // The "n0" format adds group separators and drops decimals, so 12345 coins show as
        // "12,345" under the invariant culture.
        coinsText.text = GamePrefs.Coins.ToString("n0");
        gemsText.text = GamePrefs.Gems.ToString("n0");
    }

    public void SetStoreButtonsEnabled(bool enabled)
    {
        foreach (Button button in storeButtons)
        {
            button.interactable = enabled;
        }
    }

    public void SetPurchaseIconActive(PurchaseAvaiableIcon.PurchaseType type, bool active)
    {
        foreach (PurchaseAvaiableIcon icon in purchaseIcons)
        {
            // Every badge of the given type is toggled, not only the first one found.
            if (icon.purchaseType == type)
            {
                icon.gameObject.SetActive(active);
            }
        }
    }
}
