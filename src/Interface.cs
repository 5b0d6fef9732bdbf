/*
 * Builds and drives the scene's UI from prefabs loaded out of Resources: a menu canvas, a gameplay
 * canvas with health bars and icons, a dialogue panel and, in scenes with comics, a comic image.
 * Awake finds every widget by child index and wires the buttons. OnEnable subscribes to Utility
 * events for player and boss health, code keys, generated code and hits, and Start fetches the
 * AudioControl singleton that the volume and menu handlers use. Dialogue advances by recursion:
 * each response button calls UpdateDialogueButtons with its own next index and instruction, which
 * clears the old buttons, runs the instruction and builds the next set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class Interface : MonoBehaviour
{
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private SceneControl sceneControl;
    private AudioControl audioControl;
    //Scene Status Panel
    public bool HintsDisplayed { 
        get { return hintsDisplayed; }
    }
    //Canvases
    private static Image playerHealthBar;
    private static Image bossHealthBar;
    private static Image springsIcon;
    private static Image lanternIcon;
    /// <summary>
    /// Half-transparent black used to dim the springs and lantern icons when they are unavailable.
    /// </summary>
    private Color inactiveIconColor;
    private CanvasGroup menuCanvasGroup;
    private CanvasGroup gamePlayCanvasGroup;
    private GameObject menuSettings;
    private GameObject menuCredits;
    //Dialogues
    private Comic comic;
    private bool isComicScene;
    private bool hintsDisplayed;
    private Transform dialogueParent;
    private GameObject dialogueResponsePrefab;
    private bool menuButtonsFadingIn;
    private GameObject introPicturePrefab;
    private GameObject introPicture;
    //Intro Panel
    private GameObject fightFinishPanelPrefab;
    private GameObject fightFinishPanel;
    private TextMeshProUGUI fightFinishPanelText;
    /// <summary>
    /// Latest code string from Utility's PieceOfCodeGenerated event; this class only stores it.
    /// </summary>
    private string generatedSecretCode;
    private bool generatedSecretCodeDisplayed;
    private GameObject comicsRawImage;
    //DamageableHealthBar
    private GameObject damageableHealthBar;
    private bool damageableHealthShown;
    /// <summary>
    /// Seconds the current damageable health bar has been visible during play; Update removes the
    /// bar at 1.4.
    /// </summary>
    private float damageableHealthTimer;
    /// <summary>
    /// Every Image in the damageable bar, faded together each frame in Update.
    /// </summary>
    private Image[] damageableHealthBarImages;
    private TextMeshPro codeHintText;
    private GameObject startScenePanel;

    private void Awake()
    {
        // All menu and gameplay UI depends on the SceneControl reference; without it only the
        // dialogue panel is created.
        if (sceneControl != null)
        {
            isComicScene = false;
            //Initiate menu canvas
            GameObject canvasGameObject = Instantiate(Resources.Load<GameObject>("menuCanvas"), this.transform);
            menuCanvasGroup = CreateCanvas(canvasGameObject);

            //settings and credits
            menuSettings = menuCanvasGroup.transform.GetChild(1).gameObject;
            // Each call flips the panel's active state. Running ButtonSettings before the
            // listeners are attached means the slider values it loads from Utility do not reach
            // the volume handlers, whose audioControl is still null until Start.
            ButtonSettings();
            menuCredits = menuCanvasGroup.transform.GetChild(2).gameObject;
            ButtonCredits();
        
            //Assign all the needed event listeners to buttons
            AssignListenersToMenuButtons();

            //Initiate Player HP Display Canvas
            GameObject playerHPCanvas = Instantiate(Resources.Load<GameObject>("gamePlayCanvas"), this.transform);
            gamePlayCanvasGroup = CreateCanvas(playerHPCanvas);
            // Gameplay canvas children: 0 is the player health image, 1 the boss bar holder with
            // the bar at its child 0, 2 the holder of the menu button, 3 the springs icon and 4
            // the lantern icon.
            gamePlayCanvasGroup.transform.GetChild(2).transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => ButtonDisplayMenu());
            playerHealthBar = gamePlayCanvasGroup.transform.GetChild(0).GetComponent<Image>();
            bossHealthBar = gamePlayCanvasGroup.transform.GetChild(1).transform.GetChild(0).GetComponent<Image>();
            springsIcon = gamePlayCanvasGroup.transform.GetChild(3).GetComponent<Image>();
            lanternIcon = gamePlayCanvasGroup.transform.GetChild(4).GetComponent<Image>();
            UpdatePlayerHealthBar(utility.PlayerHealth);
            // Passing -1 hides the boss bar holder until a real boss health value arrives.
            UpdateBossHealthBar(-1f);
            inactiveIconColor = new Color(0f, 0f, 0f, 0.5f);
            UpdateLanternIcon();

            // Both canvases start hidden; SetCanvasGroupsForPlay or ButtonDisplayMenu later reveal
            // one of them.
            HideCanvasGroup(menuCanvasGroup);
            HideCanvasGroup(gamePlayCanvasGroup);
        }
        else
        {
            Debug.Log("No SceneControl is referenced!");
        }

        //Comic UI Preparation
        if (sceneControl != null && sceneControl.SceneAdditionalInfo.WithComics)
        {
            // Created inactive. StartComic shows it and CloseComic destroys it, so StartComic
            // relies on a scene whose info enables comics.
            comicsRawImage = Instantiate(Resources.Load<GameObject>("ComicsRawImage"), this.transform);
            comicsRawImage.SetActive(false);
        }

        // The dialogue panel is built in every scene. The response prefab is only loaded here and
        // is instantiated once per response in UpdateDialogueButtons.
        dialogueParent = Instantiate(Resources.Load<GameObject>("DialogueParent"), this.transform).transform;
        dialogueParent.gameObject.SetActive(false);
        dialogueResponsePrefab = Resources.Load<GameObject>("DialogueResponsePrefab");
    }

    private void OnEnable()
    {
        // Each subscription is undone in OnDisable, so Utility stops calling into this object once
        // it is disabled or destroyed.
        if (!isComicScene)
        {
            utility.PlayerHealthUpdate += UpdatePlayerHealthBar;
            utility.CodeKeyInput += UpdateCodeKeyInput;
            utility.PieceOfCodeGenerated += StoreGeneratedSecretCode;
            utility.BossHealthUpdate += this.UpdateBossHealthBar;
            utility.SpawnHitSprite += SpawnHitImage;
        }
    }

    private void OnDisable()
    {
        if (!isComicScene)
        {
            utility.PlayerHealthUpdate -= UpdatePlayerHealthBar;
            utility.CodeKeyInput -= UpdateCodeKeyInput;
            utility.PieceOfCodeGenerated -= StoreGeneratedSecretCode;
            utility.BossHealthUpdate -= this.UpdateBossHealthBar;
            utility.SpawnHitSprite -= this.SpawnHitImage;
        }
    }

    private void Start()
    {
        // audioControl is only assigned here, so the volume sliders, ButtonPlay, ButtonDisplayMenu
        // and CloseComic rely on Start having run.
        audioControl = AudioControl.instance;
        damageableHealthTimer = 0f;
    }

    private void Update()
    {
        // The timer and fade advance only in Play state, so the bar stays frozen while the menu is
        // open.
        if (damageableHealthShown && SceneControl.GameState == State.Play)
        {
            damageableHealthTimer += Time.deltaTime;
            foreach (Image img in damageableHealthBarImages)
            {
                // Moves alpha a deltaTime fraction of the way toward zero each frame. At 60 fps
                // that removes about 1.7 percent of the remaining alpha per frame, so roughly a
                // quarter of the starting alpha is left when the bar is destroyed at 1.4 seconds.
                img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Lerp(img.color.a, 0.0f, Time.deltaTime));
            }
            // Counted from the latest spawn, because SpawnDamageableHealthBar resets the timer.
            if (damageableHealthTimer >= (1.2f + 0.2f))
            {
                DestroyDamageableHealthBar();
                damageableHealthTimer = 0f;
            }
        }
    }

    /// <summary>
    /// Returns the CanvasGroup already on the instantiated prefab; nothing new is created.
    /// </summary>
    private CanvasGroup CreateCanvas(GameObject _go)
    {
        return _go.GetComponent<CanvasGroup>();
    }

    private void AssignListenersToMenuButtons()
    {
        Transform tempCanvasTransform = menuCanvasGroup.transform;
        // music and effects volume slider event listeners
        tempCanvasTransform.GetChild(1).transform.GetChild(1).GetComponent<Slider>().onValueChanged.AddListener(SliderMusicVolume);
        tempCanvasTransform.GetChild(1).transform.GetChild(2).GetComponent<Slider>().onValueChanged.AddListener(SliderEffectsVolume);
        //Other buttons event listeners
        tempCanvasTransform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => ButtonPlay());
        tempCanvasTransform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => ButtonSettings());
        tempCanvasTransform.GetChild(5).GetComponent<Button>().onClick.AddListener(() => ButtonCredits());
        tempCanvasTransform.GetChild(6).GetComponent<Button>().onClick.AddListener(() => ButtonQuit());
    }

    public void UpdatePlayerHealthBar(float _amount)
    {
        // The value goes straight into fillAmount, which Unity clamps to the 0 to 1 range.
        playerHealthBar.fillAmount = _amount;
    }

    public void DisplayCanvasGroup(CanvasGroup _canvasGroup)
    {
        // Only the menu canvas updates hintsDisplayed; other groups only change alpha and raycast
        // blocking.
        if (_canvasGroup == menuCanvasGroup)
        {
            hintsDisplayed = true;
        }
        _canvasGroup.alpha = 1.0f;
        _canvasGroup.blocksRaycasts = true;
    }

    public void HideCanvasGroup(CanvasGroup _canvasGroup)
    {
        if (_canvasGroup == menuCanvasGroup)
        {
            hintsDisplayed = false;
        }
        _canvasGroup.alpha = 0f;
        _canvasGroup.blocksRaycasts = false;
    }

    //When clicked on either response buttons, update the game accordingly
    public void UpdateDialogueButtons(int _index, Response.Instruction _instr)
    {
        // The first call comes from outside this class. Each later call comes from a response
        // button built below and passes that response's next index and instruction.
        if (!dialogueParent.gameObject.activeInHierarchy)
        {
            dialogueParent.gameObject.SetActive(true);
        }

        // clean up buttons
        if (dialogueParent.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same and this
            // loop reaches every old button. Listeners are removed first so an old button fires
            // nothing before it is gone.
            for (int i = 0; i < dialogueParent.childCount; i++)
            {
                GameObject go = dialogueParent.GetChild(i).gameObject;
                go.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
                Destroy(go);
            }
        }

        // The instruction belongs to the response just clicked and runs before the next dialogue
        // step is built.
        switch (_instr)
        {
            case Response.Instruction.ContinuePlaying :
                utility.ContinuePlaying();
                break;
            case Response.Instruction.ContinueWithTaskCompletion:
                utility.ContinueWithTaskCompletion();
                break;
            case Response.Instruction.OpenGate:
                utility.EndsWithGateOpening();
                break;
            case Response.Instruction.StartFight:
                utility.StartFight();
                break;
            case Response.Instruction.KillBoss:
                CloseBossComic(true);
                break;
            case Response.Instruction.SaveBoss:
                CloseBossComic(false);
                break;
            case Response.Instruction.CloseComics:
                CloseComic();
                break;
            case Response.Instruction.StartFinalFight:
                sceneControl.StartFinalFight();
                break;
            case Response.Instruction.GameOver:
                comic.GameEnd();
                break;
            case Response.Instruction.None:
                break;
        }
        // Index 100 closes the dialogue panel after the instruction has run, instead of showing
        // another step.
        if (_index == 100)
        {
            dialogueParent.gameObject.SetActive(false);
            return;
        }

        utility.CurrentDialogue.PlayAnimation(_index);   //dialogue celebrating/panicking animation
        // Each dialogue index can place the response panel differently;
        // SetDialogueParentTransforms copies that layout onto the panel.
        SetDialogueParentTransforms(utility.CurrentDialogue.DialogueParentPosition(_index));

        //Display the responses(buttons) from the NPC and add them to response parent
        (dialogueParent.GetComponent<Image>()).enabled = true;
        Response[] responses = utility.CurrentDialogue.ResponseOfIndex(_index);
        // With no responses, no buttons are built and the comic is not advanced.
        if (responses.Length != 0)
        {
            for (int i = 0; i < responses.Length; i++)
            {
                // Declared inside the loop, so each button's lambda captures its own next index
                // and instruction rather than the last iteration's values.
                int _nextIndex = responses[i].NextIndex;
                //pick between the dialogue contents
                string responseStr = responses[i].Content[Random.Range(0, responses[i].Content.Length)];   

                //if the response dialogue is "", then hide the image
                if (responseStr == "") 
                {
                    (dialogueParent.GetComponent<Image>()).enabled = false; 
                }

                //Other instructions
                Response.Instruction instruction = responses[i].InstructionAfterConfirmation;

                GameObject newResponseButton = Instantiate(dialogueResponsePrefab, dialogueParent);
                // The text width is the panel width minus 120. For a panel 600 wide, each response
                // text box becomes 480 wide.
                float rightMargin = dialogueParent.GetComponent<RectTransform>().sizeDelta.x - (15f * 2 * 4);   //15f is buttons contentSizeFitter left right padding
                newResponseButton.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = responseStr;
                newResponseButton.transform.GetChild(1).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rightMargin);

                //the listener to the button click. 
                newResponseButton.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() => UpdateDialogueButtons(_nextIndex,instruction));
            }

            // The comic advances once per step, after all buttons are built.
            if (comic != null)
            {
                comic.ShowNextPicture(_index); // if current story scene then comic is always null
            }
        }
    }

    private void StoreGeneratedSecretCode(string _codeAsString)
    {
        generatedSecretCode = _codeAsString;
    }

    //Gameplay canvase behavior for scene change
    public void SetCanvasGroupsForPlay()
    {
        DisplayCanvasGroup(gamePlayCanvasGroup);
        HideCanvasGroup(menuCanvasGroup);
    }

    public void SetCanvasGroupsForComic()
    {
        HideCanvasGroup(menuCanvasGroup);
        HideCanvasGroup(gamePlayCanvasGroup);
    }

    //keeps track of the key input
    private void UpdateCodeKeyInput(Utility.Key _key)
    {
        // Each key name is appended after two spaces, so after two keys the text is two spaces,
        // the first name, two spaces and the second name. StartCodeInputAttempt must have created
        // the panel first.
        fightFinishPanelText.text = fightFinishPanelText.text + "  " + _key.ToString();
    }
    public void StartCodeInputAttempt()
    {
        // Each call instantiates a new panel and overwrites the references, so
        // DestroyFightFinishUI removes only the latest panel.
        fightFinishPanelPrefab = Resources.Load<GameObject>("CodeInputPanel");
        fightFinishPanel = Instantiate(fightFinishPanelPrefab, this.transform);
        fightFinishPanelText = fightFinishPanel.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        fightFinishPanelText.text = "";
    }
    public void DestroyFightFinishUI()
    {
        Destroy(fightFinishPanel);
    }

    public void ShowCodeAttempthResult(bool _result)
    {
        // Replaces the typed keys with the outcome message.
        if (_result)
        {
            fightFinishPanelText.text = "Success!";
        }
        else
        {
            fightFinishPanelText.text = "Wrong. Step away and come back again";
        }
    }

    //Changes the game state to play when click on play button
    public void ButtonPlay()
    {
        // The canvases switch on every press, but Menu state and the effects pause are only undone
        // when the game is in Menu state.
        SetCanvasGroupsForPlay();
        if (SceneControl.GameState == State.Menu)
        {
            sceneControl.UnsetMenuState();
            audioControl.UnpauseEffects();
        }
    }

    //Game Over Process
    public void GameOverProcedures()
    {
        Instantiate(Resources.Load<GameObject>("GameOver"), this.transform);
        // A damageable health bar that is showing is removed when the game over screen is
        // instantiated.
        if (damageableHealthShown)
        {
            DestroyDamageableHealthBar();
        }
    }

    //Changes the game state to Menu when click on menu button
    public void ButtonDisplayMenu()
    {
        // Nothing happens in Talk state. Otherwise the game enters Menu state, the gameplay canvas
        // is swapped for the menu, and effects stay paused until ButtonPlay.
        if (SceneControl.GameState != State.Talk)
        { 
            sceneControl.SetMenuState();
            HideCanvasGroup(gamePlayCanvasGroup);
            DisplayCanvasGroup(menuCanvasGroup);
            audioControl.PauseEffects();
        }
    }

    //Quit game if click on quit button
    public void ButtonQuit()
    {
        sceneControl.QuitGame();
    }
    
    //BossHealthBar
    public void UpdateBossHealthBar(float _number)
    {
        // -1 is the hide signal, as used in Awake; any other value is treated as a fill amount.
        if (_number == -1f)
        {
            bossHealthBar.gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }
        // Hiding the holder makes the bar inactive in the hierarchy, so the first value after a
        // hide reactivates the holder before filling.
        if (!bossHealthBar.gameObject.activeInHierarchy)
        {
            bossHealthBar.gameObject.transform.parent.gameObject.SetActive(true);
            bossHealthBar.fillAmount = _number;
            return;
        }
        bossHealthBar.fillAmount = _number;
    }

    //Hit Image spawned at the hit position
    void SpawnHitImage(Vector3 _position, int _type, float _healthAmaount)  // spawn a hit sprite where the damage/damaged happened
    {
        GameObject hitGO = Instantiate(Resources.Load<GameObject>("Hit"));
        hitGO.GetComponent<Hit>().SetProperties(_position, _type);
        // Holds a screen-space pixel position. It is then converted into this object's local rect
        // coordinates, and a null camera is the form used for screen space overlay canvases.
        Vector2 viewportPos = Camera.main.WorldToScreenPoint(_position);
        Vector2 rectTransPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetComponent<RectTransform>(), viewportPos, null, out rectTransPos);
        // Type 2 with at least 0.01 health replaces any existing bar with a new one at the hit
        // point, so only one damageable bar exists at a time.
        if (_type == 2 && _healthAmaount >= 0.01f)  // damaged entity is damageable such as plants
        {
            DestroyDamageableHealthBar();
            SpawnDamageableHealthBar(rectTransPos, _healthAmaount);
        }
    }


    void SpawnDamageableHealthBar(Vector2 _recTransPos, float _healthAmaount)
    {
        // Parented to this object so its anchoredPosition uses the same rect space as the
        // converted hit point.
        damageableHealthBar = Instantiate(Resources.Load<GameObject>("DamageableHealth"), this.transform);
        damageableHealthBarImages = damageableHealthBar.GetComponentsInChildren<Image>();
        // Child 0 is the fill image; a health value of 0.4 shows a 40 percent bar.
        damageableHealthBar.transform.GetChild(0).GetComponent<Image>().fillAmount = _healthAmaount;
        damageableHealthBar.GetComponent<RectTransform>().anchoredPosition = _recTransPos;
        // Resetting the timer and setting the flag let Update fade the new bar and remove it after
        // 1.4 seconds.
        damageableHealthTimer = 0f;
        damageableHealthShown = true;
    }

    void DestroyDamageableHealthBar()
    {
        // Every step is guarded, so calling this with no bar shown, as SpawnHitImage and
        // StartComic may, changes nothing.
        if (damageableHealthBar != null)
        {
            Destroy(damageableHealthBar);
        }
        if (damageableHealthBarImages != null)
        {
            damageableHealthBarImages = null;
        }
        if (damageableHealthShown)
        {
            damageableHealthShown = false;
        }
    }

    //Responses depend on which index the dialogue is at. Each should have a differetn rect transform for their parents
    void SetDialogueParentTransforms(RectTransform _rectTransform)
    {
        // Copies position, anchors, pivot and size from the given rect onto the panel; the source
        // rect is only read.
        RectTransform dialogueParentRectTransform = dialogueParent.GetComponent<RectTransform>();

        dialogueParentRectTransform.anchoredPosition = _rectTransform.anchoredPosition;
        dialogueParentRectTransform.anchorMax = _rectTransform.anchorMax;
        dialogueParentRectTransform.anchorMin = _rectTransform.anchorMin;
        dialogueParentRectTransform.pivot = _rectTransform.pivot;
        dialogueParentRectTransform.sizeDelta = _rectTransform.sizeDelta;
    }

    public void ButtonSettings()
    {
        // Opening settings reloads both sliders from Utility's stored volumes and closes credits.
        // Once listeners are attached, a changed slider value fires its handler, which writes the
        // same volume back to AudioControl and Utility.
        if (menuSettings.activeInHierarchy)
        {
            menuSettings.SetActive(false);
        }
        else
        {
            menuSettings.SetActive(true);
            SetMusicVolumeSliderValue(utility.GetMusicVolume());
            SetEffectsVolumeSliderValue(utility.GetEffectsVolume());
            if (menuCredits.activeInHierarchy)
            {
                menuCredits.SetActive(false);
            }
        }
    }

    public void ButtonCredits()
    {
        // Mirrors ButtonSettings, so these two methods never leave credits and settings open
        // together.
        if (menuCredits.activeInHierarchy)
        {
            menuCredits.SetActive(false);
        }
        else
        {
            menuCredits.SetActive(true);
            if (menuSettings.activeInHierarchy)
            {
                menuSettings.SetActive(false);
            }
        }
    }

    public void SliderMusicVolume(float _volume)
    {
        // Applied to the live audio and stored in Utility, which is where ButtonSettings later
        // reloads the slider value from.
        audioControl.SetMusicVolume(_volume);
        utility.SetMusicVolume(_volume);
    }

    public void SliderEffectsVolume(float _volume)
    {
        audioControl.SetEffectsVolume(_volume);
        utility.SetEffectsVolume(_volume);
        // Also forwarded to SceneControl's EffectsVolumeChange listeners when any are attached.
        if (sceneControl.EffectsVolumeChange != null) { sceneControl.EffectsVolumeChange(_volume); }
    }

    public void SetMusicVolumeSliderValue(float _value)
    {
        menuCanvasGroup.transform.GetChild(1).transform.GetChild(1).GetComponent<Slider>().value = _value;
    }

    public void SetEffectsVolumeSliderValue(float _value)
    {
        menuCanvasGroup.transform.GetChild(1).transform.GetChild(2).GetComponent<Slider>().value = _value;
    }

    public void Evaluation(int _index)
    {
        HideCanvasGroup(gamePlayCanvasGroup);
        GameObject newGO = Instantiate(Resources.Load<GameObject>("Evaluation"), this.transform);
        int childCount = newGO.transform.childCount;
        // Keeps only the child at _index active; an index outside the child range leaves every
        // child hidden.
        for (int i = 0; i < childCount; i++)
        {
            if (i != _index)
            {
                newGO.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    //When the player is kindof close to grandma's house, the secret code appears
    public void DisplayGrandmaCode()
    {
        // The hint text is created once, without a parent in this UI, and later calls only refresh
        // its text from Utility.
        if(codeHintText == null)
        {
            codeHintText = Instantiate(Resources.Load<GameObject>("codeHintText")).GetComponent<TextMeshPro>();
        }
        codeHintText.text = utility.CodeAsString();
    }

    //Lantern/Springs icon dealing with flickering when the player if they have the springs value or not
    public void SpringsIconSwitch(bool _activeOrNot)
    {
        // Full white when available, dimmed with inactiveIconColor otherwise.
        if (_activeOrNot)
        {
            springsIcon.color = Color.white;
        }
        else
        {
            springsIcon.color = inactiveIconColor;
        }
    }

    public void UpdateLanternIcon()
    {
        // Lit when Utility's lantern result is above zero.
        if (utility.ResultForLantern() > 0)
        {
            lanternIcon.color = Color.white;
        }
        else
        {
            lanternIcon.color = inactiveIconColor;
        }
    }
    
    public void StartComic(Comic _comic)
    {
        //When comic starts, destroy the damageableHealthBar which is the black void bar beside plants with integrity
        DestroyDamageableHealthBar();
        // Stored so UpdateDialogueButtons can advance the comic and CloseComic can destroy it.
        comic = _comic;
        comicsRawImage.SetActive(true);
    }

    //comic close trigger del. method assigned in SceneControl
    public void CloseComic()
    {
        // Resumes play, opens gates and restores full music volume before destroying the comic
        // image and the comic. Unity's null check treats the destroyed comic as null, so later
        // dialogue steps skip ShowNextPicture.
        sceneControl.ContinuePlaying();
        sceneControl.OpenGates();
        audioControl.MusicVolume(1.0f);
        Destroy(comicsRawImage.gameObject);
        Destroy(comic.gameObject);
    }

    public void CloseBossComic(bool _killOrNot)
    {
        // The boss outcome is recorded under the current scene index before the Utility and
        // SceneControl comic-closing calls. The lantern icon is refreshed after them, then
        // CloseComic resumes play.
        utility.AddBossTaskToList(sceneControl.CurrentSceneIndex(), _killOrNot);
        utility.CloseBossComic(_killOrNot);
        sceneControl.CloseBossComic();
        UpdateLanternIcon();
        CloseComic();
    }

    //This is in charge of the counter that gets generated when the player finishes stealing or watering task
    public void TaskCounter(string _text)
    {
        // Parented to this UI and destroyed after 1.5 seconds.
        GameObject taskCounter = Instantiate(Resources.Load<GameObject>("TaskCounter"), this.gameObject.transform);
        taskCounter.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _text;
        Destroy(taskCounter, 1.5f);
    }

    //this is in charge of the front video and image of the scene currently being displayed with corresponding title text
    public void StartScenePanelShow(string _text, Sprite _sprite)
    {
        // Each call overwrites startScenePanel; the panel starts its fade trigger and is destroyed
        // after 1 second.
        startScenePanel = Instantiate(Resources.Load<GameObject>("StartScenePanel"), this.gameObject.transform);
        startScenePanel.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _text;
        startScenePanel.GetComponent<Image>().sprite = _sprite;
        // Forces full opacity after the sprite is swapped in.
        startScenePanel.GetComponent<Image>().color = Color.white; //a bit scetchy since setting the sprite might make transparency gone
        startScenePanel.GetComponent<Animator>().SetTrigger("fade");
        Destroy(startScenePanel, 1f);
    }

    //used for scenes with videos
    public void StartScenePanelShow(string _text)
    {
        // Same as the sprite overload, but keeps the prefab's own image and colour.
        startScenePanel = Instantiate(Resources.Load<GameObject>("StartScenePanel"), this.gameObject.transform);
        startScenePanel.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _text;
        startScenePanel.GetComponent<Animator>().SetTrigger("fade");
        Destroy(startScenePanel, 1f);
    }

}
