using System.Collections;
using UnityEngine;

/// <summary>
/// Platforms release any child enemy before going back to the pool.
/// </summary>
public abstract class PlatformBase : MapObject
{
	[HideInInspector]
	public enum P_Type // Specific to moveable ground prefab
	{
		STATIC,
		MOVEABLE
	}

	public enum P_Size
	{
		STANDARD,
		HALF
	};
	
	protected P_Type _type;
	public P_Size _size;

	public P_Size SizeType
	{
		get { return _size; }
	}

    protected override IEnumerator CustomUpdate()
    {
        yield return Yield.FixedUpdate;
        while (true)
        {
            // Check if object is off screen
            if (transform.position.y < CameraController.GetDeleteTriggerLocation())
            {
                SetDeathTrigger();
				// The enemy is unparented before pooling, so it isn't deactivated along with the
				// platform.
				DropEnemy();
                AddBackToPool();
            }
            yield return Yield.EndOfFrame;
        }
    }
    
    protected void DropEnemy()
    {
        EnemyObject enemy = GetComponentInChildren<EnemyObject>();
        if (enemy != null)
        {
            // Enemy is no longer child of platform
            enemy.TransformCached.parent = null;
            // Enemy isn't kinematic, gravity applies
            enemy.BodyCached.bodyType = RigidbodyType2D.Dynamic;            
        }
    }
}
