using UnityEngine;

// Controls boss enemy (in the moment of writing this script - Lesovik)
public class Boss : MonoBehaviour
{
    [SerializeField]
    private GameObject deadEnemyPrefab;
    [SerializeField]
    private SceneControl sceneControl;

    [SerializeField]
    private Utility utility;

    [SerializeField]
    [Range(00.01f, 1f)]
    [Header("Amount of damage caused by one hit of the player character")]
    private float damageCausedByPlayer;

    [Space]
    [Header("Sounds. Look at audioControl list of sounds")]
    [SerializeField]
    private int idleSoundIndex;
    [SerializeField]
    private int damageSoundIndex;
    [SerializeField]
    private int destructionSoundIndex;
    [SerializeField]
    private int attack01SoundIndex;
    [SerializeField]
    private int attack02SoundIndex;

    // Hint that triggers when the boss is defeated
    [SerializeField]
    private Hint hintAfterDesctruction;    

    private Health health;

    private Animator animtr;    

    private Collider2D healthCollider;

    // Sprites
    private SpriteRenderer spriteRend;

    // Audio
    private AudioControl audioControl;

    // When player hits an enemy, it changes color for a fraction of a second
    // So that it's easier to tell, which trajectory of attacks to choose
    private bool hitByPlayer;
    private float recoveryTimeAfterHit;

    private void Awake()
    {
        health = GetComponent<Health>();
    }

    private void OnEnable()
    {
        utility.DialogueBegins += StartTalking;
        utility.StartFight += FightInitialAnimation;
        utility.CloseBossComic += FightEnd;
        health.LoweredCall += Damage;
    }

    private void OnDisable()
    {
        utility.DialogueBegins -= StartTalking;
        utility.StartFight -= FightInitialAnimation;
        utility.CloseBossComic -= FightEnd;
        health.LoweredCall -= Damage;
    }

    void Start()
    {
        spriteRend = GetComponent<SpriteRenderer>();
        audioControl = AudioControl.instance;

        animtr = GetComponent<Animator>();       

        healthCollider = gameObject.GetComponent<Collider2D>();
        // The collider stays off until the fight starts, so hits before then do not count.
        healthCollider.enabled = false;

        hitByPlayer = false;
        recoveryTimeAfterHit = 0.3f;

        animtr.SetFloat("moveValue", 0f);

        // -1 means no idle sound for this boss.
        if(idleSoundIndex != -1)
        {
            audioControl.boss.clip = audioControl.bossSounds[idleSoundIndex];
            audioControl.boss.loop = true;
            audioControl.boss.Play();
        }
    }

    private void Update()
    {
        if(hitByPlayer)
        {
            recoveryTimeAfterHit -= Time.deltaTime;

            // Black is reapplied each frame of the 0.3 second window, then white restores the
            // sprite and hits are accepted again.
            spriteRend.color = Color.black;
            
            if (recoveryTimeAfterHit <= 0)
            {
                spriteRend.color = Color.white;
                hitByPlayer = false;
                recoveryTimeAfterHit = 0.3f;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Axe"))
        {
            // Hits during the recovery window are ignored, so one swing cannot damage several
            // times.
            if (hitByPlayer == false)
            {
                health.Damage(damageCausedByPlayer);
                hitByPlayer = true;

                spriteRend.color = Color.black;

                // Spawn a sprite where the collision happened
                utility.SpawnHitSprite(_coll.ClosestPoint(transform.position), 1, health.Current);

                // Zero here means no damage sound, unlike the idle index that uses -1, so
                // bossSounds[0] can never be the damage sound.
                if(damageSoundIndex != 0)
                {
                    // Play hit sound
                    audioControl.boss.clip = audioControl.bossSounds[damageSoundIndex];
                    audioControl.boss.loop = false;
                    audioControl.boss.Play();
                }
            }
        }
    }

    private void Damage()
    {
        // Inform progress bar about boss's health amount
        utility.BossHealthUpdate(health.Current);
        
        // Adjust animation to damage degree
        SetAnimatorValue((health.Current - 1)*-1);

        // At or below 0.15 the fight stops short of zero, leaving FightEnd to decide kill or
        // spare.
        if (health.Current <= 0.15f)
        {
            sceneControl.TaskCompletion();

            healthCollider.enabled = false;

            // Stop playing animation
            animtr.speed = 0;

            // Destroy weapons (they're children of this game object)
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }

            if(audioControl.boss.isPlaying)
            {
                audioControl.boss.Stop();
            }
        }
    }

    // Killing the boss and spawning a prefab of an enemy without weapons and animations
    private void Killed()
    {
        // Make sprite invisible
        gameObject.GetComponent<SpriteRenderer>().color = Color.clear;

        healthCollider.enabled = false;
        audioControl.BossIsJustKilled();

        // Spawn a dead enemy
        SpawnDeadBoss();
    }

    private void SpawnDeadBoss()
    {
        // Spawn dead enemy prefab with the same scale and layer as the original enemy object        
        GameObject deadEnemy = Instantiate(deadEnemyPrefab, deadEnemyPrefab.transform.position, Quaternion.identity, transform.parent);
        deadEnemy.transform.localScale = transform.localScale;
        deadEnemy.layer = gameObject.layer;

        // Set the same sprite renderer values
        if (deadEnemy.GetComponent<SpriteRenderer>() != null)
        {
            SpriteRenderer rend = deadEnemy.GetComponent<SpriteRenderer>();
            rend.sortingLayerID = spriteRend.sortingLayerID;
            rend.sortingOrder = spriteRend.sortingOrder;
        }
    }

    private void FightInitialAnimation()
    {
        health.Maximize();
        utility.BossHealthUpdate(health.Current);

        healthCollider.enabled = true;

        // Initial animation to open a boss
        SetAnimatorValue(0.01f);
    }

    public void StartFightAnimations()
    {
        // Play idle animation
        SetAnimatorValue(0.02f);
    }

    // Triggered by Utility UI script when the dialogue begins
    private void StartTalking()
    {
        // Play idle animation
        SetAnimatorValue(0.005f);
    }

    // Set value for animator. This value corresponds with animation condition. So put here condition value or
    // something simmilar
    private void SetAnimatorValue (float _value)
    {
        float value;
        // The value is snapped to animator thresholds 0.02, 0.4 and 0.7; values at or below 0.02,
        // and exactly 0.4, pass through unchanged.
        if(_value > 0.02f && _value < 0.4f)
        {
            value = 0.02f;
        }
        else if(_value > 0.4 && _value < 0.7f)
        {
            value = 0.4f;
        }
        else if(_value > 0.7f)
        {
            value = 0.7f;
        }
        else
        {
            value = _value;
        }

        animtr.SetFloat("moveValue", value);
    }

    void Spared()
    {
        health.Maximize();
        utility.BossHealthUpdate(health.Current);

        SetAnimatorValue(0);

        // Resume playing animation
        animtr.speed = 1;
    }

    public void PlayAttackSound(int _index, bool _loopedOrNot)
    {
        audioControl.boss.clip = audioControl.bossSounds[_index];
        audioControl.boss.loop = _loopedOrNot;
        audioControl.boss.Play();
    }

    public void PlayAttackSoundA()
    {
        audioControl.boss.clip = audioControl.bossSounds[attack01SoundIndex];
        audioControl.boss.loop = false;
        audioControl.boss.Play();
    }

    public void PlayAttackSoundB()
    {
        audioControl.boss.clip = audioControl.bossSounds[attack02SoundIndex];
        audioControl.boss.loop = false;
        audioControl.boss.Play();
    }

    // When choice is made a boss fight ends and it's time to spawn something
    // So this has to be invoked
    public void FightEnd(bool _killedOrNot)
    {
        if(_killedOrNot)
        {
            // Trigger a Hint if it's determined (a boss can have no hints to trigger)
            if(hintAfterDesctruction != null)
            {
                hintAfterDesctruction.Trigger();
            }

            Killed();
            // -1 is sent to the health bar after a kill, unlike the 0 to 1 range used during the
            // fight.
            utility.BossHealthUpdate(-1f);
        }
        else
        {
            Spared();
        }
    }
}
