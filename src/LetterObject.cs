/*
 * Collectable letter that the collision manager triggers. It plays the pickup sound, reports the
 * collection height to the daily tasks, bounces the player with the prefab's jumpPower and returns
 * itself to the pool. A letter that drops below the delete line is reported as deleted.
 */
using UnityEngine;
using System.Collections;

public class LetterObject : MapObject
{
	/// <summary>
	/// Unlike a gem, this keeps the prefab's jumpPower and changes no gem counters.
	/// </summary>
	public override void RunCollisionFromManager(PlayerController player)
	{
		AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.PICKUP_LETTER);
		Dailys.DailyTaskManager.Manager.CollectedLetter(transform.position.y);
		BouncePlayer (player);
		AddBackToPool();
	}

    /// <summary>
    /// Replaces the base check, so a letter that drops off does not move the death or bubble
    /// triggers.
    /// </summary>
    protected override IEnumerator CustomUpdate()
    {
        yield return Yield.FixedUpdate;
        while (true)
        {
            // Check if object is off screen
            if (transform.position.y < CameraController.GetDeleteTriggerLocation())
            {
                // Lets the daily tasks count a letter that was missed.
                Dailys.DailyTaskManager.Manager.DeletedLetter();
                AddBackToPool();
            }
            yield return null;
        }
    }
}
