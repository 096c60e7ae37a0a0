/*
 * A map power-up that Reset gives a random type and skin; touching the player then runs
 * RunCollisionFromManager. That call retires any same-type power-up already on the player, reads
 * the duration for the saved upgrade level, reparents this object onto the player with colliders
 * off, switches the power on and starts PowerRoutine. When the time runs out, AddBackToPool
 * switches the power off, clears the HUD entry, restores the parent and colliders, and then pools
 * the object. The power flags live on the player, PlayerFX, ScoreManager and the static magnet
 * values, so more than one instance can touch them.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A power-up on the map. Once picked up it rides on the player, keeps its power on for the
/// duration of its upgrade level, then turns it off and goes back to the pool.
/// </summary>
public class PowerupObject : MapObject
{
    /// <summary>
    /// ItemList is indexed by each member's int value, so reordering members changes which entry a
    /// type reads; AllCollected walks BOOST to SHIELD, which leaves out NONE and BUBBLE.
    /// </summary>
    public enum ItemType
    {
        NONE,
        BOOST,
        DUO_COINS,
        DUO_SCORE,
        EXPAND,
        MAGNET,
        SHIELD,
        BUBBLE
    }

    /// <summary>
    /// Both defaults are restored at each magnet pick-up, so a level with no additionalData uses
    /// these values.
    /// </summary>
    private const float kDefaultMagnetRadius = 5.0f;
    private const float kDefaultMagnetStrength = 0.2f;

    /// <summary>
    /// The magnet's reach and pull at the level of the last magnet picked up; read by coins.
    /// </summary>
    public static float MagnetRadius = kDefaultMagnetRadius;
    public static float MagnetStrength = kDefaultMagnetStrength;

    private ItemType _type = ItemType.NONE;
    private PlayerController _player;
    /// <summary>
    /// This is the parent the object had before the pick-up; AddBackToPool puts the object back
    /// under it.
    /// </summary>
    private Transform _poolParent;
    private bool _inUse = false;

    public ItemType Type
    {
        get { return _type; }
    }

    /// <summary>
    /// True from the pick-up until the power ends.
    /// </summary>
    public bool InUse
    {
        get { return _inUse; }
    }

    /// <summary>
    /// The type is one of json.types, picked at random.
    /// </summary>
    public void Reset(PowerupJSON json, int index, bool dynamic, bool orderOverride)
    {
        // With no types listed, the type stays NONE, and touching the player sends the object
        // straight back to the pool.
        _type = ItemType.NONE;
        if (json.types != null && json.types.Count > 0)
        {
            // The upper bound of the int Random.Range is exclusive, so a list of 3 types gives
            // index 0, 1 or 2.
            _type = json.types[Random.Range(0, json.types.Count)];
        }
        MarkedAsDynamic = dynamic;
        zOrderOverride = orderOverride;

        SkeletonAnimation skel = GetComponent<SkeletonAnimation>();
        if (skel != null && skel.skeleton != null && _type != ItemType.NONE)
        {
            skel.skeleton.SetSkin(ItemUpgradeData.Instance.ItemList[(int)_type].spineSkin);
        }
    }

    public override void RunCollisionFromManager(PlayerController player)
    {
        // Calls made while the power is already running do nothing, so the pick-up steps run once.
        if (_inUse)
        {
            return;
        }
        if (_type == ItemType.NONE)
        {
            AddBackToPool();
            return;
        }

        // A second power-up of a kind already on takes over from the first.
        PowerupObject[] active = player.GetComponentsInChildren<PowerupObject>();
        for (int i = 0; i < active.Length; i++)
        {
            // Clearing the older one's flag first makes its AddBackToPool skip PowerOff and the
            // HUD reset, so the power this pick-up turns on again does not get switched off in
            // between.
            if (active[i] != this && active[i]._inUse && active[i]._type == _type)
            {
                active[i]._inUse = false;
                active[i].AddBackToPool();
            }
        }

        // The saved level indexes the upgrades list directly, so level 2 reads upgrades[2].
        int level = UpgradePrefs.GetUpgradeValue(_type);
        Upgrade upgrade = ItemUpgradeData.Instance.ItemList[(int)_type].upgrades[level];
        float duration = upgrade.duration;

        _inUse = true;
        _player = player;
        // The pool parent is saved before the reparenting below replaces it.
        _poolParent = _transform.parent;
        _transform.SetParent(player.transform);
        _transform.position = player.CentrePosition;
        // With its colliders off, the carried object does not collide with anything while it rides
        // on the player.
        SetCollidersEnabled(false);

        // PowerOn runs after _player is set, because it reads _player.
        PowerOn(upgrade);

        HUDMenu hud = FindObjectOfType<HUDMenu>();
        if (hud != null)
        {
            hud.SetPowerupActive(_type, duration);
        }
        CountPickup();

        StartCoroutine(PowerRoutine(duration));
    }

    public override void AddBackToPool()
    {
        if (_inUse)
        {
            _inUse = false;
            // PowerOff runs while _player is still set, since it reads it; the block below clears
            // it.
            PowerOff();
            HUDMenu hud = FindObjectOfType<HUDMenu>();
            if (hud != null)
            {
                hud.DissablePowerup(_type);
            }
        }
        // Only a picked-up object has _player set, so an object never picked up keeps its parent.
        if (_player != null)
        {
            _transform.SetParent(_poolParent);
            _player = null;
        }
        SetCollidersEnabled(true);
        base.AddBackToPool();
    }

    public void DisableTimerBar()
    {
        HUDMenu hud = FindObjectOfType<HUDMenu>();
        if (hud != null)
        {
            hud.ResetAllPowerupDisplays();
        }
    }

    /// <summary>
    /// Time spent paused does not count.
    /// </summary>
    private IEnumerator PowerRoutine(float duration)
    {
        float elapsed = 0.0f;
        // Time.deltaTime is scaled by Time.timeScale, so a 3-second expand running at 0.75 lasts 4
        // real seconds; paused frames add nothing.
        while (elapsed < duration)
        {
            if (!GameStatics.Game_Paused)
            {
                elapsed += Time.deltaTime;
                if (_type == ItemType.BOOST)
                {
                    // The boost velocity is set again on each unpaused frame, so the vertical
                    // speed stays at BOOST_VELOCITY whatever the physics did since the last frame.
                    Rigidbody2D body = _player.RigidBody;
                    body.velocity = new Vector2(body.velocity.x, GameConstants.BOOST_VELOCITY);
                }
            }
            yield return null;
        }
        AddBackToPool();
    }

    private void PowerOn(Upgrade upgrade)
    {
        switch (_type)
        {
            case ItemType.BOOST:
                _player.BoostActive = true;
                _player.RigidBody.velocity = new Vector2(_player.RigidBody.velocity.x, GameConstants.BOOST_VELOCITY);
                _player.PlayAnimation(PlayerController.SpineState.Boosting);
                // Only the unicorn gets a trail. PowerOff still calls StopRainbowBoost, and with
                // no trail that only clears the flag.
                if (GamePrefs.CurrentCharacterID == (int)CharacterList.Type.UNICORN)
                {
                    _player.fX.StartRainbowBoost();
                }
                break;
            case ItemType.DUO_COINS:
                _player.DoubleCollectables = true;
                break;
            case ItemType.DUO_SCORE:
                ScoreManager.DoubleScoreActive = true;
                break;
            case ItemType.EXPAND:
                _player.ExpandActive = true;
                _player.AnimParamExpand = true;
                _player.fX.ExpandTimeScale = true;
                break;
            case ItemType.MAGNET:
                // The defaults are set first so values from an earlier magnet level are not
                // carried over when this level has no additionalData.
                MagnetRadius = kDefaultMagnetRadius;
                MagnetStrength = kDefaultMagnetStrength;
                if (upgrade.additionalData != null)
                {
                    MagnetRadius = upgrade.additionalData.radius;
                    MagnetStrength = upgrade.additionalData.strength;
                }
                _player.MagnetActive = true;
                break;
            case ItemType.SHIELD:
                _player.ShieldActive = true;
                break;
            case ItemType.BUBBLE:
                _player.bubbleActive = true;
                break;
        }
    }

    private void PowerOff()
    {
        switch (_type)
        {
            case ItemType.BOOST:
                _player.BoostActive = false;
                _player.fX.StopRainbowBoost();
                break;
            case ItemType.DUO_COINS:
                _player.DoubleCollectables = false;
                break;
            case ItemType.DUO_SCORE:
                ScoreManager.DoubleScoreActive = false;
                break;
            case ItemType.EXPAND:
                _player.ExpandActive = false;
                _player.AnimParamExpand = false;
                _player.fX.ExpandTimeScale = false;
                break;
            case ItemType.MAGNET:
                _player.MagnetActive = false;
                break;
            case ItemType.SHIELD:
                _player.ShieldActive = false;
                break;
            case ItemType.BUBBLE:
                _player.bubbleActive = false;
                break;
        }
    }

    /// <summary>
    /// Bubbles come from the bubble button, so they are not counted as pick-ups.
    /// </summary>
    private void CountPickup()
    {
        if (_type == ItemType.BUBBLE)
        {
            return;
        }
        MissionTrackingVars.Powerups++;
        switch (_type)
        {
            case ItemType.BOOST:
                MissionTrackingVars.Powerup_Boost++;
                break;
            case ItemType.DUO_COINS:
                MissionTrackingVars.Powerup_DuoCoins++;
                break;
            case ItemType.DUO_SCORE:
                MissionTrackingVars.Powerup_DuoScore++;
                break;
            case ItemType.EXPAND:
                MissionTrackingVars.Powerup_Expand++;
                break;
            case ItemType.MAGNET:
                MissionTrackingVars.Powerup_Magnets++;
                break;
            case ItemType.SHIELD:
                MissionTrackingVars.Powerup_Shield++;
                break;
        }

        // The achievement gets progress only from the pick-up that completes the set: with five of
        // six types marked, collecting the sixth turns the check from false to true once, and
        // later pick-ups already see true beforehand.
        bool allCollectedBefore = AllCollected();
        UpgradePrefs.SetCollectedForAchivement(_type);
        if (!allCollectedBefore && AllCollected())
        {
            AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.Collect_Powerup_All, 1f);
        }
    }

    private static bool AllCollected()
    {
        // The loop covers the six types from BOOST to SHIELD in enum order.
        for (ItemType t = ItemType.BOOST; t <= ItemType.SHIELD; t++)
        {
            if (!UpgradePrefs.CollectedForAchievement(t))
            {
                return false;
            }
        }
        return true;
    }

    private void SetCollidersEnabled(bool enabled)
    {
        Collider2D[] colliders = GetComponentsInChildren<Collider2D>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = enabled;
        }
    }
}
