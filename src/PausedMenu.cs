/*
 * While this menu is open, the header's store buttons are turned off, and they are enabled again
 * on exit. The shared mission display is attached to this menu's container and run once it is
 * active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PausedMenu : BaseMenu
{
	[Header("Specific Menu Params")]
	public MissionSetDisplay missionSet;
	public DailyWordDisplay word;
	public Transform missionSetContainer;

	protected override void AnimOpenCompleteEvent()
	{
		header.SetStoreButtonsEnabled(false);

		missionSet.SetEnabled(missionSetContainer, MissionSetDisplay.ParentMenu.PAUSE_MENU);
		StartCoroutine(ResetMissionDisplayWhenAvaiable());
	}

	private IEnumerator ResetMissionDisplayWhenAvaiable()
	{
		while (!missionSet.gameObject.activeInHierarchy)
		{
			yield return null;
		}
		missionSet.RunSet(false, true);
	}

	protected override void AnimExitCompleteEvent()
	{
		header.SetStoreButtonsEnabled(true);
	}
}
