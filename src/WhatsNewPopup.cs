/*
 * Shows the app version, collectable progress and a live countdown for the event character chosen
 * by newCharacterID. _eventCharacter is looked up in Start, so Start must have run before the open
 * animation completes. The countdown is stopped when the exit animation completes.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class WhatsNewPopup : BasePopup
{
	public Text versionText;
	public Text collectablesText;
	public Button whatsNewTitleMenuButton;
	public Text timeRemainingTxt;

	public SkeletonGraphic character;
	public CharacterList.Type newCharacterID;
	[SpineSlot] public string characterShadow;

	Character _eventCharacter;

	private void Awake()
	{
		base.Awake();

		versionText.text = "VERSION: " + Application.version;
	}

	public void Start()
	{
		_eventCharacter = CharacterData.Instance.Characters[(int)newCharacterID];
		// Zero alpha hides the shadow slot of the displayed character.
		character.Skeleton.FindSlot(characterShadow).SetColor(new Color(0f, 0f, 0f, 0f));
	}

	protected override void AnimOpenCompleteEvent()
	{
		collectablesText.text = CharacterUnlockPrefs.GetCharacterCollectableCount(newCharacterID).ToString("n0") + "/" + _eventCharacter.collectables.ToString("n0");

		StartCoroutine(SetTimeRemaining());
	}

	protected override void AnimExitCompleteEvent()
	{
		StopAllCoroutines();
	}

	IEnumerator SetTimeRemaining()
	{
		while (true)
		{
			var span = _eventCharacter.eventData.TimeRemaining;
			string spanStr = span.Days + " Days " + span.Hours.ToString("d2") + ":" + span.Minutes.ToString("d2") + ":" + span.Seconds.ToString("d2");

			timeRemainingTxt.text = spanStr;

			// When the event ends, the popup closes itself and hides the title-menu button that
			// opens it.
			if (span <= TimeSpan.Zero)
			{
				MenuManager.ClosePopup();
				whatsNewTitleMenuButton.gameObject.SetActive(false);
				break;
			}

			yield return Yield.WaitSeconds(1f);
		}
	}
}
