/*
 * Offers to skip a mission for a coin cost taken from MissionManager, sizing the cost label to the
 * text, and runs the skip callback passed to InitForMissionSkip. OnVideoAdRewarded grants coins,
 * shows the received popup and shrinks the panel back to its standard height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkipMissionPopup : BasePopup
{
	public GameObject coinCost;
	public GameObject vidCost;

	int skipMissionWatch;

	public Text costTxt;
	public RectTransform costRectTransform;
	public RectTransform coinIconRectTransform;

	public float letterWidth;

	Action missionSkipCallback;

	const float kPadding = 20f;

	public RectTransform panelRectTransform;

	public GameObject videoAdOption;
	public RecievedPopup recievePopup;

	public CollectableHeaderDisplay collectHeader;

	const string kHeaderPrefix = "NOT ENOUGH ";
	const float kVideoAdPanelOptionHeight = 1084f;
	const float kStandardPanelHeight = 884f;
	const int kNotEnoughCoinsShowsBeforeVideoAd = 3;

	public void InitForMissionSkip(Action missionSkipCallback)
	{
		string costStr = MissionManager.Instance.GetSkipCost().ToString("n0");

		costTxt.text = costStr;
		// The width grows with the number of characters. For example, "1,500" is 5 characters, so
		// with a letterWidth of 30 the width is 5 * 30 + 20 = 170.
		costRectTransform.sizeDelta = new Vector2(costStr.Length * letterWidth + kPadding, costRectTransform.sizeDelta.y);

		this.missionSkipCallback = missionSkipCallback;

		coinCost.SetActive(true);
		vidCost.SetActive(false);
	}

	public void SkipMission()
	{
		if (missionSkipCallback != null)
		{
			missionSkipCallback();
		}
	}

	public void SkipMissionVideo()
	{
	}

	public void WatchVideoAd()
	{
	}

	void OnVideoAdRewarded()
	{
		// Grants 1000 coins. The header is refreshed before the popup shows the grant, and the
		// video option is then hidden with the panel set back to its standard height.
		GamePrefs.Coins += 1000;
		collectHeader.UpdateCollectableDisplay();
		recievePopup.Init(Consumables.Currency.COINS, 1000, null, false, false);
		MenuManager.ShowPopup(recievePopup);
		videoAdOption.SetActive(false);
		panelRectTransform.sizeDelta = new Vector2(panelRectTransform.sizeDelta.x, kStandardPanelHeight);
	}
}
