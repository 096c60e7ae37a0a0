/*
 * Handles a player entering the laser trigger: when the player can take damage, a bubble absorbs
 * the hit, and without one the player is killed. A kill plays the frazzle animation and sound and
 * adds one to the laser mission count.
 */
using UnityEngine;
using System.Collections;


public class LaserObjectCollision : MonoBehaviour
{
	/// <summary>
	/// Seconds that the frazzle sound is given and that the coroutine waits.
	/// </summary>
	private const float kFrazzleDuration = 1.25f;

	public void OnTriggerEnter2D(Collider2D collider)
	{
		PlayerController player = collider.GetComponent<PlayerController>();

		// A player without AddDamage, such as one with expand active, passes through unharmed.
		if (player != null && player.AddDamage)
		{
			//is Player has a bubble active,  then just prevent damage
			if(player.bubbleActive)
			{
				player.BubbleSaveEnemy();
			}
			else
			{
				player.KillPlayerFromCollision();
				StartCoroutine(DeathByLaser(player));
			}
		}
	}

	private IEnumerator DeathByLaser(PlayerController player)
	{
		player.PlayAnimation(PlayerController.SpineState.Frazzle);
		AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.PLAYER_KILLED_BY_LASER, kFrazzleDuration);
		MissionTrackingVars.Zapped_By_Laser++;
		yield return Yield.WaitSeconds(kFrazzleDuration);
	}
}
