/*
 * Controls a level exit whose child objects and 2D trigger collider stay hidden and disabled from
 * Awake until Open or Activate is called. A final-scene gate opens only once the scene controller
 * reports its boss tasks complete. When the player enters while passage is allowed, the gate
 * either asks the scene controller for a code attempt or runs its leaving procedure and loads the
 * next scene by build index. A failed attempt sent to UncodingResultProcedure blocks passage until
 * the player is 10 units away, and then Update reopens the gate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Gate : MonoBehaviour
{
    [SerializeField] private int nextSceneIndex;
    [SerializeField] private bool isForFinalScene;
    [SerializeField] private Hint hint;
    [SerializeField] private bool codeRequired;
    [Space]
    [Header("Mark in which rotation of the rotated environment sits the gate. \n Set it to index of environment rotation plus one.")]
    [SerializeField] private int rotatedEnvironmentIndex;
    private SceneControl sceneControl;
    private Collider2D colldr;
    /// <summary>
    /// Checked in OnTriggerEnter2D, so passage can be blocked even while the collider is enabled;
    /// set by Activate and OpenAfterWaiting, cleared by OpenAndPutInWaitingMode.
    /// </summary>
    private bool nextLevelAllowed;
    /// <summary>
    /// While true, Update checks the distance to playerTransform every frame.
    /// </summary>
    private bool waiting;
    private static AudioControl audioControl;
    private Transform playerTransform;
    private SpriteRenderer[] spriteRenderers;

    public int nextSceneIndexPublic { get { return nextSceneIndex; } }
    public bool isForFinalScenePublic { get { return isForFinalScene; } }
    public int RotatedEnvironmentIndex { get { return rotatedEnvironmentIndex; } }


    private void Awake()
    {
        sceneControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();
        if (sceneControl == null)
        {
            Debug.Log("the gate could not find the SceneController");
        }
        nextLevelAllowed = false;
        colldr = GetComponent<Collider2D>();
        // The renderers are cached before Deactivate hides the children, because
        // GetComponentsInChildren skips inactive objects by default.
        spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        Deactivate();
    }

    private void Start()
    {
        audioControl = AudioControl.instance;
    }

    private void Update()
    {
        // The player must walk 10 or more units away before the gate reopens, and must then
        // re-enter the trigger to use it.
        if (waiting && Vector3.Distance(transform.position, playerTransform.position) >= 10)
        {
            OpenAfterWaiting();
            waiting = false;
        }
    }


    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Player") && nextLevelAllowed)
        {
            // A code is asked for only when the scene controller's info says this scene has not
            // been visited.
            if (codeRequired && !sceneControl.SceneAdditionalInfo.Visited)
            {
                sceneControl.CodeAttempt(this);
            }
            else
            {
                sceneControl.LeavingSceneProcedure();
                SceneManager.LoadScene(nextSceneIndex);
            }
        }
    }

    public void UncodingResultProcedure(bool _result, Transform _transform)
    {
        if (_result == true)
        {
            sceneControl.LeavingSceneProcedure();
            SceneManager.LoadScene(nextSceneIndex);
        }
        else
        {
            OpenAndPutInWaitingMode(_transform);
        }
    }

    public void Open()
    {
        // Unlike Activate, this also enables the trigger collider; for a final-scene gate both
        // steps are skipped while boss tasks remain.
        if (isForFinalScene)
        {
            if (sceneControl.BossTasksComplete())
            {
                Activate();
                colldr.enabled = true;
            }
        }
        else
        {
            Activate();
            colldr.enabled = true;
        }
    }

    public void ColliderSwitch(bool _enabled)
    {
        colldr.enabled = _enabled;
    }

    public void Activate()
    {
        if (isForFinalScene)
        {
            if (sceneControl.BossTasksComplete())
            {
                nextLevelAllowed = true;
                VisiblitySwitch(true);
            }
        }
        else
        {
            nextLevelAllowed = true;
            VisiblitySwitch(true);
        }
    }

    public void Deactivate()
    {
        colldr.enabled = false;
        VisiblitySwitch(false);
    }

    /// <summary>
    /// Leaves the collider as it is but blocks passage until Update sees the given transform far
    /// enough away.
    /// </summary>
    public void OpenAndPutInWaitingMode(Transform _transform)
    {
        nextLevelAllowed = false;
        waiting = true;
        playerTransform = _transform;
    }

    private void OpenAfterWaiting()
    {
        nextLevelAllowed = true;
        colldr.enabled = true;
        VisiblitySwitch(true);
    }

    public void VisiblitySwitch(bool _onOrOff)
    {
        if (transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(_onOrOff);
            }
        }
    }

    public void SpritesFading()
    {
        foreach(SpriteRenderer renderr in spriteRenderers)
        {
            // Alpha moves toward zero by Time.deltaTime per call, so when this is called every
            // frame from full opacity a sprite is gone after about one second; RGB is kept.
            renderr.color = new Color(renderr.color.r, renderr.color.g, renderr.color.b, Mathf.MoveTowards(renderr.color.a, 0, Time.deltaTime));
        }
    }

    public void SpritesVisibility(bool _visibleOrNot)
    {
        float alpha = _visibleOrNot ? 1.0f : 0.0f;

        foreach (SpriteRenderer renderr in spriteRenderers)
        {
            renderr.color = new Color(renderr.color.r, renderr.color.g, renderr.color.b, alpha);
        }
    }
}
