/*
 * Runs a falling object that stays frozen, with its body unsimulated and its colliders off, until
 * activated. When selfActivated is set, Update waits first for delay and then for timeInterval
 * before activating. Activation leaves a copy of this object in place and lets this one drop under
 * physics, and destructionTime later it is destroyed. Impacts with enough speed near the player
 * play fallSound on the shared effects source. The object's own AudioSource, if it has one,
 * follows effects volume changes.
 */
using UnityEngine;

public class Falling : MonoBehaviour
{
    [SerializeField]
    private float timeInterval;
    [SerializeField]
    private float delay;
    [SerializeField]
    private bool selfActivated;
    [SerializeField]
    private float destructionTime;
    [Header("If some other object is in the way of this Falling.\nThat object will be disabled upon activation of this Falling")]
    [SerializeField]
    private GameObject objectToDisable;
    [SerializeField]
    private AudioClip fallSound;



    private bool isActivated;
    private Rigidbody2D rigBody;
    private Collider2D[] colliders;
    /// <summary>
    /// Static, so every Falling instance shares this reference, which is reassigned in each Start.
    /// </summary>
    private static AudioControl audioControl;
    private AudioSource ownAudioSource;
    private float timer;
    private float destructionTimer;
    private float initialTimeInterval;
    private SceneControl sceneControl;
    private Transform playerCharTransform;



    public bool isActivatedPublic
    {
        get { return isActivated; }
    }



    private void Awake()
    {
        playerCharTransform = GameObject.FindGameObjectWithTag("Player").transform;
        sceneControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();
    }
    private void OnEnable()
    {
        sceneControl.EffectsVolumeChange += VolumeChange;
    }
    private void OnDisable()
    {
        sceneControl.EffectsVolumeChange -= VolumeChange;
    }
    private void Start()
    {
        audioControl = AudioControl.instance;
        if (GetComponent<AudioSource>() != null)
        { ownAudioSource = GetComponent<AudioSource>(); }
        timer = 0f;
        destructionTimer = 0f;
        isActivated = false;
        initialTimeInterval = timeInterval;
        rigBody = GetComponent<Rigidbody2D>();
        rigBody.simulated = false;
        colliders = GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders)
        { collider.enabled = false; }

    }


    private void Update()
    {
        if (selfActivated)
        {
            if (!isActivated)
            {
                // Reaching delay zeroes it and returns, so the interval count starts on the next
                // frame with a fresh timer.
                if (delay != 0)
                {
                    timer += Time.deltaTime;
                    if (timer >= delay)
                    {
                        delay = 0f;
                        timer = 0f;
                        return;
                    }
                }
                else
                {
                    timer += Time.deltaTime;

                    if (timer >= timeInterval)
                    {
                        timeInterval = initialTimeInterval; // only one of the timeIntervals will be used. They are exclusive
                        Activate();
                        isActivated = true;
                        return;
                    }
                }
            }
            else
            {
                destructionTimer += Time.deltaTime;
                if (destructionTimer >= destructionTime)
                { Destroy(gameObject); }
            }
        }
    }


    private void Activate()
    {
        // If the player object has been destroyed, activation does nothing.
        if (playerCharTransform != null)
        {
            // The clone is made before this body is simulated. Instantiate copies serialized
            // fields as they now stand, so delay is already zero in the copy, and it waits only
            // timeInterval before its own fall.
            Instantiate(gameObject);
            rigBody.simulated = true;
            foreach (Collider2D collider in colliders)
            { collider.enabled = true; }
            if (objectToDisable != null)
            { objectToDisable.SetActive(false); }
        }
    }
    private void OnCollisionEnter2D(Collision2D _coll)
    {
        if (playerCharTransform != null)
        {
            float distanceFromPlayerChar = Vector2.Distance(transform.position, playerCharTransform.position);
            // A sqrMagnitude above 3 means a speed above about 1.73 units per second. The sound
            // plays only within 40 units of the player.
            if (rigBody.linearVelocity.sqrMagnitude > 3f && distanceFromPlayerChar < 40f)
            {
                audioControl.effects.clip = fallSound;
                audioControl.effects.Play();
            }
        }
    }
    private void VolumeChange(float _volumeValue)
    {
        if (ownAudioSource != null)
        { ownAudioSource.volume = _volumeValue; }
    }
}
