/*
 * Collectable gem that the collision manager triggers. It plays the pickup sound, reports the
 * collection height to the daily tasks, bounces the player with a power of 200, returns itself to
 * the pool and adds one to both the session gem count and the saved gem count. A gem that falls
 * below the delete line is reported as deleted and pooled.
 */
using UnityEngine;
using System.Collections;

public class GemCollectableObject : MapObject
{
	public override void RunCollisionFromManager(PlayerController player)
	{
		AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.PICKUP_LETTER);
		Dailys.DailyTaskManager.Manager.CollectedGem(transform.position.y);
		// Set before BouncePlayer, which reads jumpPower, so gems always bounce with 200 whatever
		// the prefab value.
		jumpPower = 200f;
		BouncePlayer (player);
		AddBackToPool();
		GameController.GemsInCurrentGame++;
		GamePrefs.Gems++;
	}

    /// <summary>
    /// Replaces the base off-screen check, so a gem that drops off moves no death or bubble
    /// triggers.
    /// </summary>
    protected override IEnumerator CustomUpdate()
    {
        // Waits one physics step before the first check.
        yield return Yield.FixedUpdate;
        while (true)
        {
            // Check if object is off screen
            if (transform.position.y < CameraController.GetDeleteTriggerLocation())
            {
				// Tells the daily tasks that the gem was lost rather than collected.
				Dailys.DailyTaskManager.Manager.DeletedGem();
                AddBackToPool();
            }
            yield return null;
        }
    }
}
