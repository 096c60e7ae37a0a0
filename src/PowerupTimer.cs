/*
 * Drives a Spine timer animation for an active powerup in three parts: a bounce-in, a middle
 * section stretched to the powerup's duration, and a bounce-out, after which the object hides
 * itself. ResetTimer starts TrackingRoutine, which changes the track's TimeScale, and TrackTime,
 * which accumulates _elasped. OnDisable freezes the track and stores its time. OnEnable rebuilds
 * the track at that stored time and resumes through OnEnableTrackingRoutine once the game is
 * unpaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class PowerupTimer : MonoBehaviour
{
    public SkeletonGraphic timer;

    [SpineAnimation, SerializeField]
    public string timerAnim;

    private float _trackTime = 0;
    private float _duration;

    private PowerupObject.ItemType _type;

    private Spine.TrackEntry _animTrack;

    /// <summary>
    /// Frame counts at 30 fps, converted to seconds in Awake. Eight frames is about 0.267 s and 49
    /// frames about 1.633 s.
    /// </summary>
    private const int kFrameCountTimerInBounce = 8;
    private const int kFrameCountTimerOutBounce = 8;
    private const int kFrameCountTimer = 49;

    private float _bounceInAnimDuation;
    private float _bounceOutAnimDuration;
    private float _timerAnimDuration;

    private float _trackTimeScale = 1;

    /// <summary>
    /// Starts very large so that OnEnable does nothing before the first ResetTimer call.
    /// </summary>
    private float _elasped = 1000000;

    public bool Active
    {
        get { return gameObject.activeInHierarchy; }
    }

    public PowerupObject.ItemType Type
    {
        get { return _type; }
    }

    private void Awake()
    {
        _bounceInAnimDuation = (float)kFrameCountTimerInBounce / 30f;
        _bounceOutAnimDuration = (float)kFrameCountTimerOutBounce / 30f;
        _timerAnimDuration = (float)kFrameCountTimer / 30f;
    }

    private void Start()
    {
        _animTrack = timer.AnimationState.SetAnimation(0, timerAnim, false);
        _animTrack.TimeScale = 0;
    }

    private void OnDisable()
    {
        // If the game is scene isn't done, update the time and disble the timer whilst keeping it enabled.
        if (_animTrack != null && _animTrack.TrackTime < _duration + _bounceInAnimDuation + _bounceOutAnimDuration)
        {
            _trackTime = _animTrack.TrackTime;
            _trackTimeScale = _animTrack.TimeScale;

            _animTrack.TimeScale = 0;
        }
    }

    private void OnEnable()
    {
        // If it's an in between point, run the timer from the start.
        if (_elasped < _duration + _bounceOutAnimDuration)
        {
            _animTrack = timer.AnimationState.SetAnimation(0, timerAnim, false);
            _animTrack.TimeScale = 0;
            _animTrack.TrackTime = _trackTime;

            // Stops earlier routines so they do not run alongside the resumed one.
            StopAllCoroutines();
            StartCoroutine(OnEnableTrackingRoutine());
        }
    }

    public void ResetTimer(PowerupObject.ItemType type, float duration)
    {
        StopAllCoroutines();

        timer.Skeleton.SetSkin(ItemUpgradeData.Instance.ItemList[(int)type].spineSkin);

        _trackTimeScale = 1;
        _trackTime = 0;
        _elasped = 0;
        // _duration leaves out the bounce-in. Example: a duration of 10 gives about 9.733.
        _duration = duration - _bounceInAnimDuation;
        _type = type;

        StartCoroutine(TrackingRoutine());
        StartCoroutine(TrackTime());
    }

    public void ResetForNewGame()
    {
        StopAllCoroutines();
        _trackTimeScale = 0;
        _trackTime = 0;
        _duration = 0;
        gameObject.SetActive(false);
    }

    private IEnumerator TrackTime()
    {
        // Adds each frame's deltaTime until the middle section and the bounce-out have passed.
        while (_elasped < _duration + _bounceOutAnimDuration)
        {
            _elasped += Time.deltaTime;
            yield return Yield.EndOfFrame;
        }
    }

    private IEnumerator TrackingRoutine()
    {
        if (_animTrack == null)
        {
            _animTrack = timer.AnimationState.SetAnimation(0, timerAnim, false);
        }
        _animTrack.TimeScale = 1;
        _animTrack.TrackTime = 0;

        yield return Yield.WaitSeconds(_bounceInAnimDuation);

        // Stretches the 1.633 s middle section over _duration. With 9.733 s, the scale is about
        // 0.168.
        _animTrack.TimeScale = _timerAnimDuration / _duration;

        yield return Yield.WaitSeconds(_duration);

        _animTrack.TimeScale = 1;

        yield return Yield.WaitSeconds(_bounceOutAnimDuration);

        // Setting _duration to 0 marks the timer as finished for OnDisable's check.
        _duration = 0;
        this.gameObject.SetActive(false);
    }

    private IEnumerator OnEnableTrackingRoutine()
    {
        while (GameStatics.Game_Paused)
        {
            yield return Yield.EndOfFrame;
        }

        StartCoroutine(TrackTime());
        _animTrack.TimeScale = _timerAnimDuration / _duration;

        // Waits for what is left of the middle section, measured as _duration minus _elasped. The
        // wait is skipped when nothing remains.
        if (_duration - _elasped > 0)
        {
            yield return Yield.WaitSeconds(_duration - _elasped);
        }

        _animTrack.TimeScale = 1;

        yield return Yield.WaitSeconds(_bounceOutAnimDuration);

        _duration = 0;
        this.gameObject.SetActive(false);
    }
}
