using UnityEngine;

/// <summary>
/// The player's power-up effects: the unicorn's rainbow trail while boosting and the slowed time
/// while expanded.
/// </summary>
public class PlayerFX : MonoBehaviour
{
    public TrailRenderer boostRainbow;

    private const float kExpandTimeScale = 0.75f;

    private bool _rainbowRoutineRunning = false;
    private bool _expandTimeScale = false;

    public bool RainbowRoutineRunning
    {
        get { return _rainbowRoutineRunning; }
    }

    /// <summary>
    /// Slows the whole game while the player is expanded; false puts time back to normal.
    /// </summary>
    public bool ExpandTimeScale
    {
        get { return _expandTimeScale; }
        set
        {
            _expandTimeScale = value;
            Time.timeScale = value ? kExpandTimeScale : 1.0f;
        }
    }

    /// <summary>
    /// Attaches a rainbow trail from the UNICORN_FX pool; it stays until StopRainbowBoost.
    /// </summary>
    public void StartRainbowBoost()
    {
        ReturnRainbowBoost();
        GameObject trailObj = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.UNICORN_FX, transform.position);
        if (trailObj != null)
        {
            boostRainbow = trailObj.GetComponent<TrailRenderer>();
            trailObj.transform.parent = transform;
            trailObj.transform.localPosition = Vector3.zero;
            boostRainbow.enabled = true;
        }
        _rainbowRoutineRunning = true;
    }

    public void StopRainbowBoost()
    {
        _rainbowRoutineRunning = false;
        ReturnRainbowBoost();
    }

    /// <summary>
    /// Hands the current trail back to the pool. The boost itself goes on.
    /// </summary>
    public void ReturnRainbowBoost()
    {
        if (boostRainbow != null)
        {
            EasyObjectPool.instance.ReturnObjectToPool(boostRainbow.gameObject);
            boostRainbow = null;
        }
    }

    /// <summary>
    /// A hit ends the effects: no trail, normal time.
    /// </summary>
    public void RunFXForCollision()
    {
        KillAllPowerupRoutines();
    }

    public void KillAllPowerupRoutines()
    {
        StopRainbowBoost();
        ExpandTimeScale = false;
    }
}
