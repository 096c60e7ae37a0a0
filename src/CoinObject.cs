using System.Collections;
using UnityEngine;

/// <summary>
/// A coin on the map. Picked up by the manager; pulled toward the player while the magnet is on.
/// A coin with a collectable skin is also the event character's collectable.
/// </summary>
public class CoinObject : MapObject
{
    private static PlayerController _player;

    /// <summary>
    /// The chunk file's collectable skin: non-zero on the event collectable.
    /// </summary>
    public int spineSkinType;

    public override void RunCollisionFromManager(PlayerController player)
    {
        int amount = player.DoubleCollectables ? 2 : 1;

        GameController.CoinsInCurrentGame += amount;
        GamePrefs.Coins += amount;
        MissionTrackingVars.Coins += amount;
        if (player.MagnetActive)
        {
            MissionTrackingVars.Pickup_Coins_With_Magnet += amount;
            AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.Coins_Magnet, amount);
        }
        if (player.DoubleCollectables)
        {
            MissionTrackingVars.Pickup_Coins_With_2x += amount;
        }
        ScoreManager.IncrementScore(ScoreManager.ScoreType.COINS, amount);
        if (spineSkinType != 0)
        {
            CountEventCollectable();
        }
        AddBackToPool();
    }

    /// <summary>
    /// While the event character's event runs and it is still locked, one more toward its goal.
    /// </summary>
    private static void CountEventCollectable()
    {
        Character character = CharacterData.Instance.Characters.Find(c => c.buyType == CharacterList.BuyType.EVENT && c.eventData.IsEventActive);
        if (character == null || CharacterUnlockPrefs.GetCharacterUnlocked(character.id))
        {
            return;
        }
        CharacterUnlockPrefs.SetCharacterCollectableCount(character.id, CharacterUnlockPrefs.GetCharacterCollectableCount(character.id) + 1);
        FindObjectOfType<Notification>().PingNotification(Notification.NotificationType.COLLECTABLE_INCREMENTED, string.Empty, character.id);
    }

    protected override IEnumerator CustomUpdate()
    {
        yield return Yield.FixedUpdate;
        if (_player == null)
        {
            _player = FindObjectOfType<PlayerController>();
        }
        while (true)
        {
            // Check if object is off screen
            if (transform.position.y < CameraController.GetDeleteTriggerLocation())
            {
                SetDeathTrigger();
                AddBackToPool();
            }
            else if (_player != null && _player.MagnetActive && !GameStatics.Game_Paused)
            {
                Vector3 target = _player.CentrePosition;
                target.z = transform.position.z;
                if (Vector3.Distance(transform.position, target) <= PowerupObject.MagnetRadius)
                {
                    float step = PowerupObject.MagnetStrength * GameConstants.MAGNET_STRENGTH_SCALAR * Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, target, step);
                }
            }
            yield return null;
        }
    }
}
