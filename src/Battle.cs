using System.Collections.Generic;
using UnityEngine;

// Controls spawning of the weapons in lesovik battle
public class Battle : MonoBehaviour
{
    public enum Phase { Thorn, Hand, Scales, None };
    private Phase phase;
    public Phase phasePublic
    {
        get { return phase; }
    }

    [SerializeField]
    private Transform playerTransform;
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private GameObject lesovik;
    [SerializeField]
    private GameObject scalesPrefab;
    [SerializeField]
    private GameObject lesovikWhileScales;
    [SerializeField]
    private GameObject birdsWhileScales;

    private PlayerChar playerChar;
    private Animator scalesAnimator;
    private Animator lesovikAnimator;
    private Transform scalesPositionToFollow;
    private Transform lesovikParentTransform;
    private Vector3 scalesPositionOffset;
    private Transform scalesParent;

    private CamCtrl camCtrl;
    private LesovikDamage lesovikDamage;
    private SceneControl levelControl;

    // Weapon instances to instantiate and get it's animation length
    private Weapon weapon;
    private Weapon handWeaponA;
    private Weapon handWeaponB;
    private GameObject handPrefabA;
    private GameObject handPrefabB;
    private Vector3[] handPositions;
    private GameObject thornPrefab;

    private float timer;
    private float timerLimit;
    private int counter;
    private float multiplier;

    // Possible lesovik positions for thorn phase
    private Vector3 newLesovikPosition;
    private float[] lesovikPositionsY;

    // Possible thorn weapon positions for thorn phase
    private float[] yPositionsThorn;
    private float[] zPositions;

    // Remaining lesovik's health, from 4 (full) down to 0
    private float lesovikHealthAmount;
    public float LesovikHealthAmount { get { return lesovikHealthAmount; } }

    // List that contains the x dimension of created instances of thorn weapon. 
    // New positions are checked against this value in order to maintain acceptable 
    // distance between two positions
    private List<float> thornXDimensions;
    private bool scalesRight;

    // Reference to the weapon position. It's assigned to the instantiated weapon's position
    private Vector3 WeaponPosition; 

    private AudioControl audioControl;

    // Scales preparation phase, when lesovik disappears after scales phase
    // and the scales repositioned. It's a wait before calling scales phase
    private float waitingScalesTimer;
    private float waitingScalesTimerLimit;
    private bool waitingForScalesPhase;

    private void Awake()
    {
        levelControl = GetComponent<SceneControl>();

        // Load prefabs
        thornPrefab = Resources.Load<GameObject>("ThornPrefab");
        handPrefabA = Resources.Load<GameObject>("HandPrefabA");
        handPrefabB = Resources.Load<GameObject>("HandPrefabB");

        // Look for the lesovik that has a collider on it  
        lesovikDamage = lesovik.transform.GetChild(2).GetComponent<LesovikDamage>();
        // Lesovik's parent
        lesovikParentTransform = lesovik.transform.parent;

        if (lesovikParentTransform.gameObject.activeInHierarchy)
        {
            // Setting lesovik parent to inactive
            lesovikParentTransform.gameObject.SetActive(false);
        }
        

        camCtrl = Camera.main.transform.parent.GetComponent<CamCtrl>();

        // Scales
        scalesParent = scalesPrefab.transform.parent;
        scalesAnimator = scalesPrefab.GetComponent<Animator>();

        lesovikAnimator = lesovik.GetComponent<Animator>();
        playerChar = playerTransform.GetComponent<PlayerChar>();

        phase = Phase.None;
    }

    private void OnEnable()
    {
        // Subscribing here needs lesovikDamage from Awake, which runs before OnEnable.
        lesovikDamage.Hit += LesovikDamage;
    }

    private void OnDisable()
    {
        lesovikDamage.Hit -= LesovikDamage;
    }

    void Start()
    {
        // Disable lesovik parent of the Lesovik instance in hierarchy
        if(lesovik.activeInHierarchy)
        {
            lesovikParentTransform.gameObject.SetActive(false);
        }
        // Disable lesovik who stands on scales
        if(lesovikWhileScales.activeInHierarchy)
        {
            lesovikWhileScales.SetActive(false);
        }
        // Disable birds that fly when lesovik is on scales
        if(birdsWhileScales.activeInHierarchy)
        {
            birdsWhileScales.SetActive(false);
        }

        audioControl = AudioControl.instance;

        lesovikHealthAmount = 4f;
        // Health runs from 4 down to 0, so the bar receives a 0 to 1 fraction: 4 / 4 = 1 at start.
        utility.BossHealthUpdate(lesovikHealthAmount / 4f);

        // Init bounds for lesovik positions
        lesovikPositionsY = new float[] { -6.2f, 8.7f };
        yPositionsThorn = new float[] { 10.5f, 22.2f };
        zPositions = new float[] { 00.1f, 10.1f };

        // Init hand positions
        handPositions = new Vector3[4];
        // Entries 0 and 2, and 1 and 3, are mirrored pairs; the hand phase offsets the index by 2
        // to place the second hand opposite the first.
        handPositions[0] = new Vector3(10.6f, 16.05f, 00.1f);
        handPositions[1] = new Vector3(12.6f, 28f, 10.1f);
        handPositions[2] = new Vector3(-10.6f, 16.05f, 00.1f);
        handPositions[3] = new Vector3(-12f, 28f, 10.1f);
    }

    void Update()
    {
        switch (phase)
        {
            case Phase.Thorn:
                timer += Time.deltaTime;

                // Each cycle spawns three thorns spaced by short random delays, then a fourth tick
                // picks the next position and waits a longer pause.
                if (timer >= timerLimit)
                {
                    // If this is the first instantiation of weapon,
                    // relocate lesovik instance and play "appear" animation
                    if (counter == 0)
                    {
                        // Lesovik only moves at the start of a series, using the position chosen
                        // at the end of the previous one.
                        SetLesovikPositionAndScale(newLesovikPosition, lesovikParentTransform.localScale);
                        lesovikAnimator.SetTrigger("appear");
                    }
                    counter++;

                    if (counter <= 3)
                    {
                        #region Thorn weapon spawn
                        weapon = Instantiate(thornPrefab).GetComponent<Weapon>();
                        timerLimit = Random.Range(00.1f, 00.4f);
                        timer = 00;

                        // Battleground dimension is between -27.5 and 27.50
                        // Max thorn's x dimension is x + 4
                        // Let's subtract 2 on each side: first from 12 and then * -1
                        // Subtract another 2: -25 <-> 25
                        do
                        {
                            WeaponPosition.x = Random.Range(-25f, 25f);
                        } while (!DimensionIsSafe(12f, WeaponPosition.x, thornXDimensions));

                        weapon.gameObject.transform.position = WeaponPosition;
                        // Recording the x keeps the next thorn in the same series spaced from this
                        // one.
                        thornXDimensions.Add(WeaponPosition.x);

                        SetProximityProperties(weapon.gameObject);
                        weapon.AssignBattleManager(this);
                        #endregion
                    }
                    else
                    {
                        // Choose one position for lesovik and an appropriate one
                        // for weapon should he go out of the ground, as well as x instantiation position for weapon
                        var index = Random.Range(0, 2);
                        WeaponPosition.y = yPositionsThorn[index];
                        WeaponPosition.z = zPositions[index];
                        newLesovikPosition = new Vector3(0, lesovikPositionsY[index], zPositions[index]);

                        // Clear weapon dimensions storage and reset counter
                        thornXDimensions = new List<float>();
                        counter = 0;

                        // Generate timer for next series of instantiations
                        timerLimit = Random.Range(2.5f, 4.5f);
                        timer = 0;
                    }
                }                
                break;
            case Phase.Hand:

                timer += Time.deltaTime;

                if (timer > timerLimit)
                {
                    // Instantiate full hand prefab
                    GameObject handA = Instantiate(handPrefabA);

                    // Instantiate only hand with a weapon that comes from underground
                    GameObject handB = Instantiate(handPrefabB);

                    // Choose next position and direction of handPrefabIsBeingMoved prefab
                    int index = Random.Range(0, handPositions.Length);
                    // Wraps the index around four slots: index 3 gives 5, then 5 - 4 = 1.
                    int index2 = index + 2;
                    if (index2 > 3)
                    {
                        index2 = index2 - 4;
                    }

                    handA.transform.position = handPositions[index];
                    handB.transform.position = handPositions[index2];

                    Vector3 thisL = handA.transform.localScale;
                    Vector3 otherL = handB.transform.localScale;
                    // The hand on the negative x side is mirrored so the pair faces each other.
                    if (handA.transform.position.x < 0)
                    {
                        // Flip instance x coordinate
                        thisL.x = thisL.x * -1;
                    }
                    else
                    {
                        // Flip instance x coordinate
                        otherL.x = otherL.x * -1;
                    }

                    handA.transform.localScale = thisL;
                    handB.transform.localScale = otherL;

                    SetProximityProperties(handA);
                    string allLayerA;
                    SetProximityProperties(handB, out allLayerA);

                    // Set lesovik position and scale
                    Vector3 lesovikNewScale = new Vector3(3.4f, 3.4f, 3.4f);
                    Vector3 lesovikNewPosition;
                    // If layer is proximity1, then the hand A is behind and B is in front
                    if (allLayerA == "Proximity1")
                    {
                        lesovikNewPosition = new Vector3(0f, -5f, 10.1f);
                    }
                    else
                    {
                        lesovikNewPosition = new Vector3(0f, -20f, 00.1f);
                    }
                    SetLesovikPositionAndScale(lesovikNewPosition, lesovikNewScale);

                    // Reset timer
                    timer = 0;

                    // Set random speed multiplier for weapon
                    multiplier = Random.Range(0.9f, 1.1f);

                    // Get weapon of each hand (it's the first child)
                    handWeaponA = handA.transform.GetChild(0).GetComponent<Weapon>();
                    handWeaponB = handB.transform.GetChild(0).GetComponent<Weapon>();
                    handWeaponA.AssignBattleManager(this);
                    handWeaponB.AssignBattleManager(this);

                    // Get animation length of the chosen weapon
                    timerLimit = handWeaponB.AnimationLength(multiplier);
                }
                break;
            case Phase.Scales:

                timer += Time.deltaTime;

                if (timer > timerLimit)
                {
                    // After the scales time limit ends, the fight returns to the thorn phase.
                    scalesAnimator.SetTrigger("idle");
                    scalesAnimator.speed = 1f;
                    SetPhase_Thorn();
                }
                else
                {
                    // The scales follow the lesovik on them at a fixed offset captured when the
                    // phase began.
                    scalesParent.transform.position = Vector3.MoveTowards(scalesParent.transform.position, scalesPositionToFollow.position - scalesPositionOffset, 10f * Time.deltaTime);
                    if (playerChar.IsOnScales)
                    {                        
                        float normalizedTime = Mathf.Clamp01(scalesAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                        // Playing the opposite animation from 1 minus the current progress keeps
                        // the beam at the same tilt when the player crosses sides; for example 0.3
                        // through one becomes 0.7 through the other.
                        normalizedTime = 1 - normalizedTime;
                        scalesAnimator.speed = 1f;
                        if (playerTransform.position.x > 0)
                        {
                            if (!scalesRight)
                            {
                                scalesRight = true;
                                scalesAnimator.Play("Scales_Right", 0, normalizedTime);
                            }
                        }
                        else
                        {
                            if (scalesRight)
                            {
                                scalesRight = false;
                                scalesAnimator.Play("Scales_Left", 0, normalizedTime);
                            }
                        }


                    }
                    else
                    {
                        // With the player off the scales the animation runs at a tenth of normal
                        // speed instead of stopping.
                        scalesAnimator.speed = 0.1f;
                    }                    
                }
                break;
            case Phase.None:                
                if (waitingForScalesPhase)
                {
                    waitingScalesTimer += Time.deltaTime;
                    // During the wait the player is pulled toward child 4 of the scales, the spot
                    // where the scales phase places the player.
                    playerChar.transform.position = Vector3.MoveTowards(playerChar.transform.position, scalesPrefab.transform.GetChild(4).transform.position, 20f * Time.deltaTime);

                    if (waitingScalesTimer >= waitingScalesTimerLimit)
                    {
                        SetPhase_Scales();
                        waitingForScalesPhase = false;
                    }
                }                
                break;
        }
    }

    public void LesovikDamage()
    {
        // Each hit removes 0.11 of 4, so about 10 hits drop health from 4 to 3 and start the hand
        // phase.
        lesovikHealthAmount = lesovikHealthAmount - 0.11f;
        utility.BossHealthUpdate(lesovikHealthAmount / 4f);
        lesovikAnimator.SetTrigger("pain");

        audioControl.boss.clip = audioControl.bossSounds[3];
        audioControl.boss.loop = false;
        audioControl.boss.Play();

        // Begin Hand phase if remaining lesovikHealthAmount is between 50% and 75%
        if (lesovikHealthAmount <= 3f && phase == Phase.Thorn)
        {
            if (lesovikHealthAmount >= 2f && phase != Phase.Hand)
            {
                SetPhase_Hand();
            }
        }
        else if(lesovikHealthAmount <= 2f && phase == Phase.Hand)
        {
            if(phase != Phase.Scales)
            {
                PreparePhase_Scales();
            }            
        }

        // Task completion does not depend on phase, so it also fires if health reaches 0 during
        // scales or waiting.
        if (lesovikHealthAmount <= 0)
        {
            levelControl.TaskCompletion();
        }
    }

    // Check the distance between two dimensional values
    private bool DimensionIsSafe(float _safeDistance, float _value, List<float> _otherValues)
    {
        bool dimensionIsSafe = false;

        if (_otherValues.Count == 0)
        {
            dimensionIsSafe = true;
        }
        else
        {
            for (int i = 0; i < _otherValues.Count; i++)
            {
                if (Mathf.Abs(_otherValues[i] - _value) >= _safeDistance)
                {
                    dimensionIsSafe = true;
                }
                else
                {
                    dimensionIsSafe = false;
                    break;
                }
            }
        }

        return dimensionIsSafe;
    }

    // Change parameters responsible for position and scale of lesovik
    private void SetLesovikPositionAndScale(Vector3 _newLesovikPosition, Vector3 _scale)
    {
        lesovikParentTransform.position = _newLesovikPosition;
        lesovikParentTransform.localScale = _scale;

        // The layers are chosen from the new z, so the position must be set before this call.
        SetProximityProperties(lesovik);
    }

    // Hand phase
    private void SetPhase_Hand()
    {
        // Current phase
        phase = Phase.Hand;

        // Enable lesovik parent of the Lesovik instance in a hierarchy
        if (!lesovik.gameObject.activeInHierarchy)
        {
            lesovik.transform.parent.gameObject.SetActive(true);
        }

        // Set the counter
        counter = 0;

        // Index 0 and 1 select separate camera limit sets whose meaning lives in CamCtrl.
        camCtrl.SetVerticalLimits(0, 08f, 12f);
        camCtrl.SetVerticalLimits(1, 03f, 15f);
        camCtrl.SetZMultiplier(0.6f);
        // Set thorn instantiation timer
        timerLimit = Random.Range(4.1f, 6.4f);
        timer = 0;       
    }

    // Thorn phase
    public void SetPhase_Thorn()
    {
        // Current phase
        phase = Phase.Thorn;

        // Enable lesovik parent of the Lesovik instance in hierarchy
        if (!lesovik.gameObject.activeInHierarchy)
        {
            lesovikParentTransform.gameObject.SetActive(true);
        }
        // Disable lesovik who stands on scales
        if (lesovikWhileScales.activeInHierarchy)
        {
            lesovikWhileScales.SetActive(false);
        }
        // Disable birds that fly when lesovik is on scales
        if (birdsWhileScales.activeInHierarchy)
        {
            birdsWhileScales.SetActive(false);
        }

        // Choose lesovik position out of two selected ones and save it
        int index = Random.Range(0, 2);
        WeaponPosition.y = yPositionsThorn[index];        
        WeaponPosition.z = zPositions[index];
        // Without a new list the first thorn check would fail on a null list.
        thornXDimensions = new List<float>();
        newLesovikPosition = new Vector3(0, lesovikPositionsY[index], zPositions[index]);

        SetLesovikPositionAndScale(newLesovikPosition, new Vector3(2.4f, 2.4f, 2.4f));
        playerChar.SetJumpValue(50f);

        // Reset the counter
        counter = 0;

        camCtrl.SetVerticalLimits(0, 7f, 20f);
        camCtrl.SetVerticalLimits(1, 5.5f, 12.5f);
        camCtrl.SetHorizontalLimits(1, -2.5f, 2.5f);
        camCtrl.SetZMultiplier(0.4f);

        // Set thorn instantiation timer
        timerLimit = Random.Range(1.1f, 2.4f);
        timer = 0;
    }

    private void PreparePhase_Scales()
    {
        // No current phase
        phase = Phase.None;

        // Set timer and wait for 2 seconds
        waitingScalesTimer = 0;
        waitingScalesTimerLimit = 2f;
        waitingForScalesPhase = true;

        lesovikAnimator.SetTrigger("hide");
        // Movement and physics are off so the pull in Update is not fought by player input or
        // gravity.
        playerChar.SwitchCanMove(false);
        playerChar.SwitchPhysics(false);
        scalesAnimator.SetTrigger("startMoving");
        lesovikWhileScales.SetActive(true);


        camCtrl.SetVerticalLimits(0, 20.5f, 23.5f);
        camCtrl.SetVerticalLimits(1, 26.5f, 27.5f);
        camCtrl.SetZMultiplier(1f);


    }

    private void SetPhase_Scales()
    {
        // Lesovik's on scales. No weapons are generated during this phase
        phase = Phase.Scales;

        // Disable lesovik parent of the Lesovik instance in hierarchy
        if (lesovik.activeInHierarchy)
        {
            lesovikParentTransform.gameObject.SetActive(false);
        }

        // Enable birds that fly when lesovik is on scales
        birdsWhileScales.SetActive(true);

        scalesPositionToFollow = lesovikWhileScales.transform.GetChild(0);
        // The offset is captured once here so the scales keep this distance from the followed
        // child while it moves.
        scalesPositionOffset = scalesPositionToFollow.position - scalesParent.position;        

        playerChar.SwitchCanMove(true);
        playerChar.SwitchPhysics(true);
        playerChar.SetPosition(scalesPrefab.transform.GetChild(4).transform.position);
        playerChar.SetJumpValue(60f);

        // Play animation
        scalesRight = true;
        // Starting halfway through keeps the beam level at the start, matching scalesRight set
        // above.
        scalesAnimator.Play("Scales_Right", 0, 0.5f);
        timer = 0;
        timerLimit = 15f;
    }

    // Set weapon properties to determine if it's in the front of the lesovik or not
    private void SetProximityProperties(GameObject _gameObj)
    {
        string allLayer;
        string renderingLayer;
        // Exact float comparison works only because the positions are assigned from the same 00.1f
        // literals; any other depth counts as the back layer.
        if(_gameObj.transform.position.z == 00.1f)
        {
            allLayer = "Proximity0";
            renderingLayer = "Rendering1";
        }
        else
        {
            allLayer = "Proximity1";
            renderingLayer = "Rendering0";
        }

        SetLayerRecursively(_gameObj, allLayer);
        if(_gameObj.GetComponent<SpriteRenderer>() != null)
        {
            _gameObj.GetComponent<SpriteRenderer>().sortingLayerName = renderingLayer;
        }

        var children = _gameObj.GetComponentsInChildren<SpriteRenderer>();
        if (children.Length != 0)
        {
            foreach (var child in children)
            {
                child.sortingLayerName = renderingLayer;
            }
        }
    }
    private void SetLayerRecursively(GameObject _obj, string _layer)
    {
        _obj.layer = LayerMask.NameToLayer(_layer);

        foreach (Transform item in _obj.transform)
        {
            SetLayerRecursively(item.gameObject, _layer);
        }
    }
    /// <summary>
    /// Same as the one-argument overload, also returning the chosen layer name so the caller can
    /// place lesovik relative to the hand.
    /// </summary>
    private void SetProximityProperties(GameObject _gameObj, out string _layerName)
    {
        string allLayer;
        string renderingLayer;

        if (_gameObj.transform.position.z == 00.1f)
        {
            allLayer = "Proximity0";
            renderingLayer = "Rendering1";
        }
        else
        {
            allLayer = "Proximity1";
            renderingLayer = "Rendering0";
        }

        _layerName = allLayer;

        SetLayerRecursively(_gameObj, allLayer);
        if (_gameObj.GetComponent<SpriteRenderer>() != null)
        {
            _gameObj.GetComponent<SpriteRenderer>().sortingLayerName = renderingLayer;
        }

        var children = _gameObj.GetComponentsInChildren<SpriteRenderer>();
        if (children.Length != 0)
        {
            foreach (var child in children)
            {
                child.sortingLayerName = renderingLayer;
            }
        }
    }
}
