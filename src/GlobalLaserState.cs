using UnityEngine;

/// <summary>
/// One clock for every laser: on for onDuration seconds, then flashing for flashDuration (the beam
/// blinks and cannot hurt), then off for offDuration, and round again. Stands still while paused.
/// </summary>
public class GlobalLaserState : MonoBehaviour
{
    private enum State
    {
        ON,
        FLASH,
        OFF
    }

    public float onDuration = 3f;
    public float flashDuration = 1f;
    public float offDuration = 2f;

    private const float kFlashBlinkInterval = 0.1f;

    private static GlobalLaserState _instance;

    private State _state = State.ON;
    private float _stateTimer;
    private bool _enabled = true;
    private bool _flashActive;

    /// <summary>
    /// The scene's, or a new one made on first use.
    /// </summary>
    public static GlobalLaserState Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GlobalLaserState>();
                if (_instance == null)
                {
                    _instance = new GameObject("GlobalLaserState").AddComponent<GlobalLaserState>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// True while the lasers are on. While flashing it blinks on and off.
    /// </summary>
    public bool IsEnabled
    {
        get { return _enabled; }
    }

    public bool IsFlashActive
    {
        get { return _flashActive; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void FixedUpdate()
    {
        if (GameStatics.Game_Paused)
        {
            return;
        }

        _stateTimer += Time.fixedDeltaTime;

        switch (_state)
        {
            case State.ON:
                if (_stateTimer >= onDuration)
                {
                    SetState(State.FLASH);
                }
                break;
            case State.FLASH:
                if (_stateTimer >= flashDuration)
                {
                    SetState(State.OFF);
                }
                else
                {
                    // Off first, then on every other interval.
                    _enabled = ((int)(_stateTimer / kFlashBlinkInterval)) % 2 == 1;
                }
                break;
            case State.OFF:
                if (_stateTimer >= offDuration)
                {
                    SetState(State.ON);
                }
                break;
        }
    }

    private void SetState(State state)
    {
        _state = state;
        _stateTimer = 0;
        _flashActive = state == State.FLASH;
        _enabled = state == State.ON;
    }
}
