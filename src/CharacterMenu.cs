/*
 * Builds a scrolling roster of character cards by cloning a template, shows the selected
 * character's name, description and spine skin in a centre panel, and lets the player equip an
 * unlocked character or buy a locked one. Coin characters are bought here with coins, while event
 * characters show a collectable count, a live countdown and, if they have one, an in-app purchase
 * price. _selectedCharacter is whatever was last clicked and _equipedCharacter is the one saved in
 * GamePrefs.CurrentCharacterID. Start builds the roster and equips the saved character. Each time
 * the open animation completes, CustomReset re-syncs card visibility, width, skins and the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IAPs;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class CharacterMenu : BaseMenu
{
    [Header("Specific Menu Params")]
	public Text characterName;
	public Text characterDesc;

	public Text costText;
	public Text selectedText;
	public Text collectablesText;
	public Text timeRemainingText;

	public GameObject timeObject;

	public Button selectBuyBtn;
	public GameObject buyObj;

	public SkeletonGraphic centreChar;
	public string centreCharAnim;
	public RectTransform panel;
	public GameObject characterTemplate;
	public PlayerController player;
	public RectTransform layoutRectTransform;
	public HorizontalLayoutGroup layout;
	public RectTransform selectedIcon;
	public ScrollRect scrollView;

	bool _hasSetSkins;
	bool _menuActive;
	const float kDesiredPanelHeight = -710f;
	Vector2 _selectedIconPos = new Vector2(-26.5f, 18f);	

	float _scrollMoveDistance;

	Character _selectedCharacter;
	Character _equipedCharacter;

	GameObject _selectedCharacterObj;
	GameObject _equipedCharacterObj;

	Coroutine _timeRemainingRoutine;

    [Header("WebGL Platform Specific")]
	public GameObject appStoreBtn;
	public GameObject googlPlayBtn;
	public GameObject padlock;
	public GameObject charWebDesc;

	/// <summary>
	/// Only COINS and EVENT characters get a card, appended in list order. An event card starts
	/// hidden unless it is unlocked or its event is running. AddCharacterToRoster sets the equipped
	/// fields, and the Select and Equip calls below depend on them.
	/// </summary>
	void Start()
	{
		foreach (Character c in CharacterData.Instance.Characters)
		{
			switch (c.buyType)
			{
				case CharacterList.BuyType.COINS :
					AddCharacterToRoster(c, true);
					break;
				case CharacterList.BuyType.EVENT:
			        AddCharacterToRoster(c, (CharacterUnlockPrefs.GetCharacterUnlocked(c.id) || c.eventData.IsEventActive));
					break;
			}
		}

		ResizeScrollView();

		SelectCharacter(_equipedCharacter, _equipedCharacterObj);
		EquipCharacter();
	}

	/// <summary>
	/// The content width is cards plus padding plus gaps. For example, 10 cards of 200, padding 20
	/// + 20 and spacing 10 give 2000 + 40 + 90 = 2130. The scroll step is one over the cards that
	/// do not fit in view: with a viewport of 820, 1 / (10 - (820 + 20) / 200) = 1 / 5.8 ≈ 0.172 of
	/// the normalized range. MoveWheel moves by this step.
	/// </summary>
	void ResizeScrollView()
	{
		if (panel.rect.y > kDesiredPanelHeight)
		{
			centreChar.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		}

		int characterCount = CharacterData.Instance.Count;
		float charWidth = characterTemplate.GetComponent<LayoutElement>().preferredWidth;
		float sizeDeltaX = charWidth * characterCount;
		sizeDeltaX += (layout.padding.left + layout.padding.right);
		sizeDeltaX += (layout.spacing * (characterCount - 1));

		layoutRectTransform.sizeDelta = new Vector2(sizeDeltaX, layoutRectTransform.sizeDelta.y);
		_scrollMoveDistance = 1f / (characterCount - (scrollView.GetComponent<RectTransform>().rect.width + layout.padding.right) / charWidth);
	}

	/// <summary>
	/// Pairs each card sibling (skipping the template) with CharactersActive by index, so it relies
	/// on child order matching list order. It stops once the list runs out.
	/// </summary>
	void CustomReset()
	{
		List<Character> characters = CharacterData.Instance.CharactersActive;
		int index = 0;

		for (int i = 0; i < characterTemplate.transform.parent.childCount; i++)
		{
			var element = characterTemplate.transform.parent.GetChild(i).GetComponent<LayoutElement>();

			if (element.gameObject == characterTemplate)
			{
				continue;
			}

			if (index == characters.Count)
			{
				break;
			}

			Character c = characters[index];
		
			switch (c.buyType)
			{
				case CharacterList.BuyType.EVENT:
					element.gameObject.SetActive((CharacterUnlockPrefs.GetCharacterUnlocked(c.id) || c.eventData.IsEventActive));
					break;
				default:
					element.gameObject.SetActive(true);
					break;
			}
			index++;
		}

		ResizeScrollView();
		ResetSkins();
		SelectCharacter(_equipedCharacter, _equipedCharacterObj);
	}

	void AddCharacterToRoster(Character character, bool startActive)
	{
		var ID = (CharacterList.Type)GamePrefs.CurrentCharacterID;

		// The clone is parented beside the template so the layout group places it. Its scale is
		// then reset to one after parenting.
		GameObject characterObj = Instantiate(characterTemplate);
		characterObj.name = character.name;
		characterObj.transform.SetParent(characterTemplate.transform.parent);
		characterObj.transform.localScale = Vector3.one;
		// The listener captures this card's character and object, so a click selects exactly that
		// entry.
		characterObj.GetComponentInChildren<Button>().onClick.AddListener(() =>
		{
			SelectCharacter(character, characterObj);
		});
		characterObj.SetActive(startActive);

		// Attaches an IAP component that carries this character's IAP id and a one-character
		// payload, with the scene's RecievedPopup as its popup.
		if (character.hasIAP)
		{
			var iap = characterObj.AddComponent<BaseIAP>();
			iap.type = (IAPEnumType)character.iapID;
			iap.characters = new IAPs.Types.CharacterIAP[] { new IAPs.Types.CharacterIAP { id = character.id}};
			iap.popup = FindObjectOfType<RecievedPopup>();

			if (character.eventData.IsEventActive)
			{
				// The callback is set only if the event was active when the card was built. It
				// equips the current selection, and only while the menu is open.
				iap.onPurchaseFunc = () =>
				{
					if (_menuActive)
					{
						EquipCharacter();
					};
				};
			}

			iap.Init();
		}

		// The card that matches the saved character id becomes the equipped entry.
		if (character.id == ID)
		{
			_equipedCharacter = character;
			_equipedCharacterObj = characterObj;
		}
	}

	protected override void AnimOpenCompleteEvent()
	{
		_menuActive = true;
		// Opening the menu clears the characters purchase icon in the header before the roster is
		// re-synced.
		header.SetPurchaseIconActive(PurchaseAvaiableIcon.PurchaseType.CHARACTERS, false);
		CustomReset();
	}

	protected override void AnimExitCompleteEvent()
	{
		_menuActive = false;
		// Stops the event countdown so it does not keep running while the menu is closed.
		if (_timeRemainingRoutine != null)
		{
			StopCoroutine(_timeRemainingRoutine);
		}
	}

	void ResetSkins()
	{
		List<Character> characters = CharacterData.Instance.Characters;
		int index = 0;

		// Skins are matched to card siblings by index into Characters, skipping the template.
		for (int i = 0; i < characterTemplate.transform.parent.childCount; i++)
		{
			var element = characterTemplate.transform.parent.GetChild(i).GetComponent<LayoutElement>();

			if (element.gameObject == characterTemplate)
			{
				continue;
			}

			Debug.Log("Attempt Reset For: " + characters[index].name);

			var skeleton = element.GetComponentInChildren<SkeletonGraphic>();
			StartCoroutine(ResetSkeletonRoutine(skeleton, characters[index].menuSpineSkin));
			index++;
		}
	}

	/// <summary>
	/// Waits one frame at a time until the SkeletonGraphic has built its Skeleton, and only then
	/// sets the skin.
	/// </summary>
	IEnumerator ResetSkeletonRoutine(SkeletonGraphic skel, string skin)
	{
		while (skel.Skeleton == null)
		{
			yield return Yield.EndOfFrame;
		}
		Debug.Log("Resetting " + skin);

		skel.Skeleton.SetSkin(skin);
	}

	public void SelectCharacter(Character character, GameObject characterObj)
	{
		// The sound plays only when the menu is open, so the call from Start is silent.
		if (IsOpen)
		{
			AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.GENERIC_NAVIGATE_FORWARD);
		}

		_selectedCharacter = character;
		_selectedCharacterObj = characterObj;

		characterName.text = character.name;
		characterDesc.text = character.desc;
		centreChar.Skeleton.SetSkin(character.menuSpineSkin);
		centreChar.AnimationState.SetAnimation(0, centreCharAnim, false);

		// An unlocked character shows only the label, which reads EQUIPPED for the saved character
		// and SELECT for any other.
		if (CharacterUnlockPrefs.GetCharacterUnlocked(_selectedCharacter.id))
		{
			buyObj.SetActive(false);
			selectedText.gameObject.SetActive(true);
			collectablesText.gameObject.SetActive(false);
			timeObject.SetActive(false);

			if (GamePrefs.CurrentCharacterID == (int)_selectedCharacter.id)
			{
				selectedText.text = "EQUIPPED";
			}
			else
			{

				selectedText.text = "SELECT";
			}
		}
		else
		{
			switch (character.buyType)
			{
				case CharacterList.BuyType.COINS :
					buyObj.SetActive(true);
					selectedText.gameObject.SetActive(false);
					collectablesText.gameObject.SetActive(false);
					timeObject.SetActive(false);
					timeObject.SetActive(false);
					costText.text = character.cost.ToString("n0");
					break;
				case CharacterList.BuyType.EVENT:
					// Any previous countdown is stopped before a new one starts, so only one
					// coroutine updates the timer text.
					if (_timeRemainingRoutine != null)
					{
						StopCoroutine(_timeRemainingRoutine);
					}
					_timeRemainingRoutine = StartCoroutine(SetTimeRemaining());
					timeObject.SetActive(true);
					buyObj.SetActive(false);
					if (character.hasIAP)
					{
						var iap = _selectedCharacterObj.GetComponent<BaseIAP>();
						// The price comes from the IAP table, indexed by the type stored on the
						// card's IAP component.
						selectedText.text = IAPManager.Instance.IAPs[(int)iap.type].data.price;
					}
					selectedText.gameObject.SetActive(character.hasIAP);
					collectablesText.gameObject.SetActive(true);
					// Shows progress such as "3/10", the collectables gathered against those
					// required.
					collectablesText.text = CharacterUnlockPrefs.GetCharacterCollectableCount(_selectedCharacter.id).ToString("n0") + "/" + character.collectables.ToString("n0");
					break;
			}
		}
	}

	/// <summary>
	/// Refreshes once a second. For example, 1 day, 2 h, 5 m and 9 s shows "1 Days 02:05:09". Once
	/// the span reaches zero or below, CustomReset hides the event cards whose event has ended and
	/// the loop ends.
	/// </summary>
	IEnumerator SetTimeRemaining()
	{
		while (true)
		{
			var span = _selectedCharacter.eventData.TimeRemaining;
			string spanStr = span.Days + " Days " + span.Hours.ToString("d2") + ":" + span.Minutes.ToString("d2") + ":" + span.Seconds.ToString("d2");

			timeRemainingText.text = spanStr;

			if (span <= TimeSpan.Zero)
			{
				CustomReset();
				break;
			}

			yield return Yield.WaitSeconds(1f);
		}
	}

	public void MoveWheel(bool moveRight)
	{
		float target = scrollView.horizontalNormalizedPosition;
		target += (moveRight ? _scrollMoveDistance : -_scrollMoveDistance);

		// Clamping keeps the position inside the scroll rect's 0 to 1 normalized range.
		target = Mathf.Clamp(target, 0f, 1f);
		scrollView.horizontalNormalizedPosition = target;
	}

	public void EquipOrBuyCharacter()
	{
		// Re-pressing the already equipped character does nothing.
		if (_equipedCharacter.id == _selectedCharacter.id)
		{
			return;
		}

		// Whether the character is locked is read from the UI that SelectCharacter showed, not
		// from the unlock prefs.
		if (buyObj.gameObject.activeInHierarchy || collectablesText.gameObject.activeInHierarchy)
		{
			switch (_selectedCharacter.buyType)
			{
				case CharacterList.BuyType.COINS :
					// On success the character is unlocked, the cost is deducted, the header is
					// refreshed, the character is equipped and an analytics event is logged.
					// Otherwise the shortfall is shown: a cost of 2000 with 1500 coins asks for
					// 500.
					if (GamePrefs.Coins >= _selectedCharacter.cost)
					{
						CharacterData.Instance.UnlockCharacter(_selectedCharacter.id);
						GamePrefs.Coins -= _selectedCharacter.cost;
						header.UpdateCollectableDisplay();
						EquipCharacter();
						PluginInterface.GoogleAnalyticsInstance.LogEvent("Shop Purchase", "Character", CharacterData.Instance.Characters[(int)_selectedCharacter.id].name, 0L);
					}
					else
					{
						int coins = _selectedCharacter.cost - GamePrefs.Coins;
						notEnoughCurrenyPopup.InitForCurrencyType(Consumables.Currency.COINS, coins, null, true);
						MenuManager.ShowPopup(notEnoughCurrenyPopup);
					}
					break;

				case CharacterList.BuyType.EVENT:
					if (_selectedCharacter.hasIAP)
					{
						// This only starts the purchase. Equipping then depends on the IAP
						// callback set in AddCharacterToRoster.
						IAPManager.Instance.AttemptPurchase(IAPManager.Instance.IAPs[_selectedCharacter.iapID]);
					}
					break;
			}
		}
		else
		{
			EquipCharacter();
		}
	}

	void EquipCharacter()
	{
		if (IsOpen)
		{
			AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.GENERIC_NAVIGATE_FORWARD);
		}

		centreChar.AnimationState.SetAnimation(0, centreCharAnim, false);
		player.SetPlayerSkeleton(_selectedCharacter.id);
		collectablesText.gameObject.SetActive(false);
		timeObject.gameObject.SetActive(false);
		selectedText.gameObject.SetActive(true);
		buyObj.gameObject.SetActive(false);
		selectedText.text = "EQUIPPED";
		// Saving the id here makes this the character restored by Start next time.
		GamePrefs.CurrentCharacterID = (int)_selectedCharacter.id;
		_equipedCharacter = _selectedCharacter;
		_equipedCharacterObj = _selectedCharacterObj;
		// The selection marker moves under the newly equipped card at a fixed offset.
		selectedIcon.SetParent(_equipedCharacterObj.transform);
		selectedIcon.anchoredPosition = _selectedIconPos;
		selectedIcon.gameObject.SetActive(true);
	}
}
