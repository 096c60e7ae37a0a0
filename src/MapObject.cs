using System.Collections;
using UnityEngine;

/// <summary>
/// Base for scrolling map objects: off-screen removal, bouncing the player on contact, and return
/// to the pool.
/// </summary>
[ExecuteInEditMode]
public abstract class MapObject : MonoBehaviour
{
	[HideInInspector] public bool showMaxMinJumpHeights;
	public float jumpPower = 100f;	
	public bool zOrderOverride;
	protected PlayerController.SpineState _playerAnim = PlayerController.SpineState.Bouncing;

	private bool _dynamic;

	public bool MarkedAsDynamic
	{
		get { return _dynamic; }
		set { _dynamic = value; }
	}
	
	protected Transform _transform;
	
	public Transform TransformCached
	{
		get { return _transform; }
	}

	protected virtual void Awake()
	{
		_transform = GetComponent<Transform>();
	}
	
    protected virtual IEnumerator CustomUpdate()
    {
        yield return Yield.FixedUpdate;
        while (true)
        {
            // Check if object is off screen
            if (transform.position.y < CameraController.GetDeleteTriggerLocation())
            {
				SetDeathTrigger();
                AddBackToPool();
            }
            yield return null;
        }
    }
	
    /// <summary>
    /// Sets the death and bubble triggers from this object's distance to the camera.
    /// </summary>
    protected void SetDeathTrigger()
    {
		// Example: camera y 20, object y 5. deltaHeight is 15, DeathTrigger -10, BubbleTrigger -5.
		float deltaHeight = Camera.main.transform.position.y - this._transform.position.y;
		Triggers.DeathTrigger = this._transform.position.y - deltaHeight;
		Triggers.BubbleTrigger = this._transform.position.y - deltaHeight + 5; // 5 is an arbitrary number chosen to make bubble peter-out earlier
    }

	protected virtual void OnEnable()
    {
        // so the coroutine doesn't run in edit mode
        if (Application.isPlaying)
        {
            // Deactivation by the pool stops coroutines, so starting one per enable gives one loop
            // per use.
            StartCoroutine(CustomUpdate());
        }
    }

	public virtual void AddBackToPool()
    {
        EasyObjectPool.instance.ReturnObjectToPool(gameObject);
    }

	// First collision between player and object
	// Boing!
	public virtual void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Player" && collision.enabled && collision.collider.enabled)
		{
			PlayerController player = collision.gameObject.GetComponent<PlayerController>();
			if (player.AddForce)
			{
				BouncePlayer(player);	
			}
			CustomCollisionAction(collision, player.AddForce);
		}
	}

	/// <summary>
	/// Repeats Enter's handling every physics step of contact, so a player resting here keeps being
	/// bounced.
	/// </summary>
	private void OnCollisionStay2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Player" && collision.enabled && collision.collider.enabled)
		{
			PlayerController player = collision.gameObject.GetComponent<PlayerController>();
			if (player.AddForce)
			{
				BouncePlayer(player);	
			}
			CustomCollisionAction(collision, player.AddForce);
		}
	}

	// Root trigger when detecting Player
	public virtual void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.gameObject.tag == "Player" && collider.enabled)
		{
			PlayerController player = collider.gameObject.GetComponent<PlayerController>();
			// Objects tagged "LetterSpawn" never bounce on trigger, though CustomTriggerAction
			// still runs.
			if (player.AddForce && this.gameObject.tag != "LetterSpawn")
			{
				BouncePlayer(player);
			}
			CustomTriggerAction(collider, player.AddForce);
		}
	}
	
	/// <summary>
	/// Applies a upwards force to the player.
	/// </summary>
	public void BouncePlayer(PlayerController player)
	{
		if (player.AddForce) // If force is allowed
		{
			player.PlayAnimation(_playerAnim);
			
			// Apply the force
			Rigidbody2D rb = player.gameObject.GetComponent<Rigidbody2D>();
			// Reset the y velocity
			Vector2 velocity = rb.velocity;
			// Zeroing vertical speed first makes the bounce height the same whatever the fall
			// speed.
			rb.velocity = new Vector2(velocity.x, 0f);
			if (!player.BubbleEnding)
			{
				rb.Sleep (); // remove any other behaviour
				// Expand adds 120, so 100 becomes 220.
				float power = player.ExpandActive ? jumpPower + 120 : jumpPower;
				rb.AddForce(new Vector2(0f, power), ForceMode2D.Impulse);
			}
			else
			{
				// velocity still holds the old speed. Example: jumpPower 100, falling at -30, not
				// expanded, gives an impulse of 70.
				float power = player.ExpandActive ? jumpPower * 2 + 120 : jumpPower;
				rb.AddForce(new Vector2(0f, power + velocity.y), ForceMode2D.Impulse);
			}
		}
	}

	// Custom function programmed into specific objects
	public virtual void CustomCollisionAction(Collision2D collision, bool forceAdded)
	{
	}

	// Custom function programmed into specific objects
	public virtual void CustomTriggerAction(Collider2D collider, bool forceAdded)
	{
	}

	public virtual void OnCollisionExit2D(Collision2D collision)
	{
	}

	public virtual void RunCollisionFromManager(PlayerController player)
	{
	}

    /// <summary>
    /// Only works if called on an object with a boxcollider2d, and if the object's scale is -1->1
    /// </summary>
    public float GetBoundsHalfHeight()
    {
        if (GetComponent<MeshRenderer>() != null)
        {
            return Utility.GetObjectSizeInUnits(this.gameObject).y;
        }
        else
        {
            return Utility.GetObjectSizeInUnits(this.gameObject).y * .5f;
        }
    }
}
