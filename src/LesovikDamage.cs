/*
 * Registers axe hits on this object. A trigger contact with an Axe-tagged collider spawns a type 1
 * hit sprite at the axe point nearest the player and invokes the Hit delegate, then further hits
 * are ignored for hitPause seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LesovikDamage : MonoBehaviour
{
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private float hitPause;
    [SerializeField]
    private Battle battleControl;
    private float hitPauseTimer;
    private bool gettingHit;
    private Transform playerTransform;

    //delegates
    public delegate void HealthCall();
    public HealthCall Hit;

    void Awake()
    {
        hitPauseTimer = 0f;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Start()
    {
        // Overrides the inspector value with 0.5 seconds.
        hitPause = 0.5f;
    }

    void Update()
    {
        if (gettingHit)
        {
            hitPauseTimer += Time.deltaTime;
            if (hitPauseTimer >= hitPause)
            {
                gettingHit = false;
                hitPauseTimer = 0f;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.CompareTag("Axe"))
        {
            if (!gettingHit)
            {
                gettingHit = true;
                // Passes the battle's current health value along with the hit point.
                utility.SpawnHitSprite(_coll.ClosestPoint(playerTransform.position), 1, battleControl.LesovikHealthAmount);
                Hit();
            }
        }
    }
}
