/*
 * Holds a contact damage value and, for music-driven chasers, gates the animation and collider on
 * Utility's chase events. Such an enemy starts frozen with its collider off and subscribes to
 * ChaseSwitch. It also subscribes to StartFight when it is the object named Enemy_Chase_Start.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField]
    private float damageAmount;
    [SerializeField]
    private Utility utility;
    [SerializeField]
    private bool isChasingByMusic;



    private Animator animator;
    private float animMultiplier;
    private Collider2D colldr;



    public float DamageAmount
    {
        get { return damageAmount; }
    }



    private void OnEnable()
    {
        if (isChasingByMusic)
        {
            animator = GetComponent<Animator>();
            animMultiplier = 0;
            animator.SetFloat("multiplier", animMultiplier);
            colldr = GetComponent<Collider2D>();
            colldr.enabled = false;

            utility.ChaseSwitch += ChaseSwitch;
            if (gameObject.name == "Enemy_Chase_Start")
            { utility.StartFight += ChaseStart; }
        }
    }
    private void OnDisable()
    {
        if (isChasingByMusic)
        {
            utility.ChaseSwitch -= ChaseSwitch;
            if (gameObject.name == "Enemy_Chase_Start")
            { utility.StartFight -= ChaseStart; }
        }
    }

    private void Start()
    {

    }

    private void Update()
    {

    }



    private void ChaseSwitch()
    {
        // Toggles the animator multiplier between 0 and 1. The collider is turned on with the
        // first switch and stays on when the multiplier returns to 0.
        if (animMultiplier == 0)
        {
            animMultiplier = 1;
            colldr.enabled = true;
        }
        else
        {
            animMultiplier = 0;
        }
            
        animator.SetFloat("multiplier", animMultiplier);
    }
    private void ChaseStart()
    {
        // Unlike the toggle, this always sets the multiplier to 1.
        animMultiplier = 1f;
        animator.SetFloat("multiplier", animMultiplier);
        colldr.enabled = true;
    }
}
