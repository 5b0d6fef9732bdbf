/*
 * When followingWithEyes is set, turns the first two children of this object toward the current
 * player character each frame. It also passes animation triggers and speed to its Animator.
 */
using UnityEngine;

public class Follower : MonoBehaviour
{
    [Header("The eyes should be placed in the position as if they look up")]
    [SerializeField]
    private bool followingWithEyes;



    private Animator animator;
    private Transform[] eyeTransforms;



    private void Awake()
    {
        animator = GetComponent<Animator>();
        if (followingWithEyes)
        {
            eyeTransforms = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                eyeTransforms[i] = transform.GetChild(i).transform;
            }
        }
    }
    private void Start()
    {
        
    }

    private void Update()
    {
        if (SceneControl.CurrentPlayerChar != null && eyeTransforms != null)
        {
            foreach (Transform eyeTransform in eyeTransforms)
            {
                Transform target = SceneControl.CurrentPlayerChar.transform;

                // Atan2 of dx over dy measures the angle clockwise from straight up, and negating
                // it gives Unity's counterclockwise z rotation. Example: a target directly to the
                // right gives 90, so the eye turns -90 degrees to face right.
                float angle = Mathf.Atan2(target.position.x - eyeTransform.position.x, target.position.y - eyeTransform.position.y);
                float target_angle = -Mathf.Rad2Deg * angle;
                eyeTransform.rotation = Quaternion.Euler(0f, 0f, target_angle);
            }
        }
    }
    /// <summary>
    /// Needs followingWithEyes to be set, since eyeTransforms is only filled then.
    /// </summary>
    public void HideEyes()
    {
        foreach (Transform eyeTransform in eyeTransforms)
        {
            eyeTransform.gameObject.SetActive(false);
        }
    }
    public void ShowEyes()
    {
        foreach (Transform eyeTransform in eyeTransforms)
        {
            eyeTransform.gameObject.SetActive(true);
        }
    }
    public void SetAnimationTrigger(string _triggerName)
    {
        animator.SetTrigger(_triggerName);
    }
    public void SetAnimationSpeed(float _speed)
    {
        animator.speed = _speed;
    }
}
