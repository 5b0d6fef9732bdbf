/*
 * Controls a player character in a 2D side view split into depth levels along z. Each Update runs
 * a downward ground BoxCast limited to the current level's physics layer and z band, then either
 * Move, which turns walk input, pending jumps, proximity jumps and knockback into Rigidbody2D
 * velocity, or Idle. Jump presses, triggers and collisions only set flags or fields that Move
 * reads on later frames. The proximity index picks the physics layer, collision exclusions,
 * sorting layer and camera level, and ProximityChange cycles it. Health events drive damage
 * feedback and death, which spawns a corpse and destroys every listed player.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using static UnityEngine.InputSystem.InputAction;
using static Response;


public class PlayerChar : MonoBehaviour
{
    [SerializeField] private SceneControl sceneControl;
    [SerializeField] private Utility utility;
    [SerializeField] private GameObject deadPrefab;


    /// <summary>
    /// Horizontal speed per unit of walk input and, times 0.1, the animator's multiplier; a
    /// PlayerAction trigger can overwrite it at runtime.
    /// </summary>
    [Range(10f, 40f), Space, SerializeField]
    private float moveSpeed;

    public Utility Utility { get => utility; }
    public int ProximityIndex { get => proximityIndex; }
    public Health Health { get => health; }
    public bool IsOnScales { get => isOnScales; }


    private CamCtrl camCtrl;

    private Rigidbody2D rg;
    private Vector2 vel;

    private float leftRightInput;
    private bool jumping;
    private float jumpValue;

    private Vector3 orientLeft;
    private Vector3 orientRight;
    private int proximityIndex;
    /// <summary>
    /// Set by a double-tapped jump or ProximityJumpAutomatically; Move consumes it on the next
    /// airborne frame by calling ProximityChange.
    /// </summary>
    private bool teleporting;

    // BoxCast
    private RaycastHit2D raycastHit;
    private Vector3 boxCastOffset;
    private Vector2 boxCastVector;
    private int currentInteractionLayer;
    private LayerMask currentLayerMask;


    private Animator animator;
    private SpriteRenderer spriteRndr;
    private bool isAttacking;

    private bool hitByEnemy;
    private Vector2 hitByEnemyDirection;
    private float recoveryTime;

    private Health health;

    private Inputs inputs;
    private float firstClickTime;
    /// <summary>
    /// Jump presses since the last grounded jump; a second press within 0.3 s of that jump starts a
    /// proximity change.
    /// </summary>
    private int clickCount;
    /// <summary>
    /// Set while grounded on a Spring-tagged collider and cleared on a Respawn-tagged one; other
    /// grounds leave it unchanged.
    /// </summary>
    private bool proximityChangePossible;

    private AudioControl audioControl;
    private bool canMove;
    private bool isOnScales;
    private bool isCurrent;

    #region COYOTE
    private float coyoteTimer;
    private const float coyoteTime = .2f;
    private bool coyoteTimerActive;
    #endregion

    // Hack fix to not jump while moving horionzally if head hits sth
    private bool notMovingHorizontally; 
    // For to jump animation trigger
    private bool isGrounded;



    private void Awake()
    {
        if (sceneControl == null)
        {
            Debug.Log("SceneControl is NOT assigned to the Player!");
        }

        health = GetComponent<Health>();

        inputs = new Inputs();
        animator = GetComponent<Animator>();
        rg = GetComponent<Rigidbody2D>();
        spriteRndr = GetComponent<SpriteRenderer>();
        camCtrl = Camera.main.transform.parent.GetComponent<CamCtrl>();

        // A new instance starts hidden, not simulated and unable to move, and stays so until
        // SwitchCanMove, SwitchPhysics and SwitchSprite are called with true, as Duplicate does
        // for its copy.
        SwitchCanMove(false);
        SwitchSprite(false);
        SwitchPhysics(false);
    }

    private void OnEnable()
    {
        EnableInputsGeneral();

        // Health notifies through these events; OnDisable removes the same handlers, which also
        // happens when Destroyed sets enabled to false.
        health.LoweredCall += DamagedProcedures;
        health.DestroyedCall += Destroyed;
    }
    private void OnDisable()
    {
        DisableInputsGeneral();

        health.LoweredCall -= DamagedProcedures;
        health.DestroyedCall -= Destroyed;
    }

    #region Unity
    private void Start()
    {
        StartProcedures();
    }
    private void Update()
    {
        // Runs before Move every frame because Move, Jump and the landing logic all read
        // isGrounded.
        IsGroundedCheck();

        if (canMove)
        {
            Move();
            OrientPlayerLeftOrRight(leftRightInput);
        }
        else
        {
            // Idle zeroes only horizontal velocity, so gravity keeps acting on a character that
            // cannot move.
            Idle();
        }
    }
    private void FixedUpdate()
    {
        // Falling below y -100 counts as death; Destroyed disables the component, so this fires
        // once.
        if (transform.position.y <= -100f)
        {
            Destroyed();
        }
    }
    #endregion

    #region Procedures
    public void StartProcedures()
    {
        audioControl = AudioControl.instance;

        InitialHealthhUpdate();

        SetJumpValue(50f);
        animator.SetFloat("multiplier", moveSpeed * 0.1f);
        SetScale(transform.localScale);

        // The int cast truncates: with ZeroProximityZValue 0 and ProximityMultiplier 10, z 25
        // gives index 2.
        proximityIndex = (int)((transform.position.z - sceneControl.ZeroProximityZValue) / sceneControl.ProximityMultiplier);
        SetProximityLevelProperties(proximityIndex);

        recoveryTime = 0.3f;
        hitByEnemy = false;
    }
    
    public void SetJumpValue(float _value)
    {
        jumpValue = _value;
    }
    public void SetPosition(Vector3 _position)
    {
        transform.position = _position;
      
        float coefficient = transform.position.z - sceneControl.ZeroProximityZValue;

        if(coefficient == 0)
        {
            proximityIndex = 0;
        }
        else
        {
            proximityIndex = (int) (coefficient / sceneControl.ProximityMultiplier);
        }

        SetProximityLevelProperties(proximityIndex);


        camCtrl.SetStartingPosition(transform.position, proximityIndex);
    }

    #endregion

    #region Movement
    private void Idle()
    {
        vel.x = 0;
        vel.y = rg.linearVelocity.y;
        rg.linearVelocity = vel;
        animator.SetInteger("moveType", 0);
    }

    private void Move()
    {
        leftRightInput = inputs.General.Walk.ReadValue<float>();

        if (isGrounded)
        {
            // Landing releases the horizontal lock set for a proximity jump.
            if (notMovingHorizontally)
            {
                notMovingHorizontally = false;
            }

            if (leftRightInput == 0)
            {
                animator.SetInteger("moveType", 0);
            }
            else
            {
                animator.SetInteger("moveType", 1);
            }

            // A pending jump only takes effect on a grounded frame; one set while airborne, as
            // ProximityJumpAutomatically can, waits for the next landing.
            if (jumping)
            {
                vel.y = jumpValue;
                jumping = false;
            }
            else
            {
                vel.y = rg.linearVelocity.y;
            }
        }
        else
        {
            animator.SetInteger("moveType", 2);

            // The first airborne frame after a proximity jump performs the level change, so the
            // jump lifts the character off the ground before it is moved.
            if (teleporting)
            {
                ProximityChange();
                teleporting = false;
                vel.y = 0; // Host to prevent double jump after teleportation
            }
            else
            {
                vel.y = rg.linearVelocity.y;
            }
        }

        if (!notMovingHorizontally)
        {
            // For example full right input 1 with moveSpeed 20 gives 20 units per second.
            vel.x = leftRightInput * moveSpeed;
        }
        else
        {
            vel.x = 0;
        }

        // Knockback replaces the computed velocity for 0.3 s and tints the sprite red; on expiry
        // the colour, flag and timer are reset.
        if (hitByEnemy)
        {
            recoveryTime -= Time.deltaTime;
            spriteRndr.color = Color.red;
            rg.linearVelocity = hitByEnemyDirection;

            if (recoveryTime <= 0)
            {
                spriteRndr.color = Color.white;
                hitByEnemy = false;
                recoveryTime = 0.3f;
            }
        }
        else
        {
            rg.linearVelocity = vel;
        }
    }

    private void IsGroundedCheck()
    {
        isGrounded = false;
        // Casts 0.5 units down from a box under the feet, hitting only the current level's layer
        // and only colliders within 0.01 of the character's own z.
        raycastHit = Physics2D.BoxCast(transform.position + boxCastOffset, boxCastVector, 0f,
                                        Vector2.down, 0.5f, currentLayerMask, transform.position.z - 0.01f, transform.position.z + 0.01f);

        if (raycastHit.collider != null)
        {
            if (raycastHit.collider.CompareTag("Respawn"))
            {
                proximityChangePossible = false;
            }
            else if (raycastHit.collider.CompareTag("Respawn"))
            {
                proximityChangePossible = false;
            }
            else if (raycastHit.collider.CompareTag("Spring"))
            {
                proximityChangePossible = true;
            }

            sceneControl.SpringsOnGroundIconSwitch(proximityChangePossible);

            isGrounded = true;
        }
    }
    private void OrientPlayerLeftOrRight(float input)
    {
        // Inputs between -0.1 and 0.1 keep the current facing; facing left is a negative x scale.
        if (input <= -0.1f)
        {
            transform.localScale = orientLeft;
        }
        else if (input >= 0.1f)
        {
            transform.localScale = orientRight;
        }
        else
        {
            transform.localScale = transform.localScale;
        }
    }
    public void SetScale(Vector3 _newScale)
    {
        transform.localScale = _newScale;

        orientRight = new Vector3(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y), Mathf.Abs(transform.localScale.z));
        orientLeft = new Vector3(-orientRight.x, orientRight.y, orientRight.z);

        // Ground box offset and size scale with the absolute x scale: at 0.5 the box sits 1.95
        // below and measures 1.5 by 0.6.
        boxCastOffset = new Vector3(0, -3.9f, 0) * Mathf.Abs(transform.localScale.x);
        boxCastVector = new Vector2(3f, 1.2f) * Mathf.Abs(transform.localScale.x);
    }
    #endregion
    #region Proximity
    private void SetProximityLevelProperties(int _index)
    {


        // Level index maps to physics layer index + 10, so level 0 uses layer 10; the Rigidbody2D
        // excludes every other layer and so collides only within its level.
        currentInteractionLayer = _index + 10;
        currentLayerMask = 1 << currentInteractionLayer;
        rg.excludeLayers = ~(1 << currentInteractionLayer);

        int layerIndex;
        if(sceneControl.ProximityLevelsCount == 1)
        {
            layerIndex = 0;
        }
        else
        {
            // Sorting layers run in reverse of levels: with three levels, index 0 draws on
            // Rendering2 and index 2 on Rendering0.
            layerIndex = Mathf.Abs(_index - (sceneControl.ProximityLevelsCount - 1));
        }
        spriteRndr.sortingLayerName = "Rendering" + layerIndex.ToString();

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<SpriteRenderer>() != null)
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().sortingLayerID = spriteRndr.sortingLayerID;
            }

        }
    }

    public void ProximityChange()
    {
        Vector3 target = transform.position;

        // Levels cycle: with three levels, index 2 wraps back to 0.
        proximityIndex++;

        if (proximityIndex >= sceneControl.ProximityLevelsCount) 
        { 
            proximityIndex = 0; 
        }

        // For example index 1, multiplier 10 and ZeroProximityZValue 5 give z 15.
        target.z = proximityIndex * sceneControl.ProximityMultiplier + sceneControl.ZeroProximityZValue;
        // Height is the distance, taken as the camera's absolute local z plus the new z, times the
        // tangent of half the vertical field of view, added to the camera's world y: local z -30,
        // z 10 and a 60 degree view give about 23.1 above the camera.
        target.y = ((Mathf.Abs(camCtrl.Cam.transform.localPosition.z) + target.z) * Mathf.Tan(camCtrl.Cam.fieldOfView / 2f * Mathf.Deg2Rad) + camCtrl.Cam.transform.position.y);

        transform.position = target;
        SetProximityLevelProperties(proximityIndex);

        camCtrl.SetProximityIndex(proximityIndex);

        audioControl.player.clip = audioControl.playerSounds[4];
        audioControl.player.Play();
    }

    #endregion

    #region Actions
    private void Attack(CallbackContext _context)
    {
        // isAttacking stays set until AttackEnd is called, so presses during an attack do nothing.
        if (canMove && !isAttacking)
        {
            animator.SetTrigger("attack");
            audioControl.player.clip = audioControl.playerSounds[0];
            audioControl.player.Play();
            isAttacking = true;
        }
    }
    public void AttackEnd()
    {
        isAttacking = false;
    }
    private void Jump(CallbackContext _context)
    {
        if (isGrounded && canMove)
        {
            // A grounded press restarts the count at 1 and stamps the time the double-tap window
            // is measured from.
            clickCount = 0;
            clickCount++;
            firstClickTime = Time.time;

            jumping = true;
        }
        else
        {
            // Airborne presses only count after standing on a Spring: a jump at 5.0 s and a press
            // at 5.2 s give count 2 within 0.3 s, starting a proximity jump and locking horizontal
            // movement, while a press at 5.35 s or a third press does nothing.
            if (proximityChangePossible)
            {
                clickCount++;

                #region Proximity Change
                if (Time.time - firstClickTime < 0.3f)
                {
                    if (clickCount == 2)
                    {
                        vel.y = jumpValue * 2.4f;
                        teleporting = true;
                        notMovingHorizontally = true;
                    }
                    
                }
                #endregion
            }
        }
    }
    public void ProximityJumpAutomatically()
    {
        // Sets the same flags as a double tap plus a pending jump, so the next grounded frame
        // jumps and the following airborne frame changes level.
        teleporting = true;
        jumping = true;
        notMovingHorizontally = true;
    }
    #endregion
    #region Health Procedures
    private void DamagedProcedures()
    {
        animator.SetTrigger("damage");
        audioControl.player.clip = audioControl.playerSounds[2];
        audioControl.player.Play();

        // Handler for Health.LoweredCall; passes the new current health to utility.
        utility.SetPlayerHealth(true, health.Current);
    }
    private void Destroyed()
    {
        // Disabling first stops Update and FixedUpdate and, through OnDisable, drops the input and
        // health handlers before the rest of the teardown.
        enabled = false;
        audioControl.player.clip = audioControl.playerSounds[3];
        audioControl.player.Play();

        sceneControl.GameOver();

        GameObject go = SpawnDeadPlayer();

        camCtrl.SetNewTransformToFollow(go.transform);

        // Every character in the shared list is destroyed, then the list is emptied; Unity defers
        // Destroy to the end of the frame, so the loop still walks the whole list.
        foreach(PlayerChar pl in SceneControl.PlayerCharList)
        {
            Destroy(pl.gameObject);
        }
        SceneControl.PlayerCharList.Clear();
    }
    private GameObject SpawnDeadPlayer()
    {
        // The corpse is turned 90 degrees about z and copies scale, sorting, layer and collision
        // exclusions, so it stays on the same depth level as the character.
        GameObject go = Instantiate(deadPrefab, transform.position, Quaternion.Euler(new Vector3(0,0,90)));
        go.transform.localScale = transform.localScale;

        go.GetComponent<SpriteRenderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
        go.GetComponent<SpriteRenderer>().sortingLayerID = GetComponent<SpriteRenderer>().sortingLayerID;

        go.layer = currentInteractionLayer;

        go.GetComponent<Rigidbody2D>().excludeLayers = rg.excludeLayers;
      
        return go;
    }
    #endregion
    #region Collisions
    private void OnCollisionEnter2D(Collision2D _coll)
    {
        #region ENEMY HIT
        if(SceneControl.GameState == State.Play)
        {
            if (_coll.gameObject.CompareTag("Enemy"))
            {
                utility.SpawnHitSprite(new Vector3(_coll.GetContact(0).point.x, _coll.GetContact(0).point.y, _coll.transform.position.z), 0, health.Current);

                // Knockback points from the other body's centre toward the character at speed 30.
                hitByEnemyDirection = (transform.position - _coll.transform.position).normalized * 30f;
                hitByEnemy = true;

                #region Health Damage
                float damage = 0.1f;
                if (_coll.gameObject.GetComponent<Enemy>() != null)
                {
                    damage = _coll.gameObject.GetComponent<Enemy>().DamageAmount;
                }

                health.Damage(damage);
                #endregion      

                if (utility.ChaseSwitch != null)
                {
                    utility.ChaseSwitch();
                }
            }
            #region Falling hit
            else if (_coll.gameObject.CompareTag("Falling"))
            {
                // Only fast falling bodies hurt: squared speed above 200, about 14.1 units per
                // second.
                if (_coll.rigidbody.linearVelocity.sqrMagnitude > 200)
                {
                    utility.SpawnHitSprite(new Vector3(_coll.GetContact(0).point.x, _coll.GetContact(0).point.y, _coll.transform.position.z), 0, health.Current);

                    hitByEnemyDirection = (transform.position - _coll.transform.position).normalized * 30f;


                    hitByEnemy = true;

                    // Bodies heavier than 300 deal 1.1, more than the full health of 1 that
                    // InitialHealthhUpdate sets; lighter ones deal 0.1.
                    if (_coll.rigidbody.mass > 300f)
                    {
                        health.Damage(1.1f);
                    }
                    else
                    {
                        health.Damage(0.1f);
                    }
                }
            }
            #endregion
        }

        #endregion
    }
    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if(SceneControl.GameState == State.Play)
        {
            #region Camera Action
            if (_coll.gameObject.CompareTag("CameraAction"))
            {
                // The first child's local z selects the action: -1400, 1000 and 1400 start camera
                // offsets of -14, 0 and 14, and any other value makes the camera follow that child
                // until the trigger is left.
                float actionCode = _coll.transform.GetChild(0).transform.localPosition.z;

                if (actionCode == -1400)
                {
                    camCtrl.StartOffsettingCamera(-14f);
                }
                else if (actionCode == 1000)
                {
                    camCtrl.StartOffsettingCamera(0f);

                }
                else if (actionCode == 1400)
                {
                    camCtrl.StartOffsettingCamera(14f);
                }
                else
                {
                    camCtrl.SetNewTransformToFollow(_coll.transform.GetChild(0).transform);
                }
            }
            #endregion
            #region Player Action
            else if (_coll.gameObject.CompareTag("PlayerAction"))
            {
                // Here the first child's local y selects the action: 1 marks standing on scales,
                // 1000 fires one automatic proximity jump and removes the trigger, 0 invokes
                // ChaseSwitch, and any other value becomes moveSpeed, so y 25 gives speed 25 and
                // multiplier 2.5.
                float actionCode = _coll.transform.GetChild(0).transform.localPosition.y;

                if (actionCode == 1f)
                {
                    isOnScales = true;

                }
                else if (actionCode == 1000)
                {
                    ProximityJumpAutomatically();
                    Destroy(_coll.gameObject);
                }
                else if (actionCode == 0)
                {
                    if (utility.ChaseSwitch != null)
                    {
                        utility.ChaseSwitch();
                    }
                }
                else
                {
                    moveSpeed = actionCode;
                    animator.SetFloat("multiplier", moveSpeed * 0.1f);
                }



            }

            #endregion
        }

    }
    private void OnTriggerExit2D(Collider2D _coll)
    {
        // Exit handling is not limited to the Play state; leaving a camera trigger returns the
        // camera to this character.
        if (_coll.gameObject.CompareTag("CameraAction"))
        {
            camCtrl.SetNewTransformToFollow(transform);
        }
        else if(_coll.gameObject.CompareTag("PlayerAction"))
        {
            float actionCode = _coll.transform.GetChild(0).transform.localPosition.y;
            if (actionCode == 1f)
            {
                isOnScales = false;

            }
        }
    }
    #endregion

    /// <summary>
    /// Sets current <b>LocalHealth</b> value and updates not highlighted images on utility.
    /// </summary>
    public void InitialHealthhUpdate()
    {
        float persistentHealth;
        bool healthChanged;

        // Stored health outside 0 to 1 resets to full and is reported as changed; a value inside
        // the range is kept and reported unchanged.
        if (utility.PlayerHealth < 0 || utility.PlayerHealth > 1f)
        {
            persistentHealth = 1f;
            healthChanged = true;
        }
        else
        {
            persistentHealth = utility.PlayerHealth;
            healthChanged = false;
        }

        health.Current = persistentHealth;
        utility.SetPlayerHealth(healthChanged, health.Current);
    }

    #region INPUTS
    public void EnableInputsGeneral()
    {
        inputs.General.Enable();

        inputs.General.Attack.performed += Attack;
        inputs.General.Jump.performed += Jump;
    }

    public void DisableInputsGeneral()
    {
        inputs.General.Disable();

        inputs.General.Attack.performed -= Attack;
        inputs.General.Jump.performed -= Jump;
    }
    /// <summary>
    /// Returns from code entry to the General map and drops the four direction handlers.
    /// </summary>
    public void DisableInputsForCode()
    {
        EnableInputsGeneral();

        inputs.FightFinish.Disable();

        inputs.FightFinish.Left.performed -= CodeAttemptInput;
        inputs.FightFinish.Right.performed -= CodeAttemptInput;
        inputs.FightFinish.Up.performed -= CodeAttemptInput;
        inputs.FightFinish.Down.performed -= CodeAttemptInput;
    }
    /// <summary>
    /// Swaps the General map for the FightFinish map, routing the four direction actions to
    /// CodeAttemptInput.
    /// </summary>
    public void EnableInputsForCode()
    {
        DisableInputsGeneral();

        inputs.FightFinish.Enable();

        inputs.FightFinish.Left.performed += CodeAttemptInput;
        inputs.FightFinish.Right.performed += CodeAttemptInput;
        inputs.FightFinish.Up.performed += CodeAttemptInput;
        inputs.FightFinish.Down.performed += CodeAttemptInput;
    }
    public void CodeAttemptInput(CallbackContext _context)
    {
        string actionName = _context.action.name;

        Utility.Key key;

        switch (actionName)
        {
            case "Left":
                key = Utility.Key.Left;
                break;

            case "Right":
                key = Utility.Key.Right;
                break;

            case "Up":
                key = Utility.Key.Up;
                break;

            case "Down":
                key = Utility.Key.Down;
                break;

            default:
                key = Utility.Key.Left;
                break;
        }

        utility.AddToCodeAttempt(key);
    }
    #endregion 

    #region New COOP
    public void Duplicate()
    {
        // Cloning the whole object also runs Awake on the copy, which starts hidden and frozen
        // until the switches below turn it on.
        PlayerChar player = Instantiate(this.gameObject).GetComponent<PlayerChar>();

        // The copy appears 2.5 above and 1.2 times the x scale sideways, so with scale x -1 it
        // lands 1.2 to the left.
        player.transform.position = transform.position + (new Vector3(1.2f * transform.localScale.x, 2.5f));
        player.transform.localScale = transform.localScale;
        player.StartProcedures();

        player.SwitchCanMove(true);
        player.SwitchPhysics(true);
        player.SwitchSprite(true);

        sceneControl.AddPlayerCharacterToList(player);
        sceneControl.PlayerCharactersInputsAndCameraSwitch();
    }

    public void IsCurrentSwitch(bool _isCurrent)
    {
        isCurrent = _isCurrent;

        if (isCurrent)
        {
            camCtrl.SetProximityIndex(proximityIndex);
        }
    }

    public void SwitchSpriteAndPhysics(bool _onOrOff)
    {
        rg.simulated = _onOrOff;
        SwitchSprite(_onOrOff);
    }
    
    public void SwitchPhysics(bool _onOrOff)
    {
        rg.simulated = _onOrOff;
    }

    public void SwitchCanMove(bool _canMove)
    {
        canMove = _canMove;
    }

    public void SwitchSprite(bool _enabled)
    {
        spriteRndr.enabled = _enabled;
    }


    #endregion
}
