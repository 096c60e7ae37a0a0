/*
 * Shows one mission's description, progress text and progress bar. The bar animates from the last
 * shown value to the current progress, then a tick animation and sound play when the goal is
 * reached. SetDisplay picks which progress value to use, toggles the skip buttons and starts
 * IncrementProgress. Each IncrementProgress run waits on _isIncrementing, so runs go one at a
 * time. A _previousProgress of -1 means start from 0. Once _completedDisplay is set, SetDisplay
 * starts nothing until ResetPreviousProgress clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;

public class MenuMissionDisplay : MonoBehaviour {
    public int missionID;
    public bool canWatchVid;
    public GameObject progressBar;
    public Text progressText;
    public Text descriptionText;
    public Button skipButton;
    public SkeletonGraphic tick;
    public RectTransform barBG;
    public GameObject normalSkip;
    public GameObject vidSkip;
    public string tickAnim = string.Empty;

    private bool _isIncrementing;
    private int _previousProgress = -1;
    private float _tickAnimDuration;
    private float _counter;
    private RectTransform _transform;
    private Vector2 _sizeDelta;
    private const float kFullIncrementDuration = 1.5f;
    private const int kTickAnimationFrameCount = 35;
    private bool _completedDisplay = false;

    private const int kCharacterLimit = 45;

    /// <summary>
    /// True while no progress animation is running.
    /// </summary>
    public bool IsAvaiable {
        get { return !_isIncrementing; }
    }

    public bool HasFinished {
        get { return _completedDisplay; }
    }

    /// <summary>
    /// Unity stops coroutines on disable, so the busy flag is cleared here to keep the next run
    /// from waiting forever. The value reached so far is kept so the next animation resumes from
    /// it.
    /// </summary>
    public void OnDisable() {
        _isIncrementing = false;
        _previousProgress = (int)_counter;
    }

    public void ResetPreviousProgress() {
        _previousProgress = -1;
        _completedDisplay = false;
    }

    public void SetDisplay(Mission m, bool instant, bool fromPauseMenu) {
        if(_transform == null) SetCachedTransform();

        int progress = MissionPrefs.GetMissionProgress(missionID);

        bool oneRunSuccess = false;
        int oneRunVar = MissionTrackingVars.GetTrackingVar(m, out oneRunSuccess);

        // A completed mission shows its goal. A one-run mission, or a failed tracking lookup,
        // shows the tracked value. From the pause menu, other missions show the stored value plus
        // this run's value. Otherwise the stored value is shown.
        if (m.completed) progress = m.goal1;
        else if (m.oneRun || !oneRunSuccess) progress = oneRunVar;
        else if(fromPauseMenu && !m.oneRun) progress += oneRunVar; // Lerping from previous value if inc in this run;

        if(!m.completed && !_completedDisplay) {
            //Is to display a vid AD [WORKS]
            if(m.canWatchVid) {
                normalSkip.SetActive(false);
                vidSkip.SetActive(true);
            } else {
                normalSkip.SetActive(true);
                vidSkip.SetActive(false);
            }
        } else if (!_completedDisplay){
            normalSkip.SetActive(true);
            vidSkip.SetActive(false);
        }

        if(!_completedDisplay) {
            StartCoroutine(IncrementProgress(m, instant, progress, fromPauseMenu));
        }
    }

    private void SetCachedTransform() {
        _transform = progressBar.GetComponent<RectTransform>();
        _sizeDelta = _transform.sizeDelta;
        // 35 frames at 30 per second is about 1.17 seconds.
        _tickAnimDuration = (1f / 30f) * kTickAnimationFrameCount;
    }

    private IEnumerator IncrementProgress(Mission m, bool instant, int progress, bool fromPause) {
        Debug.Log(m);
        // Waits for any earlier run to finish.
        while (_isIncrementing) {
            yield return null;
        }

        _isIncrementing = true;
        

        descriptionText.text = Utility.GetWrappedString(m.desc, kCharacterLimit, true);
        tick.gameObject.SetActive(false);
        skipButton.gameObject.SetActive(true);
        skipButton.interactable = false;

        string goalAsString = m.goal1.ToString();
        // This is bar pixels per unit of progress: a 300-wide bar with a goal of 10 gives 30 per
        // unit.
        float dtg = barBG.rect.width / m.goal1;

        if(_previousProgress == -1) {
            _previousProgress = 0;
        }

        if(progress > 0 && !instant) {
            _transform.gameObject.SetActive(true);

            // This simplifies to progress * deltaTime / 1.5, so going from 0 to progress takes
            // about 1.5 s. Time.deltaTime is read only once here. For example, progress 6 at 0.02
            // s per frame gives 0.08 per frame. Starting above progress skips the loop.
            float increment = m.goal1 * Time.deltaTime / (kFullIncrementDuration / ((float)m.goal1 / (float)progress));
            _counter = _previousProgress;

            // The counter can overshoot progress, so the exact final values are set below.
            while(_counter <= progress) {
                progressText.text = Mathf.FloorToInt(_counter).ToString() + "/" + goalAsString;
                _transform.sizeDelta = new Vector2(dtg * _counter, _sizeDelta.y);
                _counter += increment;

                yield return Yield.EndOfFrame;
            }
        }

        if (progress >= m.goal1) {
            progressText.text = m.goal1.ToString() + "/" + goalAsString;
            _transform.sizeDelta = new Vector2(dtg * m.goal1, _sizeDelta.y);
            skipButton.gameObject.SetActive(false);
            tick.AnimationState.SetAnimation(0, tickAnim, false).timeScale = 1;
            tick.gameObject.SetActive(true);

            AudioController.instance.PlayGUISFX(AudioController.MenuAudioType.MISSION_MENU_MISSION_COMPLETE);

            // Completion is only recorded after the tick animation has had time to play.
            yield return Yield.WaitSeconds(_tickAnimDuration);

            _completedDisplay = true;
        }
        else {
            progressText.text = progress.ToString() + "/" + goalAsString;
            _transform.sizeDelta = new Vector2(dtg * progress, _sizeDelta.y);
        }


        // Storing progress makes the next display animate from here.
        _counter = progress;
        _previousProgress = progress;

        // Outside the pause menu, a one-run mission starts again from 0 the next time it is shown.
        if(!fromPause && m.oneRun) {
            _previousProgress = -1;
        }
        skipButton.interactable = true;
        
        _isIncrementing = false;
    }
}
