/*
 * Runs one game scene. On Start it shows the opening panel, sets up audio and collects the objects
 * tagged Player into a shared static list. If the scene was visited before, or has no tasks, it
 * opens the gates straight away; otherwise it waits until the tasks are completed. Dialogue,
 * comic, fight and code-matching events raised by utility call back into the Continue methods,
 * which switch the static gameState and freeze or release the current character. Update animates
 * two things: the environment pivot turning in 90-degree steps, and a one-second visibility cycle
 * across several open gates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class SceneControl : MonoBehaviour
{
    [SerializeField]
    [Header("Gates")]
    Gate[] gates;

    [SerializeField]
    [Space]
    [Header("Check the 'scene info' file for more properties of this Scene")]

    SceneInfo sceneAdditionalInfo;
    [SerializeField]
    private Utility utility;

    [Header("The Canvas carries the Interface component")]
    [SerializeField]
    private Interface iFace;

    /// <summary>
    /// These three values are only stored and exposed through read-only properties; nothing in this
    /// class uses them.
    /// </summary>
    [SerializeField]
    [Range(1, 5)]
    [Space]
    [Header("Number of proximity levels, spacing distance, zero proximity Z distance")]
    private int proximityLevelsCount;

    [SerializeField]
    [Range(5, 100)]
    private float proximityMultiplier; //how much space there is between levels (not game distance, just space between scale values)

    [SerializeField]
    [Range(0, 100)]
    private float zeroProximityZValue; //when Z=0 scale is still offset

    [SerializeField]
    [Space]
    [Header("Tasks:")]
    int numberOfTasks;
    [SerializeField]
    GameObject[]taskContent;
    [SerializeField]
    Boss boss;

    [SerializeField]
    [Space]
    [Header("If the scene is with a rotating environment, assign the main pivot of the environment")]
    bool rotatedEnvironment;
    [SerializeField]
    GameObject environmentPivot;

    [SerializeField]
    [Space]
    [Header("Sounds:")]
    bool withoutGeneralMusic;
    [SerializeField]
    AudioClip specialMusic;
    [SerializeField]
    bool specialMusicLooped;
    [SerializeField]
    AudioClip backgroundNoise;

    [SerializeField]
    [Space]
    Hint hint;

    /// <summary>
    /// Rotation state: envirRotIndex (0 to 3) picks both the target in environmentRotations and the
    /// pivot child whose colliders stay enabled. envirCurrentlyRotating is true from the input
    /// press until Update reaches that target.
    /// </summary>
    bool envirCurrentlyRotating;
    Quaternion[] environmentRotations;
    int envirRotIndex;

    /// <summary>
    /// Static, so other scripts can read the characters, the current character and the game state
    /// through the class without a reference. They are rebuilt in Awake and again in
    /// SetPlayerCharactersList.
    /// </summary>
    static List<PlayerChar> playerCharList;
    static PlayerChar currentPlayerChar;

    /// <summary>
    /// Gate highlighting cycle, used only when more than one gate is open in a non-rotating scene.
    /// </summary>
    bool multipleGatesOpen;
    float gatesVisibilityTimer;
    int gatesVisibilityIndex;

    int taskCounter;

    static AudioControl audioControl;
    static State gameState;
    public delegate void VolumeChangeCallBack(float _volumeValue);
    public VolumeChangeCallBack EffectsVolumeChange;

    public SceneInfo SceneAdditionalInfo { get => sceneAdditionalInfo; }
    public int ProximityLevelsCount { get => proximityLevelsCount; }
    public float ProximityMultiplier { get => proximityMultiplier; }
    public float ZeroProximityZValue { get => zeroProximityZValue; }
    public static List<PlayerChar> PlayerCharList { get => playerCharList; }
    public static PlayerChar CurrentPlayerChar { get => currentPlayerChar; }
    public static State GameState { get => gameState; }

    int sceneIndex;
    Gate gateBeingUncoded;

    Inputs inputs;
    CamCtrl camCtrl;
    Comic comic;

    /// <summary>
    /// The camera control is taken from the parent of the main camera, so Camera.main must sit
    /// under an object that carries CamCtrl.
    /// </summary>
    private void Awake()
    {
        inputs = new Inputs();
        camCtrl = Camera.main.transform.parent.GetComponent<CamCtrl>();
        playerCharList = new List<PlayerChar>();
    }

    private void OnEnable()
    {
        //events and inputs listening
        utility.DialogueBegins += DialogueBegins;
        utility.EndsWithGateOpening += ContinueWithGatesOpen;
        utility.StartFight += ContinueAndStartFight;
        utility.ContinuePlaying += ContinuePlaying;
        utility.ContinueWithTaskCompletion += ContinueWithTaskCompletion;
        utility.GrandmaCodeMatchingResult += CodeAttemptResult;

        inputs.General.Enable();
        inputs.General.EnvironmentRotation.performed+= EnvironmentRotation;
        inputs.General.MultiplicitySwitch.performed += PlayerCharactersChangeCurrent;
    }

    private void OnDisable()
    {
        //events and inputs listening
        utility.DialogueBegins -= DialogueBegins;
        utility.EndsWithGateOpening -= ContinueWithGatesOpen;
        utility.StartFight -= ContinueAndStartFight;
        utility.ContinuePlaying -= ContinuePlaying;
        utility.ContinueWithTaskCompletion -= ContinueWithTaskCompletion;
        utility.GrandmaCodeMatchingResult -= CodeAttemptResult;

        inputs.General.Disable();
        inputs.General.EnvironmentRotation.performed -= EnvironmentRotation;
        inputs.General.MultiplicitySwitch.performed -= PlayerCharactersChangeCurrent;
    }

    /// <summary>
    /// The rotations array is built before GameStart because OpenGatesAndPositionPlayer reads
    /// environmentRotations when it returns the player to a rotating scene.
    /// </summary>
    private void Start()
    {
        audioControl = AudioControl.instance;
        if (!audioControl.music.isPlaying) { audioControl.StartGeneralMusic(); }   //if the music is already playing, probably, we just are returning to this scene, so, we just leave the music as it is
        SetStartPanel();
        if (rotatedEnvironment)
        {
            //list of rotations
            environmentRotations = new Quaternion[]
            {
                Quaternion.Euler(0f,0f,0f),
                Quaternion.Euler(0f,90f,0f), 
                Quaternion.Euler(0f,180f,0f), 
                Quaternion.Euler(0f,270f,0f)
            };
            envirRotIndex = 0;
            // Leaves only the colliders under pivot child 0 enabled, matching the unrotated start.
            EnvironmentRotationCollidersSwitch();
        }
        GameStart();
    }

    private void Update()
    {
        if (envirCurrentlyRotating)
        {
            //rotation
            environmentPivot.transform.rotation = Quaternion.RotateTowards(environmentPivot.transform.rotation, environmentRotations[envirRotIndex], 200 * Time.deltaTime);

            // RotateTowards lands exactly on the target once the remaining angle is under one
            // frame's step, so this equality check ends the turn.
            if (environmentPivot.transform.rotation == environmentRotations[envirRotIndex])
            {
                //when rotation is done
                EnvironmentRotationCollidersSwitch();
                envirCurrentlyRotating = false;
                foreach (PlayerChar p in playerCharList)
                {
                    p.SwitchSpriteAndPhysics(true);
                }
            }
        }
        else
        {
            // Example with three gates: gate 0 fades for one second, then only gate 1 is shown,
            // then gate 2, then the cycle wraps back to 0.
            if (multipleGatesOpen && !rotatedEnvironment)
            {
                //for multiple gates - points at one gate after another by fading, one second each
                gatesVisibilityTimer += Time.deltaTime;

                gates[gatesVisibilityIndex].SpritesFading();

                if (gatesVisibilityTimer >= 1.0f)
                {
                    gatesVisibilityIndex++;
                    if (gatesVisibilityIndex >= gates.Length) { gatesVisibilityIndex = 0; }

                    for (int i = 0; i < gates.Length; i++)
                    {
                        bool visible = (i == gatesVisibilityIndex) ? true : false;
                        gates[i].SpritesVisibility(visible);
                    }

                    gatesVisibilityTimer = 0;
                }
            }
        }
    }

    public void GameStart()
    {
        StartCoroutine(GameStartProcedures());
    }

    /// <summary>
    /// The order matters: the character list must exist before inputs, camera and sprites are
    /// switched, and movement and physics stay off until the start delay has passed.
    /// </summary>
    IEnumerator GameStartProcedures()
    {
        iFace.SetCanvasGroupsForPlay();
        StartAudio();
        SetPlayerCharactersList();      
        PlayerCharactersInputsAndCameraSwitch();    
        foreach (PlayerChar p in playerCharList) { p.SwitchSprite(true);}          
        string _textForTaskCounter = "";
        
        if (sceneAdditionalInfo == null) { Debug.Log("No SceneInfo attached to the scene!"); }

        // A visited scene hides its task objects and reopens its gates. The task counter then
        // shows an empty string, because _textForTaskCounter is left unchanged.
        if (sceneAdditionalInfo.Visited == true)
        {
            foreach (GameObject taskObject in taskContent) { taskObject.SetActive(false); }
            OpenGatesAndPositionPlayer();
        }
        else
        {
            if (numberOfTasks == 0) 
            {
                OpenGates();  
                _textForTaskCounter = "No tasks here"; 
            }
            else 
            {
                _textForTaskCounter = numberOfTasks.ToString() + "  tasks remaining";    
            }
        }

        // Scaled time, so this wait lasts longer in real time if the game is paused during it.
        yield return new WaitForSeconds(sceneAdditionalInfo.SecondsWaitingAtStart);

        //after all the above - allow to move
        gameState = State.Play;
        currentPlayerChar.SwitchCanMove(true); 

        foreach (PlayerChar p in playerCharList) { p.SwitchPhysics(true); }

        iFace.TaskCounter(_textForTaskCounter);
    }

    /// <summary>
    /// Called once per finished task. Example with numberOfTasks 3: the first call shows "2 tasks
    /// remaining", the second "1 tasks remaining", and the third reaches the limit and either
    /// starts the comic or opens the gates.
    /// </summary>
    public void TaskCompletion()
    {
        taskCounter++;

        if (taskCounter >= numberOfTasks)
        {
            iFace.TaskCounter("All task complete");

            if (sceneAdditionalInfo.WithComics) 
            {
                gameState = State.Talk;                //no moving
                // The player's position and scale are saved before the comic starts.
                utility.SavePlayerPositionAndScale(currentPlayerChar.transform.position, currentPlayerChar.transform.localScale);
                StartComic();
            }
            else
            {
                OpenGates();               
            }
        }
        else
        {
            iFace.TaskCounter((numberOfTasks-taskCounter).ToString() + " tasks remaining");
        }
    }

    public void StartComic()
    {
        DialogueBegins();

        //getting the component from the prefab, instantiate its instance, getting what we need from it - instantiated instance
        comic = Instantiate(Resources.Load<GameObject>("Comic").GetComponent<Comic>());        
        comic.StartShowing(iFace, audioControl, utility, sceneAdditionalInfo.ComicsIndex);      
        
        // Clears only bit 6 of the culling mask, so while the comic shows the camera stops drawing
        // objects on layer 6 and keeps drawing every other layer.
        camCtrl.Cam.cullingMask = ~(1 << 6);
    }

    /// <summary>
    /// Expects utility.CurrentDialogue to be set, because it is deactivated without a null check.
    /// </summary>
    public void ContinuePlaying()
    {
        gameState = State.Play;
        currentPlayerChar.SwitchCanMove(true);
        currentPlayerChar.SwitchPhysics(true);
        utility.CurrentDialogue.Deactivate();
    }

    public void ContinueWithTaskCompletion()
    {
        // ContinuePlaying runs first. TaskCompletion may then set the Talk state for a comic, and
        // the reverse order would overwrite that with Play.
        ContinuePlaying();
        TaskCompletion();
    }

    public void OpenGates()
    {
        if (!rotatedEnvironment)
        {
            foreach (Gate g in gates) { g.Open(); }

            //for more than one gate - point at each open gate in turn by fading
            if (gates.Length > 1)
            {
                multipleGatesOpen = true;
                gatesVisibilityTimer = 0f;
                gatesVisibilityIndex = 0;
                for (int i = 0; i < gates.Length; i++)
                {
                    bool visible = (i == gatesVisibilityIndex) ? true : false;
                    gates[i].SpritesVisibility(visible);
                }
            }
        }
        else
        {
            //if environment is rotating, only gate with index-1=current environment rotation index is open
            for (int i = 0; i < gates.Length; i++)
            {
                // Gates number their rotation from 1, so the gate with RotatedEnvironmentIndex 1
                // opens at envirRotIndex 0. The other gates are only activated.
                if (gates[i].RotatedEnvironmentIndex - 1 == envirRotIndex) { gates[i].Open(); }
                else { gates[i].Activate(); }
            }
        }
        audioControl.OpenGatesSound();
    }

    public void OpenGatesAndPositionPlayer()
    {
        if (!rotatedEnvironment)
        {
            foreach (Gate g in gates)
            {
                // Only the gates accepted by utility.CompareCurrentSceneIndex place the character
                // at their position and hold it in waiting mode. The rest simply open.
                if (utility.CompareCurrentSceneIndex(g.nextSceneIndexPublic))  
                {
                    g.OpenAndPutInWaitingMode(currentPlayerChar.transform);
                    currentPlayerChar.SetPosition(g.transform.position);
                }
                else { g.Open(); }
            }

            //for more than one gate - point at each open gate in turn by fading
            if (gates.Length > 1)
            {
                multipleGatesOpen = true;
                gatesVisibilityTimer = 0f;
                gatesVisibilityIndex = 0;
                for (int i = 0; i < gates.Length; i++)
                {
                    bool visible = (i == gatesVisibilityIndex) ? true : false;
                    gates[i].SpritesVisibility(visible);
                }
            }
        }
        else
        {
            //if environment is rotating, only gate with index-1=current environment rotation index is open
            for (int i = 0; i < gates.Length; i++)
            {
                if(utility.CompareCurrentSceneIndex(gates[i].nextSceneIndexPublic))
                {
                    // The environment snaps straight to this gate's rotation, with no animation,
                    // so the player arrives facing the side that holds the matching gate.
                    envirRotIndex = gates[i].RotatedEnvironmentIndex - 1;
                    environmentPivot.transform.rotation = environmentRotations[envirRotIndex];
                    EnvironmentRotationCollidersSwitch();
                    gates[i].OpenAndPutInWaitingMode(currentPlayerChar.transform);
                    currentPlayerChar.SetPosition(gates[i].transform.position);
                }
                else { gates[i].Activate(); }
            }
        }
    }

    public bool BossTasksComplete()
    {
        if (utility.BossTasksListFull()) { return true; }
        return false;
    }

    public void ContinueWithGatesOpen()
    {
        OpenGates();
        ContinuePlaying();
    }

    public void ContinueAndStartFight()
    {
        ContinuePlaying();
        audioControl.SpecialMusicStart(specialMusic, specialMusicLooped);
    }

    public void CloseBossComic()
    {
        audioControl.SpecialMusicStop(specialMusic);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void DialogueBegins()
    {
        gameState = State.Talk;
        currentPlayerChar.SwitchCanMove(false);
        currentPlayerChar.SwitchPhysics(false);
    }

    /// <summary>
    /// A timeScale of 0 freezes Update's rotation and gate cycling and any WaitForSeconds in the
    /// coroutines until UnsetMenuState sets it back to 1.
    /// </summary>
    public void SetMenuState()
    {
        gameState = State.Menu;
        Time.timeScale = 0;
        currentPlayerChar.SwitchCanMove(false);
    }

    public void UnsetMenuState()
    {
        // An active dialogue goes back to talking; otherwise, after a dialogue has ended too, play
        // resumes.
        if (utility.CurrentDialogue!=null && utility.CurrentDialogue.IsActive)
        {
            gameState = State.Talk; Time.timeScale = 1f;
        }
        else { gameState = State.Play; Time.timeScale = 1f; currentPlayerChar.SwitchCanMove(true); }
    }

    /// <summary>
    /// The first wait uses scaled time and the second real time. The scene is then reloaded by
    /// name, and the player's health is reset first.
    /// </summary>
    IEnumerator GameOverProcedures()
    {
        gameState = State.GameOver;

        audioControl.background.Stop();
        audioControl.music.Stop();

        yield return new WaitForSeconds(4f);

        iFace.GameOverProcedures();

        audioControl.player.clip = audioControl.gameOverClip;
        audioControl.player.Play();

        yield return new WaitForSecondsRealtime(4f);

        utility.ResetPlayerHealth();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GameOver() { StartCoroutine(GameOverProcedures()); }

    public void GameEvaluation()
    {
        // Stops every coroutine on this component, for example a pending game over or code
        // attempt, so none of them can reload a scene after the evaluation has started.
        StopAllCoroutines();
        currentPlayerChar.SwitchCanMove(false);
        audioControl.music.Stop();
        audioControl.background.Stop();
        audioControl.player.Stop();
        audioControl.effects.Stop();
        StartCoroutine(GameEvaluationProcedures());
    }

    IEnumerator GameEvaluationProcedures()
    {
        yield return new WaitForSeconds(0.5f);

        audioControl.effects.clip = audioControl.fanfareClip;
        audioControl.effects.Play();

        // The final comic index comes from utility and is handed to the interface.
        iFace.Evaluation(utility.FinalComicIndex());

        yield return new WaitForSeconds(10f);
        //back to start menu
        SceneManager.LoadScene(0);
    }

    public void SpringsOnGroundIconSwitch(bool _trueOrNot)
    {
        iFace.SpringsIconSwitch(_trueOrNot);
    }

    /// <summary>
    /// Stores the gate first, because CodeAttemptResultProcedures later reports the result to
    /// whatever gate is stored at that time.
    /// </summary>
    public void CodeAttempt(Gate _gateBeingUncoded) { gateBeingUncoded = _gateBeingUncoded; StartCoroutine(CodeAttemptProcedures()); }

    IEnumerator CodeAttemptProcedures()
    {
        gameState = State.TimeStopped;
        Time.timeScale = 0;

        // Real-time wait, since a scaled WaitForSeconds would never finish while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);

        currentPlayerChar.EnableInputsForCode();
        utility.StartCodeInputAttempt();
        iFace.StartCodeInputAttempt();
    }

    /// <summary>
    /// Raised by utility through GrandmaCodeMatchingResult. The result is shown for one real
    /// second, then time restarts and the gate handles the outcome.
    /// </summary>
    public void CodeAttemptResult(bool _codeResult) { StartCoroutine(CodeAttemptResultProcedures(_codeResult)); }

    IEnumerator CodeAttemptResultProcedures(bool _codeResult)
    {
        iFace.ShowCodeAttempthResult(_codeResult);

        yield return new WaitForSecondsRealtime(1.0f);

        gameState = State.Play;
        Time.timeScale = 1;
        currentPlayerChar.DisableInputsForCode();
        iFace.DestroyFightFinishUI();
        gateBeingUncoded.UncodingResultProcedure(_codeResult, currentPlayerChar.transform);
    }

    public void StartFinalFight()
    { 
        // Requires a Battle component on the same GameObject.
        GetComponent<Battle>().SetPhase_Thorn();
        ContinuePlaying();
        audioControl.music.clip = specialMusic;
        audioControl.music.Play();
    }

    /// <summary>
    /// Applies the stored volumes first, then settles the music. Playing music is stopped when
    /// withoutGeneralMusic is set and otherwise handed to StartGeneralMusic. Any old background
    /// noise is stopped before this scene's clip, if one is set, starts.
    /// </summary>
    void StartAudio()
    {
        audioControl.SetMusicVolume(utility.GetMusicVolume());
        audioControl.SetEffectsVolume(utility.GetEffectsVolume());
        if (audioControl.music.isPlaying) 
        { 
            if(withoutGeneralMusic)audioControl.music.Stop(); 
            else audioControl.StartGeneralMusic();
        }
        if (audioControl.background.isPlaying) { audioControl.background.Stop(); }
        if (backgroundNoise != null) { audioControl.BackgroundNoiseStart(backgroundNoise); }
    }

    /// <summary>
    /// Marks the SceneInfo asset as visited, so the next time the scene loads it takes the visited
    /// branch of GameStartProcedures.
    /// </summary>
    public void LeavingSceneProcedure()
    {
        utility.SetPreviousSceneIndex(SceneManager.GetActiveScene().buildIndex);
        sceneAdditionalInfo.MarkVisitedOrNot(true);
        audioControl.BackgroundNoiseStop();
    }

    //ROTATION
    void EnvironmentRotation(InputAction.CallbackContext _context)
    {
        // Presses are ignored while a turn is running or when no pivot is assigned.
        if (environmentPivot != null && !envirCurrentlyRotating)
        {
            foreach (PlayerChar p in playerCharList)
            {
                p.SwitchSpriteAndPhysics(false);
            }

            // Disables every collider under the pivot during the turn; Update re-enables only the
            // matching child's colliders when the turn ends.
            foreach (Collider2D c in environmentPivot.GetComponentsInChildren<Collider2D>()) { c.enabled = false; }
            envirRotIndex++;
            // Wraps 3 back to 0, so four presses bring the environment back to its start.
            if (envirRotIndex >= 4) { envirRotIndex = 0; }
            envirCurrentlyRotating = true;    
        }
    }

    /// <summary>
    /// Assumes the pivot's first four children stand for rotation indices 0 to 3. Only the child
    /// whose index equals envirRotIndex keeps its colliders enabled.
    /// </summary>
    void EnvironmentRotationCollidersSwitch()
    {
        for(int i=0; i<4; i++)
        {
            Collider2D[] childColliders = environmentPivot.transform.GetChild(i).gameObject.GetComponentsInChildren<Collider2D>();

            bool enabled = (i == envirRotIndex) ? true : false;

            foreach (Collider2D c in childColliders) { c.enabled = enabled; }
        }
    }

    //MULTIPLICITY ABILITY
    public void PlayerCharactersChangeCurrent(InputAction.CallbackContext _context)
    {
        //more then one - another player character is being selected
        if (playerCharList.Count > 1)
        {
            // Cycles in list order. With three characters and the current one at index 2, the next
            // press selects index 0.
            int index = playerCharList.IndexOf(currentPlayerChar);
            index++;
            if (index >= playerCharList.Count) { index = 0; }
            currentPlayerChar = playerCharList[index];
            PlayerCharactersInputsAndCameraSwitch();
        }
    }

    /// <summary>
    /// Only the current character receives general input and the current flag. The camera is then
    /// set to follow it.
    /// </summary>
    public void PlayerCharactersInputsAndCameraSwitch()
    {
        foreach (PlayerChar p in playerCharList)
        {
            if (p == currentPlayerChar)
            {
                p.EnableInputsGeneral();
                p.IsCurrentSwitch(true);
            }
            else
            {
                p.DisableInputsGeneral();
                p.IsCurrentSwitch(false);
            }
        }
        camCtrl.SetNewTransformToFollow(currentPlayerChar.transform);
    }

    public void AddPlayerCharacterToList(PlayerChar _playerChar)
    {
        //after attracting, player adds yourself to the list of character that player controlled at the moment
        playerCharList.Add(_playerChar);
        // The added character becomes current and can move, but inputs and camera are not switched
        // here.
        currentPlayerChar = _playerChar;
        currentPlayerChar.SwitchCanMove(true);
        currentPlayerChar.SwitchSpriteAndPhysics(true);
    }

    void SetPlayerCharactersList()
    {
        // Order follows FindGameObjectsWithTag, and the first object found becomes current. Each
        // character starts frozen and hidden until GameStartProcedures releases them.
        GameObject[] charAssets = GameObject.FindGameObjectsWithTag("Player");
        playerCharList = new List<PlayerChar>();

        for (int i = 0; i < charAssets.Length; i++)
        {
            playerCharList.Add(charAssets[i].GetComponent<PlayerChar>());
            playerCharList[i].SwitchCanMove(false);
            playerCharList[i].SwitchSpriteAndPhysics(false);
        }

        currentPlayerChar = playerCharList[0];
    }

    void SetStartPanel()
    {
        string _text;
        if (sceneAdditionalInfo.StartScenePanelText.Length!=0) 
        {
            // Random.Range with integer bounds excludes the upper bound, so any entry can be
            // picked. An empty array falls back to "Get ready".
            _text = sceneAdditionalInfo.StartScenePanelText[Random.Range(0, sceneAdditionalInfo.StartScenePanelText.Length)];
        }
        else
        {
            _text = "Get ready";
        }

        if (sceneAdditionalInfo.StartScenePanelPic!=null) 
        {
            iFace.StartScenePanelShow(_text, sceneAdditionalInfo.StartScenePanelPic);
        }
        else { iFace.StartScenePanelShow(_text); }     
    }

    public int CurrentSceneIndex()
    { return SceneManager.GetActiveScene().buildIndex; }
}
