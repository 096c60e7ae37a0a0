/*
 * In edit mode, draws this spawn point's size in red and the letter prefab's mesh size in green,
 * so the two can be compared.
 */
using UnityEngine;

public class LetterSpawnPoint : MonoBehaviour
{
	public GameObject letterPrefab;

	private void OnDrawGizmos()
	{
		// Drawn only outside play mode and only when a prefab has been assigned.
		if (!Application.isPlaying && letterPrefab != null)
		{
			Vector3 objectBounds = Utility.GetObjectSizeInUnits(this.gameObject);
			Vector3 letterSize = Utility.GetObjectSizeInUnits(letterPrefab.GetComponentInChildren<MeshRenderer>().gameObject);
			
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(transform.position, objectBounds);

			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(transform.position, letterSize);
		}
	}
}
