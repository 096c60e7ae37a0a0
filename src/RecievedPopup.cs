/*
 * Shows what the player received: either a character, drawn with its spine skin, or an amount of
 * coins or gems with an icon and a RESTORED or RECIEVED title. The currency Init records its
 * amount in previousCoins or previousGems, and the three-argument Init adds these to its own
 * amounts, so a coins grant followed by a gems grant is shown as one combined line. The queue
 * methods delay showing until this popup is closed. The character path also waits until no other
 * popup is active.
 */
using System.Collections;
using IAPs;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class RecievedPopup : BasePopup{
    public AudioController.MenuAudioType AudioType
    {
	    get { return _audioType; }
    }

	public Text desc;
	public Image icon;
	public GameObject icon_Double_Object;
	public GameObject icon_Object;
	public Text titlePopup;
	public SkeletonGraphic characterSkel;
	public GameObject moreButton;
	public GameObject okButton;
	[SpineSlot] public string characterShadow;

	public Sprite smallCoinRewardSprite;
	public Sprite smallGemRewardSprite;

	/// <summary>
	/// Set by the currency Init to the coin or gem spend sound and read through AudioType.
	/// </summary>
	private AudioController.MenuAudioType _audioType;

	public int previousGems;
	public int previousCoins;

	public void Init(Character c, bool restored)
	{
		titlePopup.text = restored ? "RESTORED!" : "RECIEVED!";
		desc.text = c.name;

		icon.gameObject.SetActive(false);

		characterSkel.gameObject.SetActive(true);
		characterSkel.Skeleton.SetSkin(c.menuSpineSkin);
		// Zero alpha hides the character's shadow slot in this view.
		characterSkel.Skeleton.FindSlot(characterShadow).SetColor(new Color(0f, 0f, 0f, 0f));
	}

	public void Init(bool moreBuy, int coins, int gems)
	{
		moreButton.SetActive(false);
		okButton.SetActive(true);

		// For example, if the previous grant was 500 coins and this call adds 5 gems, both totals
		// are positive and the text reads "500 Coins + 5 Gems" with the double icon.
		coins += previousCoins;
		gems += previousGems;

		if (coins > 0 && gems > 0)
		{
			icon_Double_Object.SetActive(true);
			icon_Object.SetActive(false);

			desc.text = coins.ToString("n0") + " Coins" + " + " + gems.ToString("n0") + " Gems";
		}
		else
		{
			icon_Double_Object.SetActive(false);
			icon_Object.SetActive(true);

			if (coins > 0)
			{
				icon.sprite = smallCoinRewardSprite;
				desc.text = coins.ToString("n0") + " Coins";
			}
			else
		 	{
			 	icon.sprite = smallGemRewardSprite;
			 	desc.text = gems.ToString("n0") + " Gems";
			}
		}
	}


	public void Init(Consumables.Currency type, int amount, Sprite purchaseIcon, bool restored, bool moreBuy)
	{
		// Null checks let the popup work when the icon objects are not assigned.
		if (icon_Double_Object)
		{
			icon_Double_Object.SetActive(false);
		}

		if (icon_Object)
		{
		   icon_Object.SetActive(true);
		}

		titlePopup.text = restored ? "RESTORED!" : "RECIEVED!";

		icon.gameObject.SetActive(true);

		characterSkel.gameObject.SetActive(false);

		desc.text = amount.ToString("n0");

		switch (type)
		{
		   case Consumables.Currency.COINS:
			    // The other currency is zeroed, so only this grant carries into a later combined
			    // Init.
			    previousGems = 0;
			    previousCoins = amount;

                _audioType = AudioController.MenuAudioType.SPEND_COINS;
                
                desc.text += " COINS";

                icon.sprite = (purchaseIcon != null)
                              ? purchaseIcon
                              : smallCoinRewardSprite;
			    break;
		   case Consumables.Currency.GEMS:
			   previousGems = amount;
			   previousCoins = 0;

                _audioType = AudioController.MenuAudioType.SPEND_GEMS;
			    
                // Exactly one gem reads GEM. Every other amount, including zero, reads GEMS.
                desc.text += (amount == 1)
                             ? " GEM"
                             : " GEMS";

                icon.sprite = (purchaseIcon != null)
                              ? purchaseIcon
                              : smallGemRewardSprite;
				break;
		}

		// moreBuy shows the more button in place of OK.
		if (moreBuy)
		{
			if (moreButton != null)
			{
				moreButton.SetActive(true);
			}

			if (okButton != null)
			{
				okButton.SetActive(false);
			}
		}
		else
		{
			if (moreButton != null)
			{
				moreButton.SetActive(false);
			}

			if (okButton != null)
			{
				okButton.SetActive(true);
			}
		}
	}

	public void QueuePopup(Consumables.Currency type, int amount, Sprite purchaseIcon, bool restored)
	{
		StartCoroutine(QueuePopupRoutine(type, amount, purchaseIcon, restored));
	}

	public void QueuePopup(Character c, bool restored)
	{
		StartCoroutine(QueuePopupRoutine(c, restored));
	}

	IEnumerator QueuePopupRoutine(Character c, bool restored)
	{
		// Waiting one frame first lets a popup opening this frame register before the checks run.
		yield return Yield.EndOfFrame;

		while (IsOpen || MenuManager.IsPopupActive())
		{
			yield return Yield.EndOfFrame;
		}

		Init(c, restored);

		MenuManager.ShowPopup(this);
	}

    IEnumerator QueuePopupRoutine(Consumables.Currency type, int amount, Sprite purchaseIcon, bool restored)
	{
		yield return Yield.EndOfFrame;
		// Unlike the character routine, this waits only for this popup to close, not for other
		// popups.
		while (IsOpen)
		{
			yield return Yield.EndOfFrame;
		}

		Init(type, amount, purchaseIcon, restored, false);

		MenuManager.ShowPopup(this);
	}
}
