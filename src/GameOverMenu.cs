/*
 * When its open animation completes, this menu sets up a tally of the finished run. Five counting
 * coroutines run the score, then the distance, then coins and gems, across three equal slices of
 * the tally sound's length. A full-screen button covers that span, and a tap on it calls
 * StopTally, which jumps every counter to its final value. The same pass fills the carousel with
 * house ad buttons from the end-of-level slot, or from offline fallbacks when that slot is empty.
 * It then waits for the carousel and the mission display to become active before enabling them.
 * OnEnable zeroes the texts before each showing.
 */
using System.Collections;
using System.Collections.Generic;
using Consumables;
using IAPs;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Magic;


public class GameOverMenu : BaseMenu
{
	[Header("Specific Menu Params")]
	public Text coinTxt;
	public Text coinTxt2;
	public Text gemTxt;
	public Text heightTxt;
	public Text scoreTxt;

	public GameObject justCoinsPannel;
	public GameObject coinsGemsPannel;

	public GameObject heightObj;
	public GameObject scoreObj;

	public MissionSetDisplay missionSet;
	public Transform missionSetContainer;

	public RecievedPopup recievePopup;
	public Button houseAdTemplate;
	public IAPItemPromoDisplay starterPackPromo;

	public GameObject watchVideoForCoinsObj;

	public CarouselDisplay carousel;
	
	public FreeButton freeGemsCoinsBtn;

	public Button hackyFullScreenBtn;

	/// <summary>
	/// Ad buttons made so far. The entry at a position is rebound on a later setup rather than
	/// instantiated again.
	/// </summary>
	private List<Button> _houseAds = new List<Button>();
	/// <summary>
	/// Becomes true once at least one ad button exists, and after that the whole carousel setup in
	/// AnimOpenCompleteEvent is skipped.
	/// </summary>
	private bool _houseAdWheelSet;
	
	private const float kHouseAdsRefreshTime = 3.5f;
	private const float kHouseAdScrollTime = 1f;

	// Counter coroutines that we can stop if players skip the animation
	private Coroutine _coinTally;
	private Coroutine _coinTally2;
	private Coroutine _gemTally;
	private Coroutine _scoreTally;
	private Coroutine _distTally;
	/// <summary>
	/// Set and cleared only by SetTallying. While it is false, StopTally does nothing but hide the
	/// skip button.
	/// </summary>
	private bool _tallyActive;

	public bool IsTallyActive
	{
		get
		{
			return _tallyActive;
		}
	}

	#region Platform Android/iOS Specific

	//--------Anything beneath here is Platform specific, pointless on WebGl

	#endregion

	#region WebGL Platform Specific
	//----------Anything below is Platform specific, pointless on Android/iOS
	
	[Header("WebGL Platform Specific")]
	public GameObject webGLMoreGamesBtn;
	public HorizontalOrVerticalLayoutGroup endOfLevelLayout;
	public WebHouseAdvert houseAd;

	#endregion
	
	// ----------------------------------------

	protected override void Awake()
	{
		base.Awake();
		
		houseAdTemplate.gameObject.SetActive(false);
	}

	private void Start()
	{
		// The starter pack is sized to the full carousel viewport width, and the video item to 12
		// units less.
		starterPackPromo.GetComponent<LayoutElement>().minWidth = carousel.scrollRectTransform.rect.width;
		watchVideoForCoinsObj.GetComponent<LayoutElement>().minWidth = carousel.scrollRectTransform.rect.width - 12f;
	}

	/// <summary>
	/// The promo is shown only if it has not been bought and the local time is before its start
	/// time plus its duration. For example, a start at 10:00 with 48 hours shows it until 10:00 two
	/// days later. The name comes from the PROMO_STARTER_PACK entry, while the duration comes from
	/// the entry at the promo's saleType.
	/// </summary>
	private void SetStarterPackEnabled()
	{
		var iapName = IAPManager.Instance.IAPs[(int)IAPManager.PromoIAP.PROMO_STARTER_PACK].data.name;
		var promoDurationHours = IAPManager.Instance.IAPs[(int)starterPackPromo.saleType].promoDurationHours;
		bool timeCheck = System.DateTime.Now < IAPPrefs.PromoIAPStartTime(iapName).AddHours(promoDurationHours);

		if (!IAPPrefs.HasPurchasedIAP(iapName) && timeCheck)
		{
			starterPackPromo.gameObject.SetActive(true);
			// When the promo item is later hidden, this callback re-enables the carousel.
			starterPackPromo.onAfterItemDisabled = carousel.EnableCarousel;
		}
		else
		{
			starterPackPromo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps the skip button visible and the tally flag set for totalDuration seconds. StopTally
	/// hides the button early but does not stop this coroutine, so the flag clears only when the
	/// wait ends.
	/// </summary>
	private IEnumerator SetTallying(float totalDuration)
	{
		hackyFullScreenBtn.gameObject.SetActive(true);
		_tallyActive = true;
		yield return Yield.WaitSeconds(totalDuration);
		_tallyActive = false;
		hackyFullScreenBtn.gameObject.SetActive(false);
	}

	protected override void AnimOpenCompleteEvent()
	{
		// reset tally button callback
		//------------------------------
		hackyFullScreenBtn.onClick.RemoveAllListeners();
		// Clearing listeners first keeps repeated openings from stacking several StopTally
		// handlers on one button.
		hackyFullScreenBtn.onClick.AddListener(() =>
		{
			StopTally();
		});

		// to display or not to display score and/or height
		//----------------------------------------------
		scoreObj.SetActive(true);
		heightObj.SetActive(true);

		SetStarterPackEnabled();

		watchVideoForCoinsObj.SetActive(false);
		
		freeGemsCoinsBtn.Init();

		header.SetStoreButtonsEnabled(true);
		header.UpdateCollectableDisplay();

		print(GameController.GemsInCurrentGame);

		// The gem panel appears only when gems were collected this run. Both coin texts are
		// counted below, so whichever panel is visible shows the coin total.
		if (GameController.GemsInCurrentGame > 0)
		{
			justCoinsPannel.SetActive(false);
			coinsGemsPannel.SetActive(true);
		}
		else
		{
			justCoinsPannel.SetActive(true);
			coinsGemsPannel.SetActive(false);
		}
		
		// start tallies
		//----------------------
		float totalTallyTime = AudioController.instance.gameOverScreenScoresTally.length;
		// Each counter gets a third of the clip. With a 3 second clip, the score counts from 0 to
		// 1 s, the distance from 1 to 2 s, and coins and gems from 2 to 3 s.
		float tallyTime = totalTallyTime / 3;
		StartCoroutine(SetTallying(totalTallyTime));
		_scoreTally = StartCoroutine(IncrementText(scoreTxt, ScoreManager.Score, tallyTime));
		// The distance is truncated to a whole number before counting.
		_distTally = StartCoroutine(IncrementText(heightTxt, (int)GamePrefs.DistanceLast, tallyTime, tallyTime));
		_coinTally = StartCoroutine(IncrementText(coinTxt, GameController.CoinsInCurrentGame, tallyTime, tallyTime * 2));
		_coinTally2 = StartCoroutine(IncrementText(coinTxt2, GameController.CoinsInCurrentGame, tallyTime, tallyTime * 2));
		_gemTally = StartCoroutine(IncrementText(gemTxt, GameController.GemsInCurrentGame, tallyTime, tallyTime * 2));

		AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.GAME_OVER_TALLY_SCORES);
		
		// Init Carousel if not already done
		//----------------------------------------
		var recTrans = carousel.scrollRectTransform;
		// The wheel is set once it has ad buttons. They are reused by index and created only when
		// the list is too short, so a later setup does not duplicate them.
		if (!_houseAdWheelSet)
		{
			// If the slot is null, no buttons are made and the wheel stays unset, so the next
			// opening tries again.
			var slot = PluginInterface.HouseAdInstance.GetAdsWithSlotID(AdConstants.END_OF_LEVEL_SLOT);
			if (slot != null)
			{
				if (slot.AdList.Count > 0)
				{
					var ads = slot.AdList;
					for (int i = 0; i < ads.Count; i++)
					{
						var ad = ads[i];

						if (ad != null && ad.image != null)
						{
							Button adButton = null;
							// A button is instantiated under the carousel container only when the
							// list has no entry at this position; otherwise the existing one is
							// rebound.
							if (i >= _houseAds.Count)
							{
								// create new house ad button
								adButton = Button.Instantiate(houseAdTemplate) as Button;
								adButton.transform.SetParent(carousel.itemContainerRectTransform.transform);
								adButton.gameObject.SetActive(true);
							
								_houseAds.Add(adButton);
							}
							else
							{
								adButton = _houseAds[i];
							}

							var tex = ad.image;
							adButton.onClick.RemoveAllListeners();
							// The lambda captures the ad declared inside this iteration, so each
							// button opens its own ad's marketplace link.
							adButton.onClick.AddListener(() =>
							{
								Debug.Log("Opening house advert link at: " +
								          AdConstants.MARKETPLACE_PREFIX + ad.adURL);
								Wand.OpenGmg(AdConstants.MARKETPLACE_PREFIX + ad.adURL);
							});

							var adImage = adButton.GetComponent<Image>();
							if (tex != null)
							{
								var sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height),
									new Vector2(0.5f, 0.5f));
								adImage.sprite = sprite;

								adImage.enabled = true;
								adImage.color = new Color(1, 1, 1, 1);
								adImage.transform.localScale = new Vector3(1, 1, 1);

								var layout = adButton.GetComponent<LayoutElement>();
								// Each ad takes half the viewport minus the layout spacing. A 600
								// wide viewport with spacing 20 gives 280. Its height copies the
								// starter pack's preferred height, so the items line up.
								layout.minWidth = recTrans.rect.width/2 - carousel.horizontalLayout.spacing;
								layout.minHeight = starterPackPromo.GetComponent<LayoutElement>().preferredHeight;
								layout.preferredHeight = layout.minHeight;
							}
							else
							{
								adImage.sprite = null;
							}
						}

					}
				}
				
				else
				{
					// house ads are fucking useless, time for backups!
					
					var backups = OfflineAds.FetchFallbackScrolling();

					// Fallback ads are built into buttons the same way, but only when the slot
					// exists and its ad list is empty.
					if (backups != null)
					{
						for (int i = 0; i < backups.Length; i++)
						{
							var ad = backups[i];

							if (ad != null && ad.image != null)
							{
								Button adButton = null;
								if (i >= _houseAds.Count)
								{
									// create new house ad button
									adButton = Button.Instantiate(houseAdTemplate) as Button;
									adButton.transform.SetParent(carousel.itemContainerRectTransform.transform);
									adButton.gameObject.SetActive(true);
							
									_houseAds.Add(adButton);
								}
								else
								{
									adButton = _houseAds[i];
								}

								var tex = ad.image;
								adButton.onClick.RemoveAllListeners();
								adButton.onClick.AddListener(() =>
								{
									Debug.Log("Opening house advert link at: " +
									          AdConstants.MARKETPLACE_PREFIX + ad.adURL);
									Wand.OpenGmg(AdConstants.MARKETPLACE_PREFIX + ad.adURL);
								});

								var adImage = adButton.GetComponent<Image>();
								if (tex != null)
								{
									var sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height),
										new Vector2(0.5f, 0.5f));
									adImage.sprite = sprite;

									adImage.enabled = true;
									adImage.color = new Color(1, 1, 1, 1);
									adImage.transform.localScale = new Vector3(1, 1, 1);

									var layout = adButton.GetComponent<LayoutElement>();
									layout.minWidth = recTrans.rect.width/2 - carousel.horizontalLayout.spacing;
									layout.minHeight = starterPackPromo.GetComponent<LayoutElement>().preferredHeight;
									layout.preferredHeight = layout.minHeight;
								}
								else
								{
									adImage.sprite = null;
								}
							}
						}
						
						
					}
				}	

			}	
			// An empty result, for example when every ad lacked an image, leaves the wheel unset
			// so setup runs again on the next opening.
			_houseAdWheelSet = _houseAds.Count > 0;
		}

		StartCoroutine(EnableCarouselWhenActive());

		// Display mission results
		//----------------------------------
		missionSet.SetEnabled(missionSetContainer, MissionSetDisplay.ParentMenu.GAME_OVER);
		StartCoroutine(ResetMissionDisplayWhenAvaiable());

	}

	/// <summary>
	/// Enabling is deferred until the carousel is active in the hierarchy, checking at each end of
	/// frame.
	/// </summary>
	private IEnumerator EnableCarouselWhenActive()
	{
		while (!carousel.gameObject.activeInHierarchy)
		{
			yield return Yield.EndOfFrame;
		}

		carousel.EnableCarousel();
	}

	protected override void AnimExitCompleteEvent()
	{
		// These are hidden on exit and turned back on when the next open animation completes.
		scoreObj.SetActive(false);
		heightObj.SetActive(false);
	}

	public void OnEnable()
	{
		// Each time the object is enabled, the texts restart at zero instead of showing the
		// previous run's totals before the tally begins.
		scoreTxt.text = coinTxt.text = coinTxt2.text = gemTxt.text = "0";
		heightTxt.text = "0m";
	}

	private IEnumerator ResetMissionDisplayWhenAvaiable()
	{
		while (!missionSet.gameObject.activeInHierarchy)
		{
			yield return null;
		}

		missionSet.RunSet(false, false);
	}

	#region Counter Scripts

	/// <summary>
	/// After the stagger delay, each frame shows the target scaled by the elapsed fraction,
	/// truncated to an int. For example, a target of 900 over 1 second shows 450 at 0.5 s. The loop
	/// ends once the counter passes time, and the last frame can stop short, so the exact target is
	/// written afterwards. Height values get an "m" suffix.
	/// </summary>
	private IEnumerator IncrementText(Text display, int targetNum, float time, float staggerTime = 0.0f)
	{
		// Quick hack to prevent coins still being worked out
		if (staggerTime > 0.0f)
		{
			yield return Yield.WaitSeconds(staggerTime);
		}

		float counter = 0.0f;
		while (counter <= time)
		{
			// The "n0" format adds the culture's group separators and no decimals.
			display.text = ((int)((targetNum / time) * counter)).ToString("n0");;
			if (display == heightTxt)
			{
				display.text += "m";
			}

			counter += Time.deltaTime;
			yield return Yield.EndOfFrame;
		}

		// Make sure the final value is correct
		display.text = targetNum.ToString("n0");
		if (display == heightTxt)
		{
			display.text += "m";
		}
	}

	public void StopTally()
	{
		// Outside the tally window nothing is stopped and no text is rewritten.
		if (_tallyActive)
		{
			if (_scoreTally != null)
			{
				StopCoroutine(_scoreTally);
			}

			if (_distTally != null)
			{
				StopCoroutine(_distTally);
			}

			// The coin, second coin and gem counters are started together, so only the first
			// handle is checked before stopping all three.
			if (_coinTally != null)
			{
				StopCoroutine(_coinTally);
				StopCoroutine(_coinTally2);
				StopCoroutine(_gemTally);
			}

			// This cuts the tally sound so it does not outlast the counters.
			AudioController.instance.StopAudioOnKillChannel();

			scoreTxt.text = ScoreManager.Score.ToString("n0");
			heightTxt.text = ((int)GamePrefs.DistanceLast).ToString("n0") + "m";
			coinTxt.text = GameController.CoinsInCurrentGame.ToString("n0");
			coinTxt2.text = GameController.CoinsInCurrentGame.ToString("n0");
			gemTxt.text = GameController.GemsInCurrentGame.ToString("n0");
		}
		// The skip button is hidden whether or not a tally was running.
		hackyFullScreenBtn.gameObject.SetActive(false);
	}

	#endregion

	#region Game mechanics callbacks

	public void WatchVideoAd()
	{
	}
	#endregion
	
	void GrantVideoReward()
	{
		GamePrefs.Coins += 1000;
		header.UpdateCollectableDisplay();
		recievePopup.Init(Currency.COINS, 1000, null, false, true);
		MenuManager.ShowPopup(recievePopup);

		watchVideoForCoinsObj.SetActive(false);
		carousel.EnableCarousel();
	}
}
