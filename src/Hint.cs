/*
 * Shows a hint message held in the first child object at Start, when the player enters the trigger
 * or when Trigger is called, playing the child's "show" animation if it has an Animator. A
 * positive destructionTimer destroys the whole hint that many seconds after it is shown. With zero
 * the hint stays and is hidden again when the player leaves the trigger.
 */
using UnityEngine;

public class Hint : MonoBehaviour
{
    [SerializeField] private bool showStraightAway;
    [SerializeField]
    [Header("after how many seconds is the hint destroyed. \n If zero it is not destroyed only disabled upon collider exit")]
    private float destructionTimer;
    private Animator animator;
    private GameObject messageObj;


    void Start()
    {
        // The hint needs at least one child; the first one is taken as the message.
        messageObj = transform.GetChild(0).gameObject;
        if (messageObj.GetComponent<Animator>() != null)
        {
            animator = messageObj.GetComponent<Animator>();
        }
        if (showStraightAway)
        {
            messageObj.SetActive(true);
            if (animator != null)
            {
                animator.SetTrigger("show");
            }
            if (destructionTimer > 0)
            {
                Destroy(this.gameObject, destructionTimer);
            }
        }
        else
        {
            messageObj.SetActive(false);
        }
    }


    private void Update()
    {

    }

    public void Trigger()
    {
        messageObj.SetActive(true);
        if (animator != null)
        {
            animator.SetTrigger("show");
        }
        if (destructionTimer > 0)
        {
            Destroy(this.gameObject, destructionTimer);
        }
    }


    private void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.CompareTag("Player"))
        {
            messageObj.SetActive(true);
            if (animator != null)
            {
                animator.SetTrigger("show");
            }
            if (destructionTimer > 0)
            {
                Destroy(this.gameObject, destructionTimer);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D _coll)
    {
        // Only hints without a timer are hidden here; timed ones stay visible until destroyed.
        if (_coll.CompareTag("Player") && destructionTimer == 0)
        {
            messageObj.SetActive(false);
        }
    }
}
