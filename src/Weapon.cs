/*
 * Removes a spawned object after a set time or when a battle phase changes. Awake caches the
 * Animator, and Start uses the current animation length as the lifespan when none is set. Update
 * then destroys the object once that time passes, or once the Battle's phase differs from the one
 * recorded by AssignBattleManager. When the object has a parent, the whole parent object is
 * destroyed instead.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    private float lifeSpan;
    private float timer;
    private LesovikDamage lesovikDamage;
    private Animator animator;
    private Battle battleManager;
    private Battle.Phase phase;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // A lifeSpan of 0 means the length of the state playing on layer 0 is used instead.
        if(lifeSpan == 0){lifeSpan = animator.GetCurrentAnimatorStateInfo(0).length;}
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Reads battleManager every frame until the lifespan ends, so AssignBattleManager must run
        // before the first Update.
        timer += Time.deltaTime;
        if(timer >= lifeSpan)
        {
            if(transform.parent != null)
            {
                Object.Destroy(transform.parent.gameObject);
            }
            else
            {
                Object.Destroy(gameObject);
            }
        }
        else if(phase != battleManager.phasePublic)
        {
            if(transform.parent != null)
            {
                Object.Destroy(transform.parent.gameObject);
            }
            else
            {
                Object.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Records the phase current at assignment; any later phase change destroys the object on the
    /// next Update.
    /// </summary>
    public void AssignBattleManager(Battle _battleManager)
    {
        battleManager = _battleManager;
        phase = _battleManager.phasePublic;
    }

    /// <summary>
    /// Changes the playback speed and re-reads the state length. The timer is not reset, so time
    /// already elapsed counts toward the new lifespan.
    /// </summary>
    public void UpdateLifeSpan(float _multiplier)
    {
        animator.speed = _multiplier;
        lifeSpan = animator.GetCurrentAnimatorStateInfo(0).length;
    }

    /// <summary>
    /// Works like UpdateLifeSpan but also returns the new lifespan.
    /// </summary>
    public float AnimationLength(float _multiplier)
    {
        animator.speed = _multiplier;
        lifeSpan = animator.GetCurrentAnimatorStateInfo(0).length;
        return lifeSpan;
    }
}
