using UnityEngine;

/// <summary>
/// Runs in edit mode too, so Awake lays out the line and collider while editing.
/// </summary>
[ExecuteInEditMode]
public class LaserObject : MapObject
{
	public Transform startPos;
	public Transform endPos;
	public ParticleSystem[] sparks;
	public BoxCollider2D laserCollider;
	
	public float activeInterval; // Interval of time the laser will be on
	private float _activeTimer;

	private bool _moves; // True if at least one of the start or end positions moves throughout the level.
	private bool _active = true;
	private bool _enabled = true;

	private const float PARTICLE_LIFETIME_PER_UNIT = 0.0248f;
	private const float LASER_LINE_WIDTH = 0.62f;

	private LineRenderer _laserLine;
	private Renderer _renderer;

	private const float kUpdateInterval = 0.1f;

	protected override void Awake()
	{
		base.Awake();
		_laserLine = GetComponent<LineRenderer>();
		_renderer = _laserLine.GetComponent<Renderer>();
		SpriteRenderer sr = startPos.GetComponent<SpriteRenderer>();
		if (sr != null) // optional if marked dynamic
		{
			_laserLine.sortingLayerID = sr.sortingLayerID;
			// One order below the start sprite, so the sprite draws over the beam.
			_laserLine.sortingOrder = sr.sortingOrder - 1;
		}
		_laserLine.startWidth = LASER_LINE_WIDTH;
		_laserLine.endWidth = LASER_LINE_WIDTH;

		if (laserCollider != null)
		{
			UpdateLineCollider();
		}
	}

	//Initialise Laser
	public void Init(LaserJSON json)
	{
		//Update position
		this.startPos.localPosition = json.localPosStartPoint;
		this.endPos.localPosition = json.localPosEndPoint;

		//Update activeTime
		this.activeInterval = json.activeInterval;

		// Takes the global state when reused from the pool. FixedUpdate then follows later
		// changes.
		SetEnabled(GlobalLaserState.Instance.IsEnabled);
		UpdatePositions();
		UpdateLineCollider();

		// Stops every coroutine on this object, including CustomUpdate from MapObject.OnEnable if
		// it is already running.
		StopAllCoroutines();
	}

	public void FixedUpdate()
	{
		if (_moves)
		{
			UpdatePositions();
		}

		if (GlobalLaserState.Instance.IsEnabled != _enabled)
		{
			SetEnabled(GlobalLaserState.Instance.IsEnabled);
		}
		
		// Laser needs to delete differently
		float yPos = endPos.position.y;
		
		// Use the higher of the two end points, so that we delete properly.
		if (startPos.position.y > endPos.position.y)
		{
			yPos = startPos.position.y;
		}
		
		if (yPos < CameraController.GetDeleteTriggerLocation())
		{
			SetDeathTrigger();
			AddBackToPool();
		}
	}

	private void UpdatePositions()
	{
		_laserLine.SetPosition(0, new Vector3(startPos.position.x, startPos.position.y, startPos.position.z + 0.5f));
		_laserLine.SetPosition(1, new Vector3(endPos.position.x, endPos.position.y, endPos.position.z + 0.5f));
		if (laserCollider != null)
		{
			UpdateLineCollider();
		}
		
		// rotate to always face same way
		float AngleRad = Mathf.Atan2(endPos.position.y - startPos.position.y, endPos.position.x - startPos.position.x);
		float AngleDeg = (180.0f / Mathf.PI) * AngleRad;
		startPos.eulerAngles = new Vector3(0, 0, AngleDeg);
		
		AngleRad = Mathf.Atan2(startPos.position.y - endPos.position.y, startPos.position.x - endPos.position.x);
		AngleDeg = (180.0f / Mathf.PI) * AngleRad;
		endPos.eulerAngles = new Vector3(0, 0, AngleDeg);
	}

	/// <summary>
	/// While flash is active, sparks always show and the collider stays off, whatever enabled is.
	/// Otherwise sparks show only while the beam is off.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		foreach (ParticleSystem ps in sparks)
		{
			if (GlobalLaserState.Instance.IsFlashActive)
			{
				ps.gameObject.SetActive(true);
			}
			else
			{
				ps.gameObject.SetActive(!enabled);
			}
		}
		_renderer.enabled = enabled;
		_enabled = enabled;
		_active = enabled;
		
		if (GlobalLaserState.Instance.IsFlashActive)
		{
			// Disable collider
			laserCollider.enabled = false;
		}
		else
		{
			laserCollider.enabled = enabled;
		}
	}
	
	public void UpdateLineCollider()
	{
		// Calculate the required size of the collider by using the start and end positions
		float distance = Vector2.Distance(startPos.position, endPos.position);
		// Thickness 0.31 is half the 0.62 line width.
		laserCollider.size = new Vector3(distance, 0.31f, 0f);

		// Set the position of the collider in the same center as the start and end positions
		Vector3 worldCenterPosition = (startPos.position + endPos.position)/2f;
		laserCollider.transform.position = worldCenterPosition;

		// Rotate the collider so that it lays alongside the size of the line renderer by calculating the angle using the difference in 'y' and 'x' of the start and end positions
		float angle = Mathf.Atan2(endPos.position.y - startPos.position.y, endPos.position.x - startPos.position.x) * Mathf.Rad2Deg;
		laserCollider.transform.eulerAngles = new Vector3(laserCollider.transform.eulerAngles.x, laserCollider.transform.eulerAngles.y, angle);

		// Set this collider to be a trigger so that it can detect when the player collides with it
		laserCollider.isTrigger = true;
	}
}
