/*
 * Runs an enemy that either kills the player or is killed by them, and keeps its head turned
 * toward where it moves. A player who lands on the bounce zone kills the enemy. A player who
 * enters the kill zone dies, unless a bubble or expand power-up turns the hit into a kill of the
 * enemy. Killing the enemy shuts off both zones, stops the direction sampling, shows the
 * down-facing head, flashes the mesh, lets the body fall under stronger gravity and adds to score,
 * mission and achievement counts. OnEnable and AddBackToPool undo this state so a pooled instance
 * can be reused.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class EnemyObject : MapObject
{
	/// <summary>
	/// Trigger that hurts the player on entry, or gets the enemy killed if the player is protected.
	/// </summary>
	public Collider2D killZone;
	/// <summary>
	/// Collider on top of the enemy; a player contact whose first contact point is on this collider
	/// kills the enemy.
	/// </summary>
	public Collider2D bounceZone;
	/// <summary>
	/// When set, it is switched off and the body is kept Kinematic while alive; KillEnemy turns the
	/// body Dynamic so it can fall.
	/// </summary>
	public Collider2D groundCollider;
	
	private Rigidbody2D _body;
	/// <summary>
	/// Read in Awake so OnEnable can undo the 3.75 gravity that KillEnemy sets.
	/// </summary>
	private float _originalGravityScale;
	/// <summary>
	/// Seeded from the renderer's current block, so only _FillPhase is changed when the flash is
	/// written back.
	/// </summary>
	private MaterialPropertyBlock _propertyBlock;
	private MeshRenderer _renderer;
	
	private const float kDeathMeshFillPhase = 0.75f;
	private const float kDeathFlashDuration = 0.1f;
	
	/// <summary>
	/// Kept so that KillEnemy and AddBackToPool can stop the direction sampling started in
	/// OnEnable.
	/// </summary>
	private Coroutine _setDirectionRoutine;
	private const float kDirectionCheckInterval = 0.05f;
	
	private const float kPlayerFlashDuration = 0.25f;

	private Dynamic _dynamicComp;
	/// <summary>
	/// Position at the last sample, used to derive the movement direction.
	/// </summary>
	private Vector3 _prevPos;
	/// <summary>
	/// Direction whose head attachment was last applied, so an unchanged direction is not applied
	/// again.
	/// </summary>
	private Vector3 _currentDirection;
	
	[SpineSlot]
	[SerializeField] public string headSlot;
	[SpineAttachment(slotField: "headSlot")]
	[SerializeField] public string headForward;
	[SpineAttachment(slotField: "headSlot")]
	[SerializeField] public string headLeft;
	[SpineAttachment(slotField: "headSlot")]
	[SerializeField] public string headRight;
	[SpineAttachment(slotField: "headSlot")]
	[SerializeField] public string headUp;
	[SpineAttachment(slotField: "headSlot")]
	[SerializeField] public string headDown;
	
	private SkeletonAnimation _skeletonAnim;

	public Rigidbody2D BodyCached
	{
		get { return _body; }
	}

	protected override void Awake()
	{
		base.Awake();
		_propertyBlock = new MaterialPropertyBlock();
		_renderer = GetComponent<MeshRenderer>();
		_renderer.GetPropertyBlock(_propertyBlock);
		_body = GetComponent<Rigidbody2D>();
		_originalGravityScale = _body.gravityScale;
		_dynamicComp = GetComponent<Dynamic>();

		_transform = transform;
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so on the first enable _skeletonAnim is still null and
	/// SetSpineAttachment changes nothing.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		// Restores the normal gravity after a pooled instance was killed with gravityScale 3.75.
		_body.gravityScale = _originalGravityScale;
		_prevPos = _transform.position;
		_currentDirection = _transform.forward;
		// Turns back on the kill and bounce zones that KillEnemy switched off.
		SetCollidersEnabled(true);
		
		if (Application.isPlaying)
		{
			SetSpineAttachment(_transform.forward);			
		}

		if (groundCollider != null)
		{
			groundCollider.enabled = false;
			BodyCached.bodyType = RigidbodyType2D.Kinematic;
		}

		// The base OnEnable has already started CustomUpdate; this adds the direction sampling
		// loop.
		_setDirectionRoutine = StartCoroutine(CheckDirectionCoroutine());
	}

	void Start()
	{
		_skeletonAnim = GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// Replaces the base handler, so other contacts with the enemy give no bounce and run no
	/// CustomCollisionAction.
	/// </summary>
	public override void OnCollisionEnter2D (Collision2D collision)
	{
		PlayerController player = collision.gameObject.GetComponent<PlayerController>();
		// Boing!
		if(bounceZone != null && collision.gameObject.tag == "Player" && collision.enabled)
		{
			// In Collision2D, otherCollider is the collider on this object, so this tells which of
			// the enemy's colliders was touched.
			Collider2D contactCollider = collision.contacts[0].otherCollider; // Hit collider on enemy

			if(contactCollider == bounceZone) // Player hit enemy on top
			{
				KillEnemy(player);
			}
		}
	}

	// Kill!
	public override void OnTriggerEnter2D(Collider2D collider)
	{
		if(killZone != null && collider.gameObject.tag == "Player" && collider.enabled)
		{
			var player = collider.gameObject.GetComponent<PlayerController>();
			if(player != null)
			{
				// Three outcomes: with AddDamage and a bubble the enemy dies and the bubble is
				// used up; with AddDamage and no bubble the player dies; without AddDamage but
				// with expand the enemy dies. In any other case nothing happens.
				if (player.AddDamage)
				{
					// player with bubble potion
					if (player.bubbleActive)
					{
						KillEnemy(player);

						// bounce player
						_body.AddForce(new Vector2(Input.GetAxis("Horizontal") * 20f, player.RigidBody.velocity.y * 13f), ForceMode2D.Impulse);
						player.BubbleSaveEnemy();
					}
					else
					{
						AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.PLAYER_KILLED_BY_ENEMY);
						player.KillPlayerFromCollision();
						player.PlayAnimation(PlayerController.SpineState.Collide);
						StartCoroutine(FlashPlayer(player));
					}
				} else if (player.ExpandActive)
				{
					KillEnemy(player);
					// bounce player
					_body.AddForce(new Vector2(AccelerationHelper.Acceleration.x * 55f, player.RigidBody.velocity.y * 13f), ForceMode2D.Impulse);
				}
			}
		}
	}

	/// <summary>
	/// Adds score, increments the number of enemies killed, and flashes the enemy.
	/// </summary>
	private void KillEnemy(PlayerController player)
	{
		// Turning the zones off first stops further trigger and collision events from killing the
		// enemy twice.
		SetCollidersEnabled(false);
		StopCoroutine(_setDirectionRoutine);
		// The down-facing head replaces the movement head, which works only for enemies that have
		// a Dynamic component and a skeleton.
		SetSpineAttachment(-_transform.up);
		AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.ENEMY_DEATH);
		StartCoroutine(FlashEnemy());
		
		//Disable using dynamic movement
		if(_dynamicComp != null)
		{
			_dynamicComp.enabled = false;
		}
		
		if (groundCollider != null)
		{
			groundCollider.enabled = false;
			BodyCached.bodyType = RigidbodyType2D.Dynamic;
		}
		// A larger gravity scale makes the dead enemy drop quickly off the screen.
		_body.gravityScale = 3.75f;
		// BouncePlayer acts only when player.AddForce is set.
		if (player.AddForce || player.ExpandActive)
		{
			BouncePlayer(player);
		}
		ScoreManager.IncrementScore(ScoreManager.ScoreType.ENEMIES, 1f);
		MissionTrackingVars.Enemies_Killed++;
		AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.Kill_Enemies, 1f);
	}

	/// <summary>
	/// Tints the player red at 0.6 for 0.25 seconds, then sets white at 0.
	/// </summary>
	private IEnumerator FlashPlayer(PlayerController player)
	{
		player.ModifyShaderColour(Color.red, 0.6f);
		yield return Yield.WaitSeconds(kPlayerFlashDuration);
		player.ModifyShaderColour(Color.white, 0f);
	}

	/// <summary>
	/// Sets _FillPhase to 0.75 for 0.1 seconds, then back to 0.
	/// </summary>
	private IEnumerator FlashEnemy()
	{
		_propertyBlock.SetFloat("_FillPhase", kDeathMeshFillPhase);
		_renderer.SetPropertyBlock(_propertyBlock);
		yield return Yield.WaitSeconds(kDeathFlashDuration);
		_propertyBlock.SetFloat("_FillPhase", 0f);
		_renderer.SetPropertyBlock(_propertyBlock);
	}

	/// <summary>
	/// Clears the death flash and stops sampling so the next time the instance is enabled it starts
	/// clean.
	/// </summary>
	public override void AddBackToPool()
	{
		StopCoroutine(_setDirectionRoutine);
		_propertyBlock.SetFloat("_FillPhase", 0f);
		_renderer.SetPropertyBlock(_propertyBlock);
		// Without a Dynamic component, KillEnemy or PlatformBase.DropEnemy may have left the body
		// Dynamic, so it is put back to Kinematic here.
		if (_dynamicComp == null)
		{
			// Set back to original state. Dynamic objects handle this
			// themselves in their own activate/deactivate.
			_body.bodyType = RigidbodyType2D.Kinematic;
		}
		base.AddBackToPool();
	}

	/// <summary>
	/// Samples every 0.05 seconds for the whole time the enemy is enabled.
	/// </summary>
	private IEnumerator CheckDirectionCoroutine()
	{
		while (true)
		{
			// Only Dynamic enemies with Linear movement whose transform has changed are sampled;
			// _prevPos stays as it is for all others.
			if (_dynamicComp != null && _transform.hasChanged && _dynamicComp.movementType == Dynamic.Type.Linear)
			{
				// Example: a move from (0,0,0) to (0,2,0) normalizes to (0,1,0), which matches
				// transform.up when the enemy is not rotated.
				Vector3 direction = (_transform.position - _prevPos).normalized;
				// A zero direction means no movement, so the current head is kept.
				if (direction != _currentDirection && direction != Vector3.zero)
				{
					SetSpineAttachment(direction);
				}
				_prevPos = _transform.position;
			}
			yield return Yield.WaitSeconds(kDirectionCheckInterval);
		}
	}

	/// <summary>
	/// First shows the forward head this frame, then chooses the real head at the end of the frame.
	/// </summary>
	private void SetSpineAttachment(Vector3 direction)
	{
		if (_dynamicComp != null && _skeletonAnim != null)
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headForward);
			StartCoroutine(SetFollowingSpineAttachment(direction));
		}
	}

	/// <summary>
	/// Uses exact vector comparison, so only movement exactly along one of the transform's four
	/// axis directions gets a side, up or down head. A diagonal move such as (0.7,0.7,0) gets
	/// headForward.
	/// </summary>
	private IEnumerator SetFollowingSpineAttachment(Vector3 direction)
	{
		yield return Yield.EndOfFrame;
		if (direction == _transform.up)
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headUp);
		}
		else if (direction == -_transform.up)
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headDown);
		}
		else if (direction == _transform.right)
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headRight);
		}
		else if (direction == -_transform.right)
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headLeft);
		}
		else
		{
			_skeletonAnim.skeleton.SetAttachment(headSlot, headForward);
		}
		// Updated here, after the deferred choice, so CheckDirectionCoroutine compares against the
		// applied direction.
		_currentDirection = direction;
	}

	/// <summary>
	/// Either zone may be left unassigned, and then it is skipped.
	/// </summary>
	private void SetCollidersEnabled(bool enabled)
	{
		if (killZone != null)
		{
			killZone.enabled = enabled;
		}
		if (bounceZone != null)
		{
			bounceZone.enabled = enabled;
		}
	}
}
