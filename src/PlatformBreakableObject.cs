/*
 * Breakable platform that bounces the player once, then plays its break animation and returns to
 * the pool when the animation completes. Init resizes the edge collider for the full or half size
 * and holds the break animation frozen at its start. Player contact starts it at normal speed,
 * disables the platform's collider and drops any child enemy. The Complete handler registered in
 * Start resets the skeleton and pools the object.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

[RequireComponent (typeof (EdgeCollider2D))]
[RequireComponent(typeof(SkeletonAnimation))]
public class PlatformBreakableObject : PlatformBase
{
	[SpineAnimation] public string breakAnimationFullSize;
	[SpineAnimation] public string breakAnimationHalfSize;
    
	private EdgeCollider2D _body;
	
	private const float kEdgeColliderSize = 1.15f;
	
	private SkeletonAnimation _skeletonAnimation;

	/// <summary>
	/// Seconds that the player's collider stays off after contact.
	/// </summary>
	public float kDurationColliderDisable = 0.025f;
	
	/// <summary>
	/// Complete calls MapObject's AddBackToPool directly, skipping this class's override. A track
	/// frozen with timeScale 0 does not complete, so only a break animation that plays runs this
	/// handler.
	/// </summary>
	public void Start()
	{
		_skeletonAnimation = GetComponent<SkeletonAnimation>();
		// Players bounced by this platform play the Spinning animation instead of Bouncing.
		_playerAnim = PlayerController.SpineState.Spinning;
		_skeletonAnimation.state.Complete += delegate(TrackEntry track)
		{
			_skeletonAnimation.skeleton.SetToSetupPose();
			_skeletonAnimation.state.ClearTracks();
			base.AddBackToPool();
		};
	}
	
	protected override void Awake()
	{
		base.Awake();
		_body = GetComponent<EdgeCollider2D>();
	}

	/// <summary>
	/// Turns back on the edge collider that CustomCollisionAction switched off.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		if (_body != null)
		{
			_body.enabled = true;
		}
	}

	/// <summary>
	/// MapObject calls this after its own bounce, from both collision enter and stay.
	/// </summary>
	public override void CustomCollisionAction(Collision2D collision, bool addForce)
    {
		AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.JUMP_CLOUD_PLATFORM);
		StartCoroutine(DisableCollider(collision.collider));
		// Starting at timeScale 1 lets the animation that SetStartPose froze run to completion.
		switch (_size)
		{
			case P_Size.STANDARD:
				TrackEntry trackFull = _skeletonAnimation.state.SetAnimation(0, breakAnimationFullSize, false);
				trackFull.timeScale = 1;
				break;
			case P_Size.HALF:
				TrackEntry trackHalf = _skeletonAnimation.state.SetAnimation(0, breakAnimationHalfSize, false);
				trackHalf.timeScale = 1;
				break;
		}

		// With the platform's collider off, later stay events no longer fire, so the break happens
		// once.
		_body.enabled = false;
		DropEnemy();
	}
    
	/// <summary>
	/// Detaches any child enemy before pooling so it is not pooled along with the platform.
	/// </summary>
	public override void AddBackToPool()
	{
		// enemies shouldn't go back to the pool, and also "bob" in the pool at
		// undesired times when parents go back to the pool.
		EnemyObject enemy = GetComponentInChildren<EnemyObject>();
		if (enemy != null)
		{
			enemy.transform.parent = null;
		}
		
		_skeletonAnimation.skeleton.SetToSetupPose();
		_skeletonAnimation.state.ClearTracks();
		
		base.AddBackToPool();
	}

    /// <summary>
    /// Briefly disabling the player's collider ends the contact, which by default lasts 0.025
    /// seconds.
    /// </summary>
    private IEnumerator DisableCollider(Collider2D playerCollider)
	{
		playerCollider.enabled = false;
		yield return Yield.WaitSeconds(kDurationColliderDisable);
		playerCollider.enabled = true;
	}

	/// <summary>
	/// Changes the collider only when the size differs. Example: STANDARD to HALF moves the x ends
	/// from -1.15 and 1.15 to -0.575 and 0.575, keeping each point's y.
	/// </summary>
	public void Init(P_Size s)
	{
		if (s != _size)
		{
			// Adjust collider as per mesh size
			Vector2[] points = new Vector2[2];
			switch (s)
			{
				case P_Size.HALF:
					points[0] = new Vector2(-0.575f, _body.points[0].y);
					points[1] = new Vector2(0.575f, _body.points[1].y);
					break;
				case P_Size.STANDARD:
					points[0] = new Vector2(-1.15f, _body.points[0].y);
					points[1] = new Vector2(1.15f, _body.points[1].y);
					break;
			}
			// EdgeCollider2D.points hands out a copy, so a whole new array must be assigned for
			// the change to apply.
			_body.points = points;
			_size = s;
		}

		// this must happen in order for "resetting to setup pose" to work properly
		StartCoroutine(SetStartPose(s));
	}

	/// <summary>
	/// Waits until the end of the frame, then resets the skeleton and sets the break animation at
	/// timeScale 0, which holds its first frame as the intact look.
	/// </summary>
	private IEnumerator SetStartPose(P_Size s)
	{
		yield return Yield.EndOfFrame;
		_skeletonAnimation.skeleton.SetToSetupPose();
		_skeletonAnimation.state.ClearTracks();
		switch (s)
		{
			case P_Size.HALF:
				TrackEntry trackHalf = _skeletonAnimation.state.SetAnimation(0, breakAnimationHalfSize, false);
				trackHalf.timeScale = 0;
				break;
			case P_Size.STANDARD:
				TrackEntry trackFull = _skeletonAnimation.state.SetAnimation(0, breakAnimationFullSize, false);
				trackFull.timeScale = 0;
				break;
		}
	}
}
