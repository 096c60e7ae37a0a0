/*
 * A popup that offers purchasable bundles when the player lacks coins or gems. InitForCurrencyType
 * sets the header, counts coin shortfalls in GamePrefs, and picks the IAPs whose rewards cover the
 * shortfall. It then copies those IAPs onto the fixed slots in avaiableItems, passing along the
 * purchase callback and the reward-popup flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IAPs;

public class NotEnoughCurrency : BasePopup
{
    public Text header;
    public BaseIAP[] avaiableItems;
    public BaseIAP[] iaps;
    public RectTransform panelRectTransform;

    public GameObject videoAdOption;

    public RecievedPopup recievePopup;

    public CollectableHeaderDisplay collectHeader;

    private const string kHeaderPrefix = "NOT ENOUGH ";

    private const float kVideoAdPanelOptionHeight = 1084;
    private const float kStandardPanelHeight = 884;

    /// <summary>
    /// Once the stored coin-popup count reaches this value, the taller panel height is used. Both
    /// branches deactivate videoAdOption, so the count only affects the height.
    /// </summary>
    private const int kNotEnoughCoinsShowsBeforeVideoAd = 3;

    [Header("WebGL Platform Specific")]
    public GameObject itemContainer;
    private const float kWebGLPanelHeight = 247;

    public void Start()
    {
        videoAdOption.SetActive(false);
        panelRectTransform.sizeDelta = new Vector2(panelRectTransform.sizeDelta.x, kStandardPanelHeight);
    }

    public void InitForCurrencyType(Consumables.Currency type, int amountShort, Action purchaseFunc = null, bool showRewardedPopup = true)
    {
        // The check runs before the increment below. A stored count of 3 gives 1084 on that call,
        // while counts 0 to 2 give 884.
        if (GamePrefs.NotEnoughCoinsPopupCount >= kNotEnoughCoinsShowsBeforeVideoAd && type == Consumables.Currency.COINS)
        {
            videoAdOption.SetActive(false);
            panelRectTransform.sizeDelta = new Vector2(panelRectTransform.sizeDelta.x, kVideoAdPanelOptionHeight);
        }
        else
        {
            videoAdOption.SetActive(false);
            panelRectTransform.sizeDelta = new Vector2(panelRectTransform.sizeDelta.x, kStandardPanelHeight);
        }

        switch (type)
        {
            case Consumables.Currency.COINS:
                header.text = "NOT ENOUGH COINS!";
                // Only coin shortfalls are counted; a gems popup leaves the count unchanged.
                GamePrefs.NotEnoughCoinsPopupCount++;
                break;

            case Consumables.Currency.GEMS:
                header.text = "NOT ENOUGH GEMS!";
                break;
        }

        BaseIAP[] sortedIAPs = SortIAPs(type, amountShort);

        // Every slot must be filled. If there are fewer matching IAPs than slots, an
        // ArgumentException is thrown after the earlier slots have already been set up.
        for (int i = 0; i < avaiableItems.Length; i++)
        {
            if (i < sortedIAPs.Length)
            {
                avaiableItems[i].type = sortedIAPs[i].type;
                avaiableItems[i].rewards = sortedIAPs[i].rewards;
                avaiableItems[i].onPurchaseFunc = purchaseFunc;
                avaiableItems[i].showRewardPopup = showRewardedPopup;
                avaiableItems[i].Init();
            }
            else
            {
                throw new ArgumentException("Not enough avaiable IAPs to fill out the NotEnoughCurrency popup you need to rethink pricing or this popup needs rethinking about what it displays.");
            }
        }
    }

    /// <summary>
    /// Keeps, in iaps order, each IAP that has a reward of the given currency worth at least
    /// shortby. An IAP is added once for each such reward. Example: with shortby 500 and coin
    /// rewards of 250, 1000 and 5000, the last two are kept.
    /// </summary>
    private BaseIAP[] SortIAPs(Consumables.Currency type, int shortby)
    {
        List<BaseIAP> sortedList = new List<BaseIAP>();

        foreach (var iap in iaps)
        {
            foreach (var reward in iap.rewards)
            {
                if (reward.type == type && reward.value >= shortby)
                {
                    sortedList.Add(iap);
                }
            }
        }

        return sortedList.ToArray();
    }

    public void WatchVideoAd()
    {
    }
}
