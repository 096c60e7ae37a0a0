/*
 * Controls the player character: each physics step it turns touches into horizontal velocity,
 * tilts a Spine head bone, wraps the player across the screen edges and picks a Spine animation.
 * StartGame launches the player upward off a ground object and turns controls on, while Pause,
 * Resume, RevivePlayer and ResetPlayerForNewGame save, restore or rebuild the physics, animation
 * and powerup state. Powerup flags live here and are set by other components through the
 * accessors, and AddDamage combines them. When GamePrefs.tutorialActive is set, FixedUpdate hands
 * control to a tutorial state machine that pins the player at fixed heights and advances as
 * targets are reached. The controls flag is static, so every instance shares it, and switching it
 * off through ActiveControls counts a death.
 */
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour
{
    #region Declartions
    /// <summary>
    /// Hidden by RemoveGround when a game starts and shown again by RevivePlayer and
    /// ResetPlayerForNewGame; Awake records its starting position for the reset.
    /// </summary>
    public GameObject               ground;
    private Vector3                 _groundStartingPos;
    public PlayerFX                 fX;
    public Animator                 animator;
    /// <summary>
    /// Horizontal wrap limits. Awake widens the camera boundaries by half the sprite width, so the
    /// player wraps only once fully off screen: a boundary of -5 with a sprite 1 unit wide gives
    /// -5.5.
    /// </summary>
    private float                   _leftConstraint             =   0.0f;
    private float                   _rightConstraint            =   0.0f;
    /// <summary>
    /// Acceleration applied on the last moving step, kept only to spot a change of direction for
    /// the head tilt.
    /// </summary>
    private float                   _accelSinceLastFrame        =   0.0f;
    /// <summary>
    /// Static, so every PlayerController shares it. Most methods write it directly, which skips the
    /// death counting done by the ActiveControls setter.
    /// </summary>
    private static bool             _activeControls             =   false;
    /// <summary>
    /// Change in head bone rotation per unit of acceleration on each physics step.
    /// </summary>
    private const float             kHeadBoneRotScalar          =   1.25f;
    /// <summary>
    /// While true, FixedUpdate polls for the first touch that starts the game.
    /// </summary>
    private bool                    _touchToPlay                =   false;
    private Rigidbody2D             _body;
    public float                    movementSpeed               =   1.5f;
    public float                    kMaxSpeedCoinPlayerAvoid    =   1.65f;
    public enum                     SpineState                  { Idle, Bouncing, Falling, Boosting, Spinning, Collide, Frazzle }
    //Power Settings
    private bool                    CHEAT_invincibility         =   false;
    private bool                    CHEAT_maxSpeed              =   false;
    //Positions and measurments
    private Transform               _transform;
    private float                   _startingYPos               =   0.0f;
    /// <summary>
    /// Collider-derived height used by FrontPosition, CentrePosition and AheadPosition to place
    /// points above the player's origin.
    /// </summary>
    private float                   _playerSpriteHeight;
    //Rendering
    private MaterialPropertyBlock   _propertyBlock;
    public MeshRenderer             renderer;
    [Range(0.0f, 1.0f)]
    private const float kFillPhaseStrength = 0.6f;

    //Animation+
    private Vector2 _velocityAtPause = Vector2.zero;
    /// <summary>
    /// ResetHandles sets it back to true; the shown code otherwise reaches it only through
    /// AddForce.
    /// </summary>
    private bool    _addForce = true;
	/// <summary>
	/// Saved by Pause and written back by Resume, together with the Spine time scale below.
	/// </summary>
	private float 	_animatorSpeedAtPause;
	private float   _animTimeScaleAtPause;

    //Power Booleans
    private bool                            _doubleCoins;
    private bool                            _magnetActive;
    private bool                            _shieldActive;
    private bool                            _boostActive;
    private bool                            _expandActive;
    private bool                            _bubbleActive;
    public List<RectTransform>              buttonsOnScreen         = new List<RectTransform>();
    /// <summary>
    /// Set by the bubble saves and cleared when BubbleReviving finishes; while it is true,
    /// AddDamage returns false.
    /// </summary>
    private bool                            _BubbleEnding           = false;
    private bool                            _invinsible             =   false;

    /// <summary>
    /// While its button is held down, HandleMovementInput forces horizontal acceleration to zero.
    /// </summary>
    public ButtonStateHolder                buttonStateHolder;

    #endregion

    #region Mecanim
    /// <summary>
    /// Proxies the Mecanim bool "Expand"; ResetMachanimSystem clears it.
    /// </summary>
    public bool AnimParamExpand
    {
        get { return animator.GetBool("Expand"); }
        set { animator.SetBool("Expand", value); }
    }
    /// <summary>
    /// Proxies the Mecanim bool "Reset", which ResetMachanimSystem holds true for one frame.
    /// </summary>
    public bool AnimParamReset
    {
        get { return animator.GetBool("Reset"); }
        set { animator.SetBool("Reset", value); }
    }
    #endregion

    #region Spine

    /// <summary>
    /// Searched by character type in GetSkeletonDataAssetForCharacter. Each character needs an
    /// entry with a non-null asset, or Awake throws.
    /// </summary>
    [Header("Avaiable Spine Skeletons")]
    public PlayerSkeleton[]         skeletons;


    [Header("Spine Stuff")]
    public SpineState               animState;
    public SkeletonAnimation        skel;
    /// <summary>
    /// Animation names set on Spine track 0 by PlayAnimation, one per SpineState.
    /// </summary>
    [SpineAnimation]  public string idle;
    [SpineAnimation]  public string bounce;
    [SpineAnimation]  public string fall;
    [SpineAnimation]  public string boost;
    [SpineAnimation]  public string spin;
    [SpineAnimation]  public string frazzle;
    [SpineAnimation]  public string collide;
    #endregion


    /// <summary>
    /// Null until StartGame looks up the bone "boneRotate". Each head tilt checks for null first,
    /// so tilting does nothing before the first start.
    /// </summary>
    private Spine.Bone _headBone;

    /// <summary>
    /// Assigns the character's data asset, clears every non-null atlas asset and the data asset's
    /// loaded data, then Initialize(true) rebuilds the skeleton from the new asset. The clearing
    /// comes before Initialize so the rebuild reads from the newly assigned asset. Throws
    /// ArgumentException when the type has no usable entry.
    /// </summary>
    public void SetPlayerSkeleton(CharacterList.Type type)
    {
        skel.skeletonDataAsset = GetSkeletonDataAssetForCharacter(type);

        //Clear atlas
        var atlasAssetsToClear = skel.skeletonDataAsset.atlasAssets;
        foreach (var a in atlasAssetsToClear)
        {
            if (a != null) a.Clear();
        }
        skel.skeletonDataAsset.Clear();

        skel.Initialize(true);
    }

    /// <summary>
    /// Linear scan that returns the first entry whose type matches and whose asset is set. A
    /// matching entry with a null asset is passed over, so a later entry can still match. When
    /// nothing matches, it throws instead of returning null.
    /// </summary>
    private SkeletonDataAsset GetSkeletonDataAssetForCharacter(CharacterList.Type type)
    {
        for(int i = 0; i < skeletons.Length; i ++)
        {
            PlayerSkeleton currentSkeleton = skeletons[i];
            
            if (type == currentSkeleton.type)
            {
                if(currentSkeleton.skeletonAsset != null)
                {
                    return currentSkeleton.skeletonAsset;
                }
            }
        }
        throw new System.ArgumentException("SkeletonDataAsset does not exist for character type [" + type.ToString() + "] check the player prefab and ensure the asset has been added correctly.");
    }

    /// <summary>
    /// Needs a Rigidbody2D, a BoxCollider2D, a ground object and a main camera carrying a
    /// CameraController, or it throws. The mass set here (10) is what turns the impulses elsewhere
    /// into speeds.
    /// </summary>
    private void Awake()
    {
        _propertyBlock      = new MaterialPropertyBlock();
        _body               = GetComponent<Rigidbody2D>();
        _transform          = GetComponent<Transform>();
        _startingYPos       = _transform.position.y;
        _groundStartingPos  = ground.transform.position;
        _body.mass          = 10.0f;

        CameraController cam = Camera.main.GetComponent<CameraController>();
        _leftConstraint = cam.LeftBoundry;
        _rightConstraint = cam.RightBoundry;

        Vector2 sizeOfSprite    = Utility.GetObjectSizeInUnits(this.gameObject);
        _rightConstraint       += sizeOfSprite.x * 0.5f;
        _leftConstraint        -= sizeOfSprite.x * 0.5f;
        _playerSpriteHeight     = sizeOfSprite.y;
        // The stored character ID is cast straight to the enum, so an ID with no skeleton entry
        // throws here.
        SetPlayerSkeleton((CharacterList.Type)GamePrefs.CurrentCharacterID);
        // Stores the collider height in GamePrefs and saves it at once, so other code can read the
        // player height.
        GamePrefs.PlayerHeight = GetComponent<BoxCollider2D>().size.y;
        GamePrefs.Save();
    }

    void Start()
    {
        PlayAnimation(SpineState.Idle);
    }

    
    /// <summary>
    /// Order per step: a tutorial short-circuit, then movement, wrapping, the touch-to-start check
    /// and the falling animation.
    /// </summary>
    private void FixedUpdate()
    {
        if (GamePrefs.tutorialActive)
        {
            // The tutorial does its own movement and wrapping, so the normal steps are skipped
            // while it runs.
            ProcessTutorial();
            return;
        }


        if (_activeControls)
        {
            HandleMovementInput(0.0f,true);
        }

        WrapPlayer();

        if (_touchToPlay)
        {
            GetTouchInput();
        }

        //Play Falling animation
        if (_body.velocity.y < -1.0f && animState != SpineState.Frazzle && animState != SpineState.Collide)
        {
            PlayAnimation(SpineState.Falling);
        }
    }


    /// <summary>
    /// Starts at 1; StartGame and Resume replace it with GamePrefs.LeanSensitivity.
    /// </summary>
    float _leanSensitivity = 1;

    /// <summary>
    /// Each touch on the right half adds movementSpeed and each touch on the left half subtracts
    /// it. forceMovement is added, the sum is clamped to ±movementSpeed, then scaled by
    /// _leanSensitivity. With movementSpeed 1.5, one right touch and sensitivity 1, the
    /// acceleration is 1.5 and the x velocity 45. One touch on each side cancels to 0, which stops
    /// the player. The vertical velocity is kept except for the cap at the end.
    /// </summary>
    void HandleMovementInput(float forceMovement, bool canMove)
    {
        float accel = 0.0f;
        float acceleration = 0.0f;
        //Pink boi is a touch boi
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).position.x > Screen.width * 0.5f)
                {
                    accel += movementSpeed;
                }
                else
                {
                    accel += -movementSpeed;
                }
            }
        }
        accel += forceMovement;
        // The clamp comes before the sensitivity scaling, so a sensitivity of 2 can reach an
        // acceleration of 3 (x velocity 90).
        accel = Mathf.Clamp(accel, -movementSpeed, movementSpeed);
        acceleration = accel * _leanSensitivity;
        // During these tutorial steps only the direction being taught is allowed; moveLeft, for
        // example, lets acceleration range only from -movementSpeed to 0.
        if (currentTutorialstate == tutorialState.moveLeft)
        {
            acceleration = Mathf.Clamp(acceleration, -movementSpeed, 0);
        }
        if (currentTutorialstate == tutorialState.moveRight)
        {
            acceleration = Mathf.Clamp(acceleration, 0, movementSpeed);
        }
        if (currentTutorialstate == tutorialState.moveToEnemy)
        {
            acceleration = Mathf.Clamp(acceleration, 0, movementSpeed);
        }
        if (buttonStateHolder.isDown)
        {
            acceleration = 0;
        }
        if (!canMove)
        {
            acceleration = 0;
        }
        // Dead zone of 0.04. Anything smaller stops horizontal motion at once instead of drifting.
        if (acceleration > 0.04f || acceleration < -0.04f)
        {
            _body.velocity = new Vector2(acceleration * 30.0f, _body.velocity.y);
            
            if (_headBone != null)
            {
                // The head leans against the direction of travel. At acceleration 1.5 it turns by
                // -1.875 per step and reaches the -25 limit on the 14th step.
                _headBone.rotation -= acceleration * kHeadBoneRotScalar;

                // When the direction reverses, the tilt snaps back to 0 so the head does not sweep
                // back through the old lean.
                if ((acceleration < 0.0f && _accelSinceLastFrame > 0.0f) || (acceleration > 0.0f && _accelSinceLastFrame < 0.0f))
                {
                    _headBone.rotation = 0.0f;
                }

                if (_headBone.rotation > 25)
                {
                    _headBone.rotation = 25;
                }
                else if (_headBone.rotation < -25)
                {
                    _headBone.rotation = -25;
                }

                _accelSinceLastFrame = acceleration;
            }
        }
        else
        {
            _body.velocity = new Vector2(0.0f, _body.velocity.y);

            if (_headBone != null)
            {
                _headBone.rotation = 0.0f;
            }
        }
        // Caps upward speed at 100.
        if(_body.velocity.y >100)
        {
            _body.velocity = new Vector2(_body.velocity.x, 100);
        }
    }

   


    /// <summary>
    /// Looks only at the first touch, and only on the frame it begins. A touch over a UI element is
    /// ignored, so pressing buttons does not start the game.
    /// </summary>
    void GetTouchInput()
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    // Cleared before StartGame so the launch happens only once.
                    _touchToPlay = false;
                    StartGame();
                }
            }
        }
    }

    /// <summary>
    /// The 400 impulse with the mass of 10 set in Awake gives an upward speed change of 40 units/s.
    /// Controls are turned on directly, so no death is counted.
    /// </summary>
    public void StartGame()
    {
        _body.Sleep();
        _body.AddForce(new Vector2(0, 400), ForceMode2D.Impulse);
        _activeControls     = true;
        _leanSensitivity    = GamePrefs.LeanSensitivity;
        //Hacky Head Bone finder but works for now purges white skin
        _headBone           = skel.skeleton.FindBone("boneRotate");
        //Restore property block
        renderer.GetPropertyBlock(_propertyBlock);
        // Sets the trigger heights from the ground's position before hiding it.
        RemoveGround();
      

        PlayAnimation(SpineState.Boosting);
    }

    /// <summary>
    /// Clears powerups, plays the collision effect and stops the body. It switches controls off
    /// through the ActiveControls property, so a death is counted only if controls were on. The
    /// collider is disabled so no further hits register.
    /// </summary>
    public void KillPlayerFromCollision()
    {
        ResetPlayer();
        fX.RunFXForCollision();
        _body.velocity = new Vector2(0, 0);
        ActiveControls = false;
        GetComponent<Collider2D>().enabled = false;
    }

    /// <summary>
    /// Writes _FillColor and _FillPhase into the cached block and applies it to the renderer. The
    /// reset paths call it with white and a phase of 0.
    /// </summary>
    public void ModifyShaderColour(Color col, float fillPhaseOveride = kFillPhaseStrength)
    {
        _propertyBlock.SetColor("_FillColor", col);
        _propertyBlock.SetFloat("_FillPhase", fillPhaseOveride);
        renderer.SetPropertyBlock(_propertyBlock);
    }

    /// <summary>
    /// Pooled powerup children go back first, then powerup effect routines stop, then the flags are
    /// cleared.
    /// </summary>
    public void ResetPlayer()
    {
        ReturnAllPowerups();
        fX.KillAllPowerupRoutines();
        ResetHandles();
    }

    /// <summary>
    /// Clears the double-score flag in ScoreManager, the powerup flags and the expand time scale.
    /// _bubbleActive and _BubbleEnding are not touched here.
    /// </summary>
    void ResetHandles()
    {
        //Scorning
        ScoreManager.DoubleScoreActive  =   false;
        //magnet stuff
        _doubleCoins  =   false;
        _magnetActive                   =   false;
        _shieldActive                   =   false;
        _boostActive                    =   false;
        _expandActive                   =   false;
        _invinsible                     =   false;
        _addForce                       =   true;

        //TimeScale back to normal baby
        fX.ExpandTimeScale              =   false;
    }

    /// <summary>
    /// Finds every PowerupObject under the player and returns each to its pool. The timer bar is
    /// turned off once, through the first one, and only if there was at least one.
    /// </summary>
    void ReturnAllPowerups()
    {
        PowerupObject[] allPowerupsToReturn = GetComponentsInChildren<PowerupObject>();
        for (int i = 0; i < allPowerupsToReturn.Length; i++)
        {
            allPowerupsToReturn[i].AddBackToPool();
        }
        //Return timer bar haha
        if(allPowerupsToReturn.Length > 0)
        {
            allPowerupsToReturn[0].DisableTimerBar();
        }
    }

    #region Accessors
    /// <summary>
    /// True only when no protection is on: the cheat flag, boost, shield, expand, invincibility or
    /// the bubble grace period.
    /// </summary>
    public bool AddDamage
    {
        get
        {
            return !CHEAT_invincibility && !_boostActive && !_shieldActive && !_expandActive && !_invinsible && !_BubbleEnding;
        }
    }

    public bool AddForce
    {
        get { return _addForce; }
        set { _addForce = value; }
    }


    //Power Attributes
    public bool DoubleCollectables
    {
        get { return _doubleCoins; }
        set { _doubleCoins = value; }
    }
    public bool BoostActive
    {
        get { return _boostActive; }
        set { _boostActive = value; }
    }
    public bool ShieldActive
    {
        get { return _shieldActive; }
        set { _shieldActive = value; }
    }
    public bool MagnetActive
    {
        get { return _magnetActive; }
        set { _magnetActive = value; }
    }
    public bool ExpandActive
    {
        get { return _expandActive; }
        set { _expandActive = value; }
    }
    public bool bubbleActive
    {
        get { return _bubbleActive; }
        set { _bubbleActive = value; }
    }
    public bool BubbleEnding
    {
        get { return _BubbleEnding; }
        set { _BubbleEnding = value; }
    }
    public bool Invinsible
    {
        get { return _invinsible; }
        set { _invinsible = value; }
    }
    #endregion

    #region Pause Funcs
    /// <summary>
    /// Saves the velocity, then zeroes it and makes the body kinematic so physics stops moving it.
    /// It freezes the Mecanim animator and the Spine time scale after saving their values. Controls
    /// go off directly, so pausing counts no death. Resume restores whatever was saved here, so it
    /// must come after Pause.
    /// </summary>
    public void Pause()
    {
        _velocityAtPause = _body.velocity;
        _body.velocity = Vector2.zero;
        _body.isKinematic = true;
        _activeControls = false;
        _animatorSpeedAtPause = animator.speed;
        animator.speed = 0;
        if (skel)
        {
            _animTimeScaleAtPause = skel.state.TimeScale;
            skel.state.TimeScale = 0;
        }
    }

    public void Resume()
    {
        _body.velocity = _velocityAtPause;
        _body.isKinematic = false;
        _activeControls = true;
        animator.speed = _animatorSpeedAtPause;
        if (skel != null)
        {
            skel.state.TimeScale = _animTimeScaleAtPause;
        }
        // Reads the sensitivity again so a change made while paused takes effect.
        _leanSensitivity = GamePrefs.LeanSensitivity;
    }
    #endregion


    #region Animation
    /// <summary>
    /// Does nothing when the state is already current, so looping animations are not restarted by
    /// repeated calls such as the per-step Falling check. Idle, Boosting, Collide and Frazzle loop;
    /// Bouncing, Falling and Spinning play once. Every state uses track 0, so each call replaces
    /// the previous animation.
    /// </summary>
    public void PlayAnimation(SpineState state)
    {
        if (animState == state) return;
        switch (state)
        {
            case SpineState.Idle:
                skel.state.SetAnimation(0, idle, true);
            break;
            case SpineState.Boosting:
                skel.state.SetAnimation(0, boost, true);
            break;
            case SpineState.Bouncing:
                skel.state.SetAnimation(0, bounce, false);
            break;
            case SpineState.Falling:
                skel.state.SetAnimation(0, fall, false);
            break;
            case SpineState.Spinning:
                skel.state.SetAnimation(0, spin, false);
            break;
            case SpineState.Collide:
                skel.state.SetAnimation(0, collide, true);
            break;
            case SpineState.Frazzle:
                skel.state.SetAnimation(0, frazzle, true);
            break;
            default:
            break;

        }
        animState = state;
        
    }
    #endregion


    #region Powerup Funcs
    /// <summary>
    /// Moves the ground and the player (at x 0) to yPos, shows the ground, turns the collider back
    /// on, stops the body and clears the fill colour. ResetMachanimSystem restores the collider
    /// size over the next frame. Controls are left as they are.
    /// </summary>
    public void RevivePlayer(float yPos)
    {
        fX.KillAllPowerupRoutines();
        StartCoroutine(ResetMachanimSystem());
        Vector3 pos = ground.transform.position;
        ModifyShaderColour(Color.white, 0.0f);
        ground.transform.position = new Vector3(pos.x, yPos, pos.z);
        ground.SetActive(true);
        GetComponent<Collider2D>().enabled = true;
        _transform.position = new Vector3(0.0f,yPos,_transform.position.z);
        _body.velocity = new Vector2(0.0f, 0.0f);

        PlayAnimation(SpineState.Boosting);
        if (_headBone != null)
        {
            _headBone.rotation = 0.0f;
        }
    }

    /// <summary>
    /// A strong bounce (600 impulse, 60 units/s at mass 10) followed by a 3-second grace period.
    /// </summary>
    public void BubbleSave()
    {
        _body.velocity = new Vector2(0.0f, 0.0f);
        BubbleBump(600f);
        _BubbleEnding = true;
        StartCoroutine(BubbleReviving(3));
    }
    /// <summary>
    /// A small bounce (10 impulse, 1 unit/s at mass 10) followed by a 1-second grace period.
    /// </summary>
    public void BubbleSaveEnemy()
    {
        _body.velocity = new Vector2(0.0f, 0.0f);
        BubbleBump(10f);
        _BubbleEnding = true;
        StartCoroutine(BubbleReviving(1));
    }

    /// <summary>
    /// Zeroes the vertical velocity before the impulse, so the jump height does not depend on the
    /// current fall speed. With expand on, 120 is added: 600 becomes 720, or 72 units/s at mass 10.
    /// </summary>
    public void BubbleBump(float jumpPower)
    {

        PlayAnimation(SpineState.Bouncing);
        Rigidbody2D body = this.gameObject.GetComponent<Rigidbody2D>();
        Vector2 vel = body.velocity;
        body.velocity = new Vector2(vel.x, 0.0f);
        body.Sleep();
        float power = ExpandActive ? jumpPower + 120.0f : jumpPower;
        body.AddForce(new Vector2(0.0f, power), ForceMode2D.Impulse);
    }
    #endregion


    /// <summary>
    /// ProcessTutorial moves to the next step with ++, so the order of these members is the order
    /// of the tutorial.
    /// </summary>
    public enum tutorialState
    {
        inactive,
        starting,
        moveLeft,
        moveLeftUp,
        moveRight,
        moveRightUp,
        collectCoins,
        moveToPlatform,
        bouncePlatform,
        bounceHigher,
        moveToEnemy,
        bounceEnemy,
        moveToEnemy2,
        moveToBoost,
        lastBoost,
        midBoost,
        midBoost2,
        endMessage,
        ending
    }
    /// <summary>
    /// Also read by HandleMovementInput to restrict the direction of movement, and it can be set
    /// from outside because it is public.
    /// </summary>
    public tutorialState currentTutorialstate;



    /// <summary>
    /// X targets for the tutorial's horizontal steps. tutorialMiddleTarget keeps its default of 0,
    /// so moveRight ends at x = 0.
    /// </summary>
    float tutorialLeftTarget = -3.5f;
    float tutorialMiddleTarget;
    float tutorialEnemyTarget = 3.5f;
    /// <summary>
    /// Height the player is pinned to while a horizontal or waiting step runs.
    /// </summary>
    float lockedHeight;
    /// <summary>
    /// Within this distance of a target, a small push is added so the player closes the gap.
    /// </summary>
    float lockDistance = 1f;


    /// <summary>
    /// Climb steps (starting, moveLeftUp, moveRightUp, bounceEnemy) block horizontal input until a
    /// height is reached, then record that height and advance. Horizontal steps zero vertical
    /// velocity, pin y to lockedHeight and allow input in one direction until the x target, then
    /// snap to it. States with no transition here, such as collectCoins or lastBoost, only hold the
    /// player in place.
    /// </summary>
    void ProcessTutorial()
    {
        switch (currentTutorialstate)
        {
            case tutorialState.starting:
                HandleMovementInput(0.0f, false);
                if(_body.position.y >= 20)
                {
                    lockedHeight = 20;
                    _body.velocity = new Vector2(0f, 0f);
                    currentTutorialstate++;
                }
                break;
            case tutorialState.moveLeft:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);

                // Inside 1 unit of the target (x ≤ -2.5), a push of -0.2 is added. With no touch
                // and sensitivity 1 that gives an x velocity of -6.
                if (_body.position.x <= tutorialLeftTarget + lockDistance)
                {
                    HandleMovementInput(-0.2f, true);
                }
                else
                {
                    HandleMovementInput(0.0f, true);
                }
                if (_body.position.x <= tutorialLeftTarget)
                {
                    // Snaps exactly to the target, advances the step and launches upward at 30 for
                    // the next climb.
                    _body.position = new Vector2(tutorialLeftTarget, _body.position.y);
                    currentTutorialstate++;
                    _body.velocity = new Vector2(0f, 30f);
                }
                break;
            case tutorialState.moveLeftUp:
                HandleMovementInput(0.0f, false);
                if (_body.position.y >= 30)
                {
                    lockedHeight = 30;
                    _body.velocity = new Vector2(0f, 0f);
                    currentTutorialstate++;
                }
                break;
            case tutorialState.moveRight:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                if (_body.position.x >= tutorialMiddleTarget - lockDistance)
                {
                    HandleMovementInput(0.2f, true);
                }
                else
                {
                    HandleMovementInput(0.0f, true);
                }
                if (_body.position.x >= tutorialMiddleTarget)
                {
                    _body.position = new Vector2(tutorialMiddleTarget, _body.position.y);
                    currentTutorialstate++;
                    _body.velocity = new Vector2(0f, 30f);
                }
                break;
            case tutorialState.moveRightUp:
                HandleMovementInput(0.0f, false);
                if (_body.position.y >= 41)
                {
                    lockedHeight = 41;
                    _body.velocity = new Vector2(0f, 0f);
                    currentTutorialstate++;
                }
                break;
            case tutorialState.collectCoins:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                break;
            // Does not pin the player; it waits for some bounce to carry them past 61.
            case tutorialState.moveToPlatform:
                if (_body.position.y >= 61)
                {
                    lockedHeight = 61;
                    currentTutorialstate++;
                }
                break;
            case tutorialState.bouncePlatform:
                HandleMovementInput(0.0f, false);
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                break;
            case tutorialState.bounceHigher:
                if (_body.position.y >= 73)
                {
                    lockedHeight = 73;
                    currentTutorialstate++;
                }
                break;
            case tutorialState.moveToEnemy:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                if (_body.position.x >= tutorialEnemyTarget - lockDistance)
                {
                    HandleMovementInput(0.2f, true);
                }
                else
                {
                    HandleMovementInput(0.0f, true);
                }
                if (_body.position.x >= tutorialEnemyTarget)
                {
                    _body.position = new Vector2(tutorialEnemyTarget, _body.position.y);
                    _body.velocity = new Vector2(0f, 0f);
                    currentTutorialstate++;
                }
                break;
            case tutorialState.bounceEnemy:
                HandleMovementInput(0.0f, false);
                if (_body.position.y >= 90)
                {
                    lockedHeight = 90;
                    currentTutorialstate++;
                }
                break;
            case tutorialState.moveToEnemy2:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                break;
            case tutorialState.moveToBoost:
                if (_body.position.y >= 110)
                {
                    lockedHeight = 110;
                    currentTutorialstate++;
                }
                break;
            case tutorialState.lastBoost:
                _body.velocity = new Vector2(_body.velocity.x, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                break;
            // Horizontal control and wrapping come back only above 115. The step locks at 205.
            case tutorialState.midBoost2:
                if (_body.position.y >= 115)
                {
                    HandleMovementInput(0.0f, true);
                    WrapPlayer();
                }
                if (_body.position.y >= 205)
                {
                    lockedHeight = 205;
                    currentTutorialstate++;
                }
                break;
            case tutorialState.endMessage:
                // Stops all motion while the final message shows.
                _body.velocity = new Vector2(0f, 0f);
                _body.position = new Vector2(_body.position.x, lockedHeight);
                break;
        }
    }


    /// <summary>
    /// Sets the vertical speed to 30 directly, whatever the mass or current velocity.
    /// </summary>
    public void TutorialBump()
    {
        _body.velocity = new Vector2(0f, 30f);
    }

    public void EndTutorial(float yPos)
    {

    }

    #region Coroutines
    /// <summary>
    /// Turns boost on for the grace period so AddDamage stays false, then clears both flags after
    /// timeYield seconds.
    /// </summary>
    IEnumerator BubbleReviving(float timeYield)
    {
        _boostActive = true;
        yield return Yield.WaitSeconds(timeYield);
        _BubbleEnding = false;
        _boostActive = false;
    }
    /// <summary>
    /// The death trigger goes 5 units below the ground and the bubble trigger at ground level, both
    /// taken before the ground is hidden. Does nothing if ground is unset.
    /// </summary>
    void RemoveGround()
    {
        if (ground)
        {
            Triggers.DeathTrigger = ground.transform.position.y - 5.0f;
            Triggers.BubbleTrigger = ground.transform.position.y;
            ground.SetActive(false);
        }
    }
    #endregion

    #region Getterss
    /// <summary>
    /// The setter counts a death only on a change from on to off. Setting it to false twice counts
    /// once, and setting it to false while already off counts none.
    /// </summary>
    public static bool ActiveControls
    {
        get { return _activeControls; }
        set
        {
            //Increment Deaths
            if (_activeControls && !value)
            {
                MissionTrackingVars.Death++;
                AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.Deaths, 1f);
            }
            _activeControls = value;
        }
        
    }
    public bool TouchToPlay {
        get { return _touchToPlay; }
        set { _touchToPlay = value; }
    }
    public Rigidbody2D  RigidBody { get { return _body;} }
    public float        StartPosY { get { return _startingYPos; } }

    /// <summary>
    /// Top of the player. CentrePosition is halfway up, and AheadPosition adds 0.025 × vertical
    /// speed: at 40 units/s it is 1 unit above the top.
    /// </summary>
    public Vector2 FrontPosition    { get { return new Vector2(_transform.position.x, _transform.position.y + _playerSpriteHeight); } }
    public Vector2 CentrePosition   { get { return new Vector2(_transform.position.x, _transform.position.y + (_playerSpriteHeight*0.5f)); }}
    public Vector2 AheadPosition    { get { return new Vector2(_transform.position.x, _transform.position.y + _playerSpriteHeight + (0.0250f * _body.velocity.y)); } }
    #endregion

    #region policeman
    
    /// <summary>
    /// Crossing the left limit moves the player to the right limit, and crossing the right moves
    /// them to the left; each crossing adds to Gone_Offscreen. When the rainbow routine runs and
    /// the character ID is 4, the trail is replaced by a fresh one.
    /// </summary>
    void WrapPlayer()
    {
        if (_transform.position.x < _leftConstraint )
        {
            if (fX.RainbowRoutineRunning &&  GamePrefs.CurrentCharacterID == 4)
            {
                StartCoroutine(TrailRendererRoutine());
            }
            Utility.SetPosX(_transform, _rightConstraint);
            MissionTrackingVars.Gone_Offscreen++;
            
        } 
        else if (_transform.position.x > _rightConstraint)
        {
            if (fX.RainbowRoutineRunning && GamePrefs.CurrentCharacterID == 4)
            {
                StartCoroutine(TrailRendererRoutine());
            }
            Utility.SetPosX(_transform, _leftConstraint);
            MissionTrackingVars.Gone_Offscreen++;
        }
    }



    /// <summary>
    /// Takes a trail from the pool, keeps it disabled, returns the current rainbow trail and
    /// attaches the new one to fX. After the frame ends, it enables the trail and hands it to fX if
    /// the rainbow and character still match; otherwise the trail goes back to the pool.
    /// </summary>
    IEnumerator TrailRendererRoutine()
    {
        var trail = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.UNICORN_FX, Vector3.zero).GetComponent<TrailRenderer>();
        trail.enabled = false;
        fX.ReturnRainbowBoost();
        trail.transform.parent = fX.transform;
        trail.transform.localPosition = Vector3.zero;
        yield return Yield.EndOfFrame;
        if (fX.RainbowRoutineRunning && GamePrefs.CurrentCharacterID == 4)
        {
            trail.enabled = true;
            fX.boostRainbow = trail;
        }
        else
        {
            EasyObjectPool.instance.ReturnObjectToPool(trail.gameObject);
        }
    }

    #endregion

    /// <summary>
    /// Restores the ground, physics (gravity 3.75, mass 10), animation speeds, position at the
    /// starting height and the collider. Controls go off directly, so no death is counted.
    /// _touchToPlay is not set here.
    /// </summary>
    public void ResetPlayerForNewGame()
    {
        ModifyShaderColour(Color.white, 0.0f);
        fX.KillAllPowerupRoutines();
        ground.transform.position = _groundStartingPos;
        ground.SetActive(true);
        _body.isKinematic = false;
        skel.state.TimeScale = 1;
        animator.speed = 1;
        _activeControls = false;
        _transform.position = new Vector3(0.0f,_startingYPos,_transform.position.z);
        GetComponent<Collider2D>().enabled = true;
        _body.velocity = new Vector2(0.0f, 0.0f);
        StartCoroutine(ResetMachanimSystem());
        this.RigidBody.gravityScale = 3.75f;
        this.RigidBody.mass = 10;

        if (_headBone != null)
        {
            _headBone.rotation = 0.0f;
        }
        PlayAnimation(SpineState.Idle);
        ResetHandles();
    }


    /// <summary>
    /// Resets Animations and resets the Collider Size
    /// </summary>
    /// <returns></returns>
    IEnumerator ResetMachanimSystem()
    {
        // Reset stays true for exactly one frame before being cleared, so the animator sees a
        // one-frame pulse. The collider is restored to its constant size and offset.
        AnimParamExpand = false;
        AnimParamReset = true;
        BoxCollider2D collider = this.GetComponent<BoxCollider2D>();
        collider.size = GameConstants.PLAYER_COLLIDER_SIZE;
        collider.offset = GameConstants.PLAYER_COLLIDER_OFFSET;
        yield return Yield.EndOfFrame;
        AnimParamReset = false;
    }

    /// <summary>
    /// Takes a powerup from the pool at the player's top, sets it up as a single BUBBLE and runs
    /// its collision at once, so the effect applies without contact. If the pool returns nothing,
    /// nothing happens.
    /// </summary>
    public void ActivateBubble()
    {
        var frontPosOfPlayer = new Vector2(FrontPosition.x, FrontPosition.y);
        GameObject powerup = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.POWERUP, frontPosOfPlayer);
        if ( powerup != null)
        {
            PowerupObject power = powerup.GetComponent<PowerupObject>();
            PowerupJSON pow = new PowerupJSON();
            pow.types = new System.Collections.Generic.List<PowerupObject.ItemType>();
            pow.types.Add(PowerupObject.ItemType.BUBBLE);
            power.Reset(pow, 0, false, false);
            power.RunCollisionFromManager(this);
        }

    }

    /// <summary>
    /// Builds a one-item type list. NONE throws ArgumentException, and a type without a case leaves
    /// the list empty. Throws ArgumentOutOfRangeException when the pool gives nothing or the object
    /// has no PowerupObject.
    /// </summary>
    void SpawnPowerup(PowerupObject.ItemType type)
    {
        var frontPosOfPlayer = new Vector2(FrontPosition.x, FrontPosition.y);
        GameObject powerup = EasyObjectPool.instance.GetObjectFromPool(EasyObjectPool.PoolNames.POWERUP, frontPosOfPlayer);
        if (powerup != null)
        {
            PowerupObject power = powerup.GetComponent<PowerupObject>();
            if (power != null)
            {

                PowerupJSON pow = new PowerupJSON();
                pow.types = new System.Collections.Generic.List<PowerupObject.ItemType>();
                switch (type)
                {
                    case PowerupObject.ItemType.BOOST:
                        pow.types.Add(PowerupObject.ItemType.BOOST);
                        break;
                    case PowerupObject.ItemType.DUO_COINS:
                        pow.types.Add(PowerupObject.ItemType.DUO_COINS);
                        break;
                    case PowerupObject.ItemType.DUO_SCORE:
                        pow.types.Add(PowerupObject.ItemType.DUO_SCORE);
                        break;
                    case PowerupObject.ItemType.EXPAND:
                        pow.types.Add(PowerupObject.ItemType.EXPAND);
                        break;
                    case PowerupObject.ItemType.MAGNET:
                        pow.types.Add(PowerupObject.ItemType.MAGNET);
                        break;
                    case PowerupObject.ItemType.SHIELD:
                        pow.types.Add(PowerupObject.ItemType.SHIELD);
                        break;
                    case PowerupObject.ItemType.BUBBLE:
                        pow.types.Add(PowerupObject.ItemType.BUBBLE);
                        break;
                    case PowerupObject.ItemType.NONE:
                        throw new System.ArgumentException("WHY?");
                }
                power.Reset(pow, 0, false, false);
                return;
            }
        }
        throw new System.ArgumentOutOfRangeException("Powerup doesn't exist!");
    }


}
