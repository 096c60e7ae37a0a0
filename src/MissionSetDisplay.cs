/*
 * Shows a mission set's missions inside whichever menu hosts it, animates completed sets before
 * showing the current one, and handles paying coins to skip a mission. SetEnabled reparents and
 * resizes the panel for the host menu and starts mission tracking for every host except the pause
 * menu. OnDisable stops tracking for those same hosts. RunSet starts a MoveOntoNextSet coroutine
 * for each entry in MissionManager's completedList and then shows the current set. Every coroutine
 * first waits until each MenuMissionDisplay reports IsAvaiable. The flags _moveOntoNextSet and
 * _removeFirstEntryInCompletedList carry work left unfinished by a stopped coroutine into the next
 * RunSet call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionSetDisplay : MonoBehaviour
{
    public enum ParentMenu
    {
        NONE,
        PAUSE_MENU,
        GAME_OVER,
        MISSION_MENU
    }

    public MenuMissionDisplay[] missions;
    public CollectableHeaderDisplay header;
    public NotEnoughCurrency notEnoughCurrenyPopup;
    public SkipMissionPopup skipMissionPopup;
    /// <summary>
    /// The display chosen for skipping. It is stored when the skip popup is shown and read later by
    /// OnMissionSkip.
    /// </summary>
    private MenuMissionDisplay _missionDisplayToSkip;
    public RectTransform layoutTransform;
    /// <summary>
    /// Starts as NONE so the first SetEnabled call for any real menu always reparents the panel and
    /// lays it out.
    /// </summary>
    private ParentMenu _currentParentMenu = ParentMenu.NONE;

    /// <summary>
    /// Top and bottom values passed to Utility.SetRectTransform for each host menu. MISSION_MENU
    /// pairs its own top value with the standard bottom value.
    /// </summary>
    private const float kLayoutTopStandard = 713;
    private const float kLayoutTopGameOver = 289;
    private const float kLayoutBottomGameOver = 1013;
    private const float kLayoutBottomStandard = 453;
    private const float kLayoutTopMissionMenu = 849;

    private const float kCheckFinishInterval = 0.2f;

    /// <summary>
    /// Invoked after a skip has been paid for and applied.
    /// </summary>
    public Action SkipMissionCallback;

    /// <summary>
    /// True while a completed set is being animated. If it is still true when RunSet is next
    /// called, that call finishes the reset first.
    /// </summary>
    private bool _moveOntoNextSet;
    /// <summary>
    /// Tells the next RunSet call that the completed entry being animated has not yet been removed
    /// from completedList.
    /// </summary>
    private bool _removeFirstEntryInCompletedList;

    [Header("WebGL Platform Specific")]
    public GameObject advert;

    private void Awake()
    {
        // Starts hidden; SetEnabled activates it.
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // SetEnabled starts tracking only for hosts other than the pause menu, so only those hosts
        // stop it here. NONE means the panel was never enabled.
        if (_currentParentMenu != ParentMenu.PAUSE_MENU && _currentParentMenu != ParentMenu.NONE)
        {
            MissionManager.Instance.StopTrackingMissions();
        }
    }

    public void SetEnabled(Transform parent, ParentMenu menuType)
    {
        // The pause menu shows missions without starting tracking.
        if (menuType != ParentMenu.PAUSE_MENU)
        {
            MissionManager.Instance.StartTrackingMissions();
        }
        // Reparenting and layout run only when the host menu changes. The panel is activated on
        // every call either way.
        if (menuType != _currentParentMenu)
        {
            _currentParentMenu = menuType;
            switch (_currentParentMenu)
            {
                case ParentMenu.GAME_OVER:
                    Utility.SetRectTransform(layoutTransform, kLayoutTopGameOver, kLayoutBottomGameOver);
                    break;

                case ParentMenu.MISSION_MENU:
                    Utility.SetRectTransform(layoutTransform, kLayoutTopMissionMenu, kLayoutBottomStandard);
                    break;

                case ParentMenu.PAUSE_MENU:
                    Utility.SetRectTransform(layoutTransform, kLayoutTopStandard, kLayoutBottomStandard);
                    break;
            }

            transform.SetParent(parent);
            var rect = GetComponent<RectTransform>();
            // After reparenting, stretches the panel to fill its new parent.
            Utility.SetFullRectTransform(rect);
        }
        gameObject.SetActive(true);
    }

    public void RunSet(bool instant, bool fromPause)
    {
        // Picks up after a MoveOntoNextSet or MoveOntoNextSetFromSkip that stopped midway. It
        // resets progress and drops the stale completed entry before any new animations are
        // queued.
        if (_moveOntoNextSet)
        {
            _moveOntoNextSet = false;

            // Reset the current missions for any that have been completed, before we dole out any new progress for the missions.
            foreach (var mission in missions)
            {
                mission.ResetPreviousProgress();
            }

            if (_removeFirstEntryInCompletedList)
            {
                MissionManager.Instance.completedList.RemoveAt(0);
            }
        }

        List<MissionSetCompleted> msList = MissionManager.Instance.completedList;
        int msCount = msList.Count;

        // Instant complete the old mission scene if we need to.
        if (msCount > 0)
        {
            // Every completed set gets its own coroutine, and all of them start in this same
            // frame.
            for (int i = 0; i < msCount; i++)
            {
                MissionSetCompleted msc = msList[i];
                MissionSet ms = MissionManager.Instance.GetMissionSet(msc.id, msc.standard);
                StartCoroutine(MoveOntoNextSet(ms, instant, fromPause));
            }
        }

        MissionSet cms = MissionManager.Instance.CurrentMissionSet;

        // The non-instant path waits for the displays through a coroutine. The instant path sets
        // them this frame. Either way, each display's missionID must be a valid index into
        // cms.missions.
        if (!instant)
        {
            StartCoroutine(IncrementProgressOnCurrentSet(cms, instant, fromPause));
        }
        else
        {
            foreach (var mission in missions)
            {
                mission.SetDisplay(cms.missions[mission.missionID], instant, fromPause);
            }
        }
    }

    /// <summary>
    /// Waits for every display to be free, plays the set-complete sound and shows the completed
    /// set's targets. If that set is done, it then resets progress and removes the head of
    /// completedList.
    /// </summary>
    private IEnumerator MoveOntoNextSet(MissionSet ms, bool instant, bool fromPause)
    {
        foreach (var mission in missions)
        {
            while (!mission.IsAvaiable)
            {
                yield return null;
            }
        }

        AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.MISSION_MENU_SET_COMPLETE);

        // Jump to the target for the completed sets current mission data without incrementing any progress.
        foreach (var mission in missions)
        {
            mission.SetDisplay(ms.missions[mission.missionID], instant, fromPause);
        }

        // If this set needs to move on to the next set, then set the bool and continue.
        // This will be used to either reset or itterate on progress, once all missions are available.
        if (ms.IsCompleted())
        {
            // Both flags are set before the coroutine yields, so if it stops here, the next RunSet
            // call still resets progress and removes the entry.
            _removeFirstEntryInCompletedList = true;
            _moveOntoNextSet = true;

            // Wait till they are all available before continuing
            foreach (var mission in missions)
            {
                while (!mission.IsAvaiable)
                {
                    yield return null;
                }

                // Reset the missions.
                mission.ResetPreviousProgress();
            }
            // Disable the _moveOntoNextSet bool, we've used it at this point to ensure missions become avaiable before continuing.
            _moveOntoNextSet = false;

            // Remove this mission set from the list.
            MissionManager.Instance.completedList.RemoveAt(0);

            // Cleared after the removal so the next RunSet call does not remove a second entry.
            _removeFirstEntryInCompletedList = false;
        }
    }

    /// <summary>
    /// Uses the same availability wait as MoveOntoNextSet, but only shows the given set, with no
    /// sound and no change to completedList.
    /// </summary>
    private IEnumerator IncrementProgressOnCurrentSet(MissionSet ms, bool instant, bool fromPause)
    {
        foreach (var mission in missions)
        {
            while (!mission.IsAvaiable)
            {
                yield return null;
            }
        }

        // Jump to the target for the completed sets current mission data without incrementing any progress.
        foreach (var mission in missions)
        {
            mission.SetDisplay(ms.missions[mission.missionID], instant, fromPause);
        }
    }

    #region Skip Mission Functions

    public void ShowMissionSkipPopup(MenuMissionDisplay missionDisplay)
    {
        bool validVideoAdAvaiable = false;
        if (!validVideoAdAvaiable)
        {
            // The target display is stored before the popup opens because OnMissionSkip reads it
            // when the player confirms.
            _missionDisplayToSkip = missionDisplay;
            skipMissionPopup.InitForMissionSkip(OnMissionSkip);
            MenuManager.ShowPopup(skipMissionPopup);
        }
    }

    public void TriggerSkipMission(MenuMissionDisplay missionDisplay)
    {
        // Unlike ShowMissionSkipPopup, this does not call InitForMissionSkip before showing the
        // popup.
        MenuManager.ShowPopup(skipMissionPopup);
        _missionDisplayToSkip = missionDisplay;
    }

    public void OnWatchVideoAd(MenuMissionDisplay missionDisplay)
    {
    }

    private void OnMissionSkip()
    {
        Debug.Log("a");
        if (_missionDisplayToSkip == null)
        {
            Debug.LogError("The variable _missionDisplayToSkip is null ensure this function isn't been called incorrectly");
        }
        // The skip popup closes before funds are checked, in both the paid branch and the
        // shortfall branch.
        MenuManager.ClosePopup();

        int skipCost = MissionManager.Instance.GetSkipCost();

        Debug.Log("Had-" + GamePrefs.Coins + "cost-" + skipCost);

        // Example: with 150 coins and a cost of 100, the player is left with 50. With 60 coins,
        // shortby is 40 and the shortfall popup opens instead.
        if (GamePrefs.Coins >= skipCost)
        {
            GamePrefs.Coins -= skipCost;
            header.UpdateCollectableDisplay();

            // Complete the current mission.
            MissionManager.Instance.CompleteMission(_missionDisplayToSkip.missionID, true);

            MissionSet cms = MissionManager.Instance.CurrentMissionSet;
            // Update the display.
            _missionDisplayToSkip.SetDisplay(cms.missions[_missionDisplayToSkip.missionID], true, false);

            // If this completed the set instant move onto the next.
            if (cms.IsCompleted())
            {
                MissionManager.Instance.CompleteMissionSet(false, true);
                // The coroutine refreshes every display from CurrentMissionSet after
                // CompleteMissionSet has run.
                StartCoroutine(MoveOntoNextSetFromSkip());
            }

            if (SkipMissionCallback != null)
            {
                SkipMissionCallback.Invoke();
            }
        }
        else
        {
            int shortby = skipCost - GamePrefs.Coins;
            // OnMissionSkip is passed as the purchase callback, so after coins are bought the skip
            // runs again with the same _missionDisplayToSkip.
            notEnoughCurrenyPopup.InitForCurrencyType(Consumables.Currency.COINS, shortby, OnMissionSkip);
            MenuManager.ShowPopup(notEnoughCurrenyPopup);
        }
    }



    /// <summary>
    /// Sets _moveOntoNextSet first so that, if the coroutine stops, the next RunSet call does the
    /// reset. Once the displays are free it resets each one and jumps it instantly to
    /// CurrentMissionSet. It does not touch completedList.
    /// </summary>
    private IEnumerator MoveOntoNextSetFromSkip()
    {
        _moveOntoNextSet = true;

        foreach (var mission in missions)
        {
            while (!mission.IsAvaiable)
            {
                yield return null;
            }
        }

        AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.MISSION_MENU_SET_COMPLETE);

        MissionSet cms = MissionManager.Instance.CurrentMissionSet;
        foreach (var mission in missions)
        {
            mission.ResetPreviousProgress();
            mission.SetDisplay(cms.missions[mission.missionID], true, false);
        }

        _moveOntoNextSet = false;
    }

    #endregion
}
