/*
 * A two-step rating prompt. The first yes press changes the text and rebinds the yes button, so a
 * second press opens the store rating page and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGamePopup : BasePopup
{
    public Button yesBtn;
    public Text displayText;

    public void YesButtonPress()
    {
        displayText.text = "WOULD YOU LIKE TO RATE THE GAME?";

        // Removing the listeners first means each press leaves exactly one handler on the button.
        yesBtn.onClick.RemoveAllListeners();
        yesBtn.onClick.AddListener(
            delegate
            {
                PluginInterface.NativeInstance.OpenStoreToRate();
                MenuManager.ClosePopup();
            }
        );
    }
}
