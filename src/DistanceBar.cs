/*
 * Grows a vertical fill bar as the current run's distance rises, scaled so the bar reaches a
 * marker at the player's best distance. It also switches a Spine header to new-record animations
 * once that best is passed. Awake measures the largest fill height. Every enable starts a
 * per-frame coroutine that resets the bar and text and then tracks the distance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using Spine;

public class DistanceBar : MonoBehaviour {

    public RectTransform fill;
    public Text distanceTxt;
    public RectTransform marker;
    public SkeletonGraphic recordHeader;
    public float baseSizeDeltaY;

    private float _markerPos;
    private float _fullSizeDeltaY;
    private bool _newRecordAnimsSet = false;

    [SpineAnimation] public string currentRecordAnim;
    [SpineAnimation] public string newRecordAnim;
    [SpineAnimation] public string newRecordContinuedAnim;

    private void Awake() {
        // The largest fill height is the parent's height minus the base height.
        _fullSizeDeltaY = fill.parent.GetComponent<RectTransform>().sizeDelta.y - baseSizeDeltaY;
        Init();
    }

    private void Init() {
        // The marker's vertical centre is its bottom offset plus half its height.
        _markerPos = marker.offsetMin.y + (marker.sizeDelta.y / 2f);
        distanceTxt.text = ((int)GamePrefs.DistanceBest).ToString("n0") + "m";
        fill.sizeDelta = new Vector2(fill.sizeDelta.x, baseSizeDeltaY);
    }

    private void OnEnable() {
        recordHeader.Initialize(false);
        StartCoroutine(CustomUpdate());
    }

    private void OnDisable() {
        // Clearing this lets the record sequence play again on the next enable.
        _newRecordAnimsSet = false;
    }

    private IEnumerator CustomUpdate() {
        // The best is read once, so passing it mid-run does not move the target.
        float distanceBest = GamePrefs.DistanceBest;
        // Growth per metre. With a marker at 500, a base of 20 and a best of 1200, this is 0.4 per
        // metre. With no best yet, the marker is reached at 1 m.
        float increment = (_markerPos - baseSizeDeltaY) / Mathf.Max(distanceBest, 1f);

        Init();

        recordHeader.AnimationState.SetAnimation(0, currentRecordAnim, true);

        while (true) {
            float currentDistance = GameController.DistanceInCurrentGame;

            // The check comes before the write, so the last height set can pass _fullSizeDeltaY by
            // one frame's growth.
            if(fill.sizeDelta.y < _fullSizeDeltaY) {
                fill.sizeDelta = new Vector2(fill.sizeDelta.x, baseSizeDeltaY + increment * currentDistance);
            }

            if (currentDistance > distanceBest) {
                // if you beat your distance record
                distanceTxt.text = ((int)currentDistance).ToString("n0") + "m";

                // This plays once per enable: a one-shot animation, then a looping follow-up once
                // the one-shot completes.
                if(!_newRecordAnimsSet) {
                    TrackEntry entry = recordHeader.AnimationState.SetAnimation(0, newRecordAnim, false);
                    entry.Complete += delegate {
                        recordHeader.AnimationState.SetAnimation(0, newRecordContinuedAnim, true);
                    };
                    AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.NEW_HIGH_SCORE, 0f);
                    _newRecordAnimsSet = true;
                }
            }

            yield return null;
        }
    }
}
