/*
 * Makes an object breakable by the player's axe. A trigger hit lowers its Health, and Health's
 * events drive the damage sound and the teardown on destruction. Awake must find Health and the
 * SceneControl tagged GameController before OnEnable subscribes to their events, and OnDisable
 * removes the same handlers. The object can loop a living sound on its own AudioSource, kept in
 * step with effects volume changes. On death it can leave a dead prefab behind and report a task.
 */
using UnityEngine;

public class Damageable : MonoBehaviour
{
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private bool isTask;
    [SerializeField]
    private GameObject deadPrefab;
    [Header("How much damage is caused by one hit of the player's axe")]
    [SerializeField]
    private float damageAmount;
    [Header("How long the dead prefab stays in the scene. 0 = forever")]
    [SerializeField]
    private float destructionCountdown;
    [Space(15)]
    [Header("Sounds")]
    [SerializeField]
    private AudioClip damageSound;
    [SerializeField]
    private AudioClip liveSound;



    private SceneControl levelControl;
    private Health health;
    private Animator animator;
    private bool beingHit;
    private float hitTimer;
    private AudioControl audioControl;
    private AudioSource ownAudioSource;


    private void Awake()
    {
        health = GetComponent<Health>();
        levelControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<SceneControl>();
    }
    private void OnEnable()
    {
        health.DestroyedCall += DestructionProcedure;
        health.LoweredCall += DamageProcedure;
        levelControl.EffectsVolumeChange += VolumeChange;
    }

    

    private void OnDisable()
    {
        health.DestroyedCall -= DestructionProcedure;
        health.LoweredCall -= DamageProcedure;
        levelControl.EffectsVolumeChange -= VolumeChange;
    }

    private void Start()
    {
        audioControl = AudioControl.instance;
        ownAudioSource = gameObject.AddComponent<AudioSource>();

        if (GetComponent<Animator>() != null)
        { 
            animator = GetComponent<Animator>();
            // Each instance animates at a random speed between 0.8 and 1.1, so identical objects
            // do not move in step.
            animator.speed = Random.Range(0.8f, 1.1f);
        }
        // Health starts full each time the object starts.
        health.Maximize();

        if (liveSound != null)
        {
            ownAudioSource.clip = liveSound;
            ownAudioSource.volume = utility.GetEffectsVolume();
            ownAudioSource.loop = true;
            ownAudioSource.Play();
        }
    }

    private void Update()
    {
        if (beingHit)
        {
            hitTimer += Time.deltaTime;
            // This is a cooldown: while beingHit is set, further axe contacts are ignored, so
            // damage lands at most once per 0.4 seconds.
            if (hitTimer >= 0.4f)
            {
                hitTimer = 0f;
                beingHit = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Axe") && !beingHit)
        {
            health.Damage(damageAmount);
            // The hit sprite is placed at the axe collider's closest point to this object in x and
            // y, at the axe's own z.
            utility.SpawnHitSprite(new Vector3(_coll.ClosestPoint(transform.position).x,
                _coll.ClosestPoint(transform.position).y, _coll.transform.position.z), 2, health.Current);
            beingHit = true;
        }
    }

    public void DamageProcedure()
    {
        if (damageSound != null)
        {
            audioControl.damageables.clip = damageSound;
            audioControl.damageables.loop = false;
            audioControl.damageables.Play();
        }
    }
    private void DestructionProcedure()
    {
        if (deadPrefab != null)
        { SpawnDesctructedObject(); }

        // Colliders and children go first, so nothing on this object can be hit again before the
        // deferred Destroy takes effect at the end of the frame.
        foreach (Collider2D collider in GetComponents<Collider2D>())
        { Destroy(collider); }

        for (int i = 0; i < transform.childCount; i++)
        { Destroy(transform.GetChild(i).gameObject); }

        if (liveSound != null)
        { Destroy(ownAudioSource); }

        audioControl.damageables.clip = damageSound;
        audioControl.damageables.loop = false;
        audioControl.damageables.Play();

        if (isTask)
        { levelControl.TaskCompletion(); }

        Destroy(gameObject);
    }
    private void SpawnDesctructedObject()
    {
        GameObject deadObject = Instantiate(deadPrefab, transform.position, transform.rotation, transform.parent);
        deadObject.transform.localScale = transform.localScale;

        if (deadObject.GetComponent<Rigidbody2D>() != null)
        { deadObject.GetComponent<Rigidbody2D>().excludeLayers = ~(1 << gameObject.layer); }

        SpriteRenderer thisSpriteRenderer;
        // Sorting is copied from this object's SpriteRenderer or, if it has none, from its first
        // child's. The dead prefab must carry its own SpriteRenderer.
        if (GetComponent<SpriteRenderer>() != null)
        { thisSpriteRenderer = GetComponent<SpriteRenderer>(); }
        else
        { thisSpriteRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>(); }

        SpriteRenderer deadObjectSpriteRenderer = deadObject.GetComponent<SpriteRenderer>();
        deadObjectSpriteRenderer.sortingLayerID = thisSpriteRenderer.sortingLayerID;
        deadObjectSpriteRenderer.sortingOrder = thisSpriteRenderer.sortingOrder;
        // A countdown of zero or less leaves the debris in the scene.
        if (destructionCountdown > 0f)
        { Destroy(deadObject, destructionCountdown); }

    }
    private void VolumeChange(float _volumeValue)
    {
        // Before Start, or after the living sound's source is destroyed, the field reads as null,
        // so the volume change is skipped.
        if (ownAudioSource != null)
        { ownAudioSource.volume = _volumeValue; }
    }
}
