/*
 * Drives a free-reward button that offers gems or coins and then shows what was received. Init
 * re-enables the button and resets the daily gem counter once a day has passed since its start
 * time. It also hides the received views and picks the offered currency. CurrencyType picks gems
 * while fewer than five daily gem rewards have been counted, and coins after that. SetRecievedObj
 * disables the button and chooses among the coins-only, gems-only and combined received views
 * based on which amounts are non-zero, then writes the amounts into every label. Most object
 * references are null-checked, but the two label arrays are not.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class FreeButton : MonoBehaviour {
    public CollectableHeaderDisplay header;
    public WatchAdvert watchAdPopup;
    public RecievedPopup recievePopup;
    public Button button;
    public GameObject freeGemsObj;
    public GameObject freeCoinsObj;
    public GameObject recievedFreeCoinsObj;
    public GameObject recievedFreeGemsObj;
    public GameObject recievedFreeCoinsAndGems;
    public GameObject watchVideoForCoinsObj;
    public CarouselDisplay carousel;
    public Text[] coinQuants;
    public Text[] gemQUants;
    public FreeButton freeButtonUpdate;
    public bool doubleUpAfter;
    public bool addativeBonus;
    public bool showConfirmationPopup = true;
    public bool updateQuant = true;

    private const int kRewardGems = 1;
    private const int kRewardCoins = 1000;

    #region Life Cycle -------------------------------------------------------

        public void Init() {
            if (button != null)
                button.interactable = true;
            // If the start time is yesterday at 10:00, any time after 10:00 today resets the
            // counter to 0, so gems are offered again. The start time itself is not changed here.
            if (DateTime.Now > GamePrefs.DailyGemRewardStartTime.AddDays(1)) {
                GamePrefs.DailyGemRewardCounter = 0;
            }
            if (recievedFreeGemsObj != null) 
                recievedFreeGemsObj.SetActive(false);
            if (recievedFreeCoinsObj != null) 
                recievedFreeCoinsObj.SetActive(false);
        
            SetCurrencyObj(CurrencyType);
        }
    
    #endregion

    public void SetCurrencyObj(Consumables.Currency cur) {
        // Any other currency value leaves both objects as they are.
        switch(cur) {
            case Consumables.Currency.GEMS:
                if (freeCoinsObj != null) freeCoinsObj.SetActive(false);
                if (freeGemsObj != null)  freeGemsObj.SetActive(true);
                break;
            case Consumables.Currency.COINS:
                if (freeCoinsObj != null) freeCoinsObj.SetActive(true);
                if (freeGemsObj != null) freeGemsObj.SetActive(false);
                break;
        }
    }

    public void SetRecievedObj(int prevCoins, int prevGems) {
        if(button != null) button.interactable = false;
        if (watchVideoForCoinsObj != null) 
            watchVideoForCoinsObj.SetActive(false);
        if (carousel != null)
            carousel.EnableCarousel();
        // With updateQuant false, only the button, video and carousel steps above take effect.
        if (!updateQuant)
            return;
        // These views are hidden first, so each branch below only needs to turn one on.
        if (freeCoinsObj != null)
            freeCoinsObj.SetActive(false);
        if (recievedFreeCoinsObj != null)
            recievedFreeCoinsObj.SetActive(false);
        if (recievedFreeCoinsAndGems != null) 
            recievedFreeCoinsAndGems.SetActive(false);
        
        // Coins only: gem labels show "0".
        if (prevCoins > 0 && prevGems == 0) {
            if (freeCoinsObj != null)
                freeCoinsObj.SetActive(false);
            if (recievedFreeCoinsObj != null)
                recievedFreeCoinsObj.SetActive(true);
            if (recievedFreeCoinsAndGems != null) 
                recievedFreeCoinsAndGems.SetActive(false);
            
            for (int i = 0; i < coinQuants.Length; i++) {
                coinQuants[i].text = prevCoins.ToString();
            }
            for (int i = 0; i < gemQUants.Length; i++) {
                gemQUants[i].text = "0";
            }
        }
        else if (prevCoins == 0 && prevGems > 0) {
            if (recievedFreeGemsObj != null) 
                recievedFreeGemsObj.SetActive(true);
            if (freeGemsObj != null)
                freeGemsObj.SetActive(false);
            if (recievedFreeCoinsAndGems != null) 
                recievedFreeCoinsAndGems.SetActive(false);
            
            for (int i = 0; i < coinQuants.Length; i++) {
                coinQuants[i].text = "0";
            }
            Debug.Log(prevGems.ToString());
            for (int i = 0; i < gemQUants.Length; i++) {
                gemQUants[i].text = prevGems.ToString();
            }
        }
        else {
            if (freeCoinsObj != null)
                freeCoinsObj.SetActive(false);
            if (recievedFreeGemsObj != null) 
                recievedFreeGemsObj.SetActive(false);
            if (freeGemsObj != null) 
                freeGemsObj.SetActive(false);
            if (recievedFreeCoinsAndGems != null)
                recievedFreeCoinsAndGems.SetActive(true);
            
            for (int i = 0; i < coinQuants.Length; i++) {
                coinQuants[i].text = prevCoins.ToString();
            }
            for (int i = 0; i < gemQUants.Length; i++) {
                gemQUants[i].text = prevGems.ToString();
            }
        }
    }

    /// <summary>
    /// A counter of 4 gives GEMS; a counter of 5 or more gives COINS.
    /// </summary>
    public Consumables.Currency CurrencyType {
        get {
            return GamePrefs.DailyGemRewardCounter < 5 ? Consumables.Currency.GEMS : Consumables.Currency.COINS;
        }
    }

    #region Ad Code ----------------------------------------------------------

        public void WatchVideoAdForReward() {
            // empty, for web build compile
        }

        public void WatchVideoAdForReward(int coinVal, int gemVal) {
            // empty, for web build compile
        }

    #endregion
}
