/*
 * Runs the title screen. Start hides the video canvas, builds a hidden settings panel whose
 * sliders set music and effects volume, and resets all progress in Utility. StartVideo shows and
 * plays the intro video, and reaching its end through loopPointReached loads scene 1. Explore mode
 * instead marks every scene visited, records every boss task as not killed, and loads scene 1
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class Introduction : MonoBehaviour
{
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private Canvas canvas;
    [Space]
    [Header("Video canvas group")]
    [SerializeField]
    private CanvasGroup videoCanvas;
    [SerializeField]
    private GameObject settingsPrefab;

    //references
    private VideoPlayer videoPlayer;
    private GameObject settingsGameObject;
    private AudioControl audioControl;

    private void Awake()
    {
        // The VideoPlayer must sit on this same object, since OnEnable subscribes to it right
        // after Awake.
        videoPlayer = GetComponent<VideoPlayer>();
    }
    private void OnEnable()
    {
        videoPlayer.loopPointReached += StartGame;
    }

    private void OnDisable()
    {
        videoPlayer.loopPointReached -= StartGame;
    }
    void Start()
    {
        audioControl = AudioControl.instance;
        videoCanvas.alpha = 0f;
        videoCanvas.blocksRaycasts = false;
        CreateSettingsObject();
        // Progress is reset each time this scene starts, before any start button can be pressed.
        ResetPlayerAndScenes();
    }


    void Update()
    {

    }
    public void StartVideo()
    {
        videoCanvas.alpha = 1f;
        videoCanvas.blocksRaycasts = true;
        videoPlayer.Play();
    }

    public void StartGame(VideoPlayer _vidPlr)
    {
        // Loads build index 1 whichever player raised the event.
        SceneManager.LoadScene(1);
    }

    private void CreateSettingsObject()
    {
        settingsGameObject = Instantiate(settingsPrefab, canvas.transform);
        Transform settingsTransform = settingsGameObject.transform;
        settingsTransform.GetChild(0).GetComponent<Slider>().onValueChanged.AddListener(SliderMusicVolume);
        settingsTransform.GetChild(1).GetComponent<Slider>().onValueChanged.AddListener(SliderEffectsVolume);
        settingsTransform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => ExitSettings());
        // Listeners are attached first, then the panel stays hidden until LoadSettingsButton.
        ExitSettings();
    }

    private void SliderMusicVolume(float _volume)
    {
        audioControl.SetMusicVolume(_volume);
        utility.SetMusicVolume(_volume);
    }

    public void SliderEffectsVolume(float _volume)
    {
        audioControl.SetEffectsVolume(_volume);
        utility.SetEffectsVolume(_volume);
    }

    public void LoadSettingsButton()
    {
        settingsGameObject.SetActive(true);
    }

    public void ExitSettings()
    {
        settingsGameObject.SetActive(false);
    }

    public void StartExploreModeButton()
    {
        utility.MarkAllScenesVisitedOrNot(true);
        // Passes false as the kill flag for each boss task index from 0 up to NumberOfBossTasks
        // minus 1.
        for (int i = 0; i < utility.NumberOfBossTasks; i++)
        {
            utility.AddBossTaskToList(i, false);
        }
        SceneManager.LoadScene(1);
    }

    public void ResetPlayerAndScenes()
    {
        utility.ResetAll();
    }

    public void QuitButton()
    {
        Application.Quit();
    }
}
