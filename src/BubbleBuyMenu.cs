/*
 * Sells one bubble boost for a fixed 500 coins from a pause popup and refreshes the coin, price
 * and boost count texts once the open animation finishes and after each purchase attempt. When
 * coins run short, it shows the shared not-enough-currency popup, and BoughtMoreCoins is handed to
 * that popup as the callback that closes it and refreshes the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleBuyMenu : BaseMenu
{
	public Text bubbleCostText;
	public Text coinQuantity;
	public Text bubbleQuantity;

	public new GameController gameController;

	protected override void AnimOpenCompleteEvent()
	{
		UpdateText();
	}

	protected override void AnimExitCompleteEvent()
	{
	}

	/// <summary>
	/// Closes the popup and resumes play; GetBubblesUnpause does the same and then also triggers
	/// the powerup button.
	/// </summary>
	public void CloseBubbleMenu()
	{
		MenuManager.ClosePopup();
		gameController.OnResumeGame();
	}

	public void CloseBubbleMainMenu()
	{
		gameController.menuManager.ShowMenu(gameController.titleScreen);
	}

	public void BoughtMoreCoins()
	{
		MenuManager.ClosePopup();
		UpdateText();
	}

	public void BuyCoinsButton()
	{
		BuyBubble();
		UpdateText();
	}

	public void BuyBubble()
	{
		if (GamePrefs.Coins >= 500)
		{
			GamePrefs.Coins -= 500;
			GamePrefs.Boosts++;
		}
		else
		{
			// The shortfall is passed on, so a player holding 320 coins is asked for 500 - 320 =
			// 180 more.
			int coins = 500 - GamePrefs.Coins;
			notEnoughCurrenyPopup.InitForCurrencyType(Consumables.Currency.COINS, coins, BoughtMoreCoins, false);
			MenuManager.ShowPopup(notEnoughCurrenyPopup);
		}
	}

	public void GetBubblesUnpause()
	{
		MenuManager.ClosePopup();
		gameController.OnResumeGame();
		gameController.OnTriggerPowerupButton();
	}

	void UpdateText()
	{
		coinQuantity.text = GamePrefs.Coins.ToString("n0");
		bubbleCostText.text = 500.ToString("n0");
		bubbleQuantity.text = "X" + GamePrefs.Boosts.ToString("n0");
	}
}
