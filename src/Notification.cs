/*
 * Shows one notification banner at a time, using the Animator bool "IsRunning" both to play the
 * animation and as a busy flag. PingNotification starts a QueueNotification coroutine, which polls
 * until IsRunning is false. SetDisplay then hides all content, enables the objects for the type,
 * sizes the panel, sets IsRunning and starts DisableUponCompletion. That coroutine clears
 * IsRunning after the current animator state's length. Helper coroutines wait for Spine graphics
 * to become active before setting skins or animations, and the high score text is refreshed every
 * frame while the banner runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

[RequireComponent(typeof(Animator))]
public class Notification : MonoBehaviour
{
    public enum NotificationType
    {
        MISSION_SET_STARDARD_COMPLETED,
        MISSION_SET_LOOPED_COMPLETED,
        MISSION_COMPLETED,
        DAILY_WORD,
        NEW_HIGH_SCORE,
        COLLECTABLE_INCREMENTED,
        GEM_FOUND
    }

    public Text missionName;

    public Text dailyWordCompletedTxt;
    public RectTransform dailyWordLayout;

    public Text highScoreText;
    public SkeletonGraphic highScoreGraphic;
    public string highScoreAnimation;

    public SkeletonGraphic sparkles;
    public string sparklesAnimation;

    public Text collectableTxt;

    public GameObject characterUnlock;
    public Text characterUnlockTxt;

    public RectTransform panel;

    public GameObject missionCompletedObj;
    public GameObject missionSetStandardCompletedObj;
    public GameObject missionSetLoopedCompletedObj;
    public GameObject dailyWordObj;
    public GameObject gemFoundObj;
    public GameObject newHighScoreObj;
    public GameObject characterCollectableObj;
    public GameObject characterUnlockedObj;

    private Animator _anim;

    private const float kNotificationSFXDelay = 0.0f;

    /// <summary>
    /// Anchored y positions for dailyWordLayout. It moves up when the word is finished, alongside
    /// dailyWordCompletedTxt being shown.
    /// </summary>
    private const float kDailyWordYPosStardard = -241;
    private const float kDailyWordYPosCompleted = -152;

    private const float kPanelHeightStandard = 739;
    private const float kPanelHeightHighScore = 784;
    private const float kPanelHeightCharUnlock = 800;

    private string characterShadow = "chardropshadow";

    public void Awake()
    {
        _anim = GetComponent<Animator>();
        // Cleared on wake so the first queued notification shows without waiting.
        _anim.SetBool("IsRunning", false);
    }

    private void Start()
    {

    }

    public void StopNotifications()
    {
        // Cancels queued notifications together with any running helper coroutines.
        StopAllCoroutines();
    }

    /// <summary>
    /// missionTxt is only read for MISSION_COMPLETED, and characterID only for
    /// COLLECTABLE_INCREMENTED.
    /// </summary>
    public void PingNotification(NotificationType type, string missionTxt = "", CharacterList.Type characterID = CharacterList.Type.ANGRY_GRAN)
    {
        StartCoroutine(QueueNotification(type, missionTxt, characterID));
    }

    private void SetDisplay(NotificationType type, string missionTxt = "", CharacterList.Type characterID = CharacterList.Type.ANGRY_GRAN)
    {
        // Everything is hidden first so that only the objects for this type end up visible.
        missionCompletedObj.SetActive(false);
        missionSetStandardCompletedObj.SetActive(false);
        missionSetLoopedCompletedObj.SetActive(false);
        dailyWordObj.SetActive(false);
        newHighScoreObj.SetActive(false);
        characterCollectableObj.SetActive(false);
        characterUnlockedObj.SetActive(false);
        gemFoundObj.SetActive(false);

        // Restarts the sparkle animation from time zero for every notification.
        sparkles.AnimationState.SetAnimation(0, sparklesAnimation, false).TrackTime = 0;

        switch (type)
        {
            case NotificationType.MISSION_SET_STARDARD_COMPLETED:
                missionSetStandardCompletedObj.SetActive(true);
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                break;

            case NotificationType.MISSION_SET_LOOPED_COMPLETED:
                missionSetLoopedCompletedObj.SetActive(true);
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                break;

            case NotificationType.MISSION_COMPLETED:
                missionName.text = missionTxt;
                missionCompletedObj.SetActive(true);
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                break;

            case NotificationType.DAILY_WORD:
                dailyWordObj.SetActive(true);
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                // The word counts as completed once the letter index reaches its length, for
                // example index 5 for a five-letter word.
                if (DailyTaskData.CurrentLetterIndex >= DailyTaskData.CurrentWord.Length)
                {
                    dailyWordLayout.anchoredPosition = new Vector2(dailyWordLayout.anchoredPosition.x, kDailyWordYPosCompleted);
                    dailyWordCompletedTxt.gameObject.SetActive(true);
                }
                else
                {
                    dailyWordLayout.anchoredPosition = new Vector2(dailyWordLayout.anchoredPosition.x, kDailyWordYPosStardard);
                    dailyWordCompletedTxt.gameObject.SetActive(false);
                }
                break;

            case NotificationType.GEM_FOUND:
                gemFoundObj.SetActive(true);
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                break;

            case NotificationType.NEW_HIGH_SCORE:
                newHighScoreObj.SetActive(true);
                StartCoroutine(RunHighScoreAnimWhenActive());
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightHighScore);
                break;

            case NotificationType.COLLECTABLE_INCREMENTED:

                // Set up for Collecatbles
                if (!CharacterUnlockPrefs.GetCharacterUnlocked(characterID))
                {
                    characterCollectableObj.SetActive(true);
                    collectableTxt.text = CharacterUnlockPrefs.GetCharacterCollectableCount(characterID).ToString("n0") + "/" + CharacterData.Instance.Characters[(int)characterID].collectables.ToString("n0");
                    panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightStandard);
                }
                //Set up for Character Unlock
                else
                {
                    var character = CharacterData.Instance.Characters[(int)characterID];

                    panel.sizeDelta = new Vector2(panel.sizeDelta.x, kPanelHeightCharUnlock);
                    characterUnlockedObj.SetActive(true);
                    characterUnlockTxt.text = character.name;
                    StartCoroutine(SetCharSkinWhenEnabled(character.menuSpineSkin));
                }
                break;
        }

        // DisableUponCompletion clears this bool, which lets the next queued notification through.
        _anim.SetBool("IsRunning", true);
        StartCoroutine(DisableUponCompletion());

        // If it's a new high score, run coroutine to update the actual score.
        if (type == NotificationType.NEW_HIGH_SCORE)
        {
            StartCoroutine(SetHighScoreTxt());
        }
    }


    /// <summary>
    /// Checks at each end of frame until characterUnlock is active in the hierarchy, then applies
    /// the skin through its SkeletonGraphic.
    /// </summary>
    private IEnumerator SetCharSkinWhenEnabled(string skin)
    {
        while (!characterUnlock.activeInHierarchy)
        {
            yield return Yield.EndOfFrame;
        }
        characterUnlock.GetComponent<SkeletonGraphic>().Skeleton.SetSkin(skin);
    }

    public void PlayNotificationSFX()
    {
        AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.NOTIFICATION);
    }

    /// <summary>
    /// Waits until the high score graphic is active, then starts its animation from time zero.
    /// </summary>
    private IEnumerator RunHighScoreAnimWhenActive()
    {
        while (!highScoreGraphic.gameObject.activeInHierarchy)
        {
            yield return Yield.EndOfFrame;
        }

        highScoreGraphic.AnimationState.SetAnimation(0, highScoreAnimation, false).TrackTime = 0;
    }

    /// <summary>
    /// Waits one frame so the Animator has moved into the state started by IsRunning, then waits
    /// that state's length minus one frame's delta. Example: a 2 s state at 60 fps waits about
    /// 1.983 s.
    /// </summary>
    private IEnumerator DisableUponCompletion()
    {
        yield return Yield.EndOfFrame;
        float duration = _anim.GetCurrentAnimatorStateInfo(0).length;

        yield return Yield.WaitSeconds(duration - Time.deltaTime);

        _anim.SetBool("IsRunning", false);
    }

    private IEnumerator QueueNotification(NotificationType type, string missionTxt = "", CharacterList.Type characterID = CharacterList.Type.ANGRY_GRAN)
    {
        // If the animation is running, wait for it to finish.
        while (_anim.GetBool("IsRunning"))
        {
            yield return Yield.EndOfFrame;
        }

        // Then set the new text and its animation will play on activation.
        SetDisplay(type, missionTxt, characterID);
    }

    /// <summary>
    /// Copies the live score into the text every frame while the banner runs, so the shown value
    /// follows score changes.
    /// </summary>
    private IEnumerator SetHighScoreTxt()
    {
        while (_anim.GetBool("IsRunning"))
        {
            highScoreText.text = ScoreManager.Score.ToString("n0");
            yield return Yield.EndOfFrame;
        }
    }
}
