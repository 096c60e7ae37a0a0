/*
 * Asks whether the player wants to watch an advert, with the reward line chosen by currency; OnYes
 * only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class WatchAdvert : BasePopup
{
    public Text rewardTxt;

    public const string kDisplayTextPrefix = "DO YOU WANT TO WATCH AN ADVERT";

	public void SetDisplayText(Consumables.Currency type)
	{
		switch (type)
		{
			case Consumables.Currency.COINS:
				rewardTxt.text = kDisplayTextPrefix + "\nFOR FREE COINS?";
				break;
			case Consumables.Currency.GEMS:
				rewardTxt.text = kDisplayTextPrefix + "\nFOR A FREE GEM?";
				break;
		}
	}

	public void OnYes()
	{
		MenuManager.ClosePopup();
	}
}
