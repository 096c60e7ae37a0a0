/*
 * Turns a product entry from IAPManager into a buyable item and, once the store reports payment,
 * into saved rewards. Init is expected to run first: it fills rewards and characters and registers
 * the item, so IAPManager can find a granter when no purchaser is given. Purchase hands the entry
 * to IAPManager, which calls OnPurchased on this item after a paid purchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IAPs
{
    /// <summary>
    /// A store item for one product. Init registers it with the IAPManager, takes the product's
    /// rewards and characters from the data when none are set, shows the price and wires the buy
    /// button. A paid purchase grants the rewards and characters, shows the popup, then runs
    /// onPurchaseFunc.
    /// </summary>
    public class BaseIAP : MonoBehaviour
    {
        public IAPEnumType type;
        public Types.CharacterIAP[] characters;
        public Types.CurrencyIAP[] rewards;
        public RecievedPopup popup;
        public Action onPurchaseFunc;
        public bool showRewardPopup = true;

        public Text priceText;
        public Button buyButton;

        private bool _buttonWired;

        public void Init()
        {
            IAPManager.IAPEntry entry = IAPManager.Instance.IAPs[(int)type];

            // Arrays set on the component win; only an empty or null one is replaced by the
            // entry's.
            if (rewards == null || rewards.Length == 0)
            {
                rewards = entry.rewards;
            }

            if (characters == null || characters.Length == 0)
            {
                characters = entry.characters;
            }

            if (priceText != null)
            {
                priceText.text = entry.data.price;
            }

            // Init may run more than once (IAPItemPromoDisplay calls it on every enable); the flag
            // keeps a single listener, so one click starts one purchase.
            if (buyButton != null && !_buttonWired)
            {
                buyButton.onClick.AddListener(Purchase);
                _buttonWired = true;
            }

            IAPManager.Instance.Register(this);
        }

        public void Purchase()
        {
            // Passing this makes this item the granter, even when another BaseIAP of the same type
            // is registered.
            IAPManager.Instance.AttemptPurchase(IAPManager.Instance.IAPs[(int)type], this);
        }

        public void OnPurchased()
        {
            int coins = 0;
            int gems = 0;

            // Rewards of any other currency are skipped. Example: COINS 500, COINS 250 and GEMS 10
            // give coins 750 and gems 10.
            foreach (Types.CurrencyIAP reward in rewards)
            {
                switch (reward.type)
                {
                    case Consumables.Currency.COINS:
                        coins += reward.value;
                        break;
                    case Consumables.Currency.GEMS:
                        gems += reward.value;
                        break;
                }
            }

            GamePrefs.Coins += coins;
            GamePrefs.Gems += gems;

            foreach (Types.CharacterIAP character in characters)
            {
                CharacterData.Instance.UnlockCharacter(character.id);
            }

            PlayerPrefs.Save();

            foreach (CollectableHeaderDisplay header in FindObjectsOfType<CollectableHeaderDisplay>())
            {
                header.UpdateCollectableDisplay();
            }

            if (showRewardPopup && popup != null)
            {
                ShowPopup(coins, gems);
            }

            // Runs last, after the popup is shown; the promo display passes its DisableItem here,
            // which hides the object.
            if (onPurchaseFunc != null)
            {
                onPurchaseFunc();
            }
        }

        private void ShowPopup(int coins, int gems)
        {
            // A character takes precedence over currency, and only the first one is shown; several
            // rewards are shown as one combined coin and gem total.
            if (characters.Length > 0)
            {
                popup.Init(CharacterData.Instance.Characters[(int)characters[0].id], false);
            }
            else if (rewards.Length == 1)
            {
                popup.Init(rewards[0].type, rewards[0].value, rewards[0].displayImage, false, false);
            }
            else
            {
                popup.previousCoins = 0;
                popup.previousGems = 0;
                popup.Init(false, coins, gems);
            }

            MenuManager.ShowPopup(popup);
        }
    }
}
