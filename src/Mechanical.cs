/*
 * Moves a two-part mechanism: while a Player-layer collider is on the platform (child 0), the
 * platform slides from platformExtremeY down to y 0 and the obstacle (child 1) moves from y 0 to
 * obstacleExtremeY; when the player leaves, both go back five times faster. Awake caches the
 * children and the detection box, Start puts both parts at rest and arms the opening targets, and
 * Update picks targets and moves both parts every frame. Reaching the bottom with isTask set calls
 * TaskCompletion on sceneControl.
 */
using UnityEngine;


public class Mechanical : MonoBehaviour
{
    [SerializeField] private SceneControl sceneControl;

    [SerializeField] private bool isTask;

    private Transform platform;
    private Transform obstacle;

    [SerializeField] private float platformExtremeY;
    [SerializeField] private float obstacleExtremeY;

    private Vector3 platformTargetPosition;
    private Vector3 obstacleTargetPosition;
    private float platformSpeed;
    private float obstacleSpeed;

    private bool isOpening;


    // BoxCast
    private RaycastHit2D platformRaycastHit;
    private Transform platformRaycastTransform;
    private Vector3 platformRaycastOffset;
    private Vector2 platformRaycastSize;
    LayerMask platformLayermask;


    private void Awake()
    {
        platform = transform.GetChild(0).transform;
        obstacle = transform.GetChild(1).transform;

        platformRaycastTransform = platform.GetChild(0).transform;
        // The box sits half the detector's local y scale above its position and is 90% of its
        // local x scale wide and 0.5 tall; local scale, not world size, sets these.
        platformRaycastOffset = new Vector3(0, platformRaycastTransform.localScale.y / 2, 0);
        platformRaycastSize = new Vector2(platformRaycastTransform.localScale.x * 0.9f, 0.5f);
        platformLayermask = LayerMask.GetMask("Player");
    }
    private void Start()
    {
        platform.transform.position = new Vector3(platform.transform.position.x, platformExtremeY, platform.transform.position.z);
        obstacle.transform.position = new Vector3(obstacle.transform.position.x, 0, obstacle.transform.position.z);

        SetTargetsForOpening();
    }
    private void Update()
    {
        if (PlayerCharOnPlatform())
        {
            if (isOpening)
            {
                platform.transform.position = Vector3.MoveTowards(platform.transform.position, platformTargetPosition, Time.deltaTime * platformSpeed);
                obstacle.transform.position = Vector3.MoveTowards(obstacle.transform.position, obstacleTargetPosition, Time.deltaTime * obstacleSpeed);

                // Vector3.MoveTowards returns the target exactly once the remaining distance fits
                // in one step, so this exact comparison is reached.
                if (platform.transform.position.y == 0)
                {
                    isOpening = false;

                    // Closing targets are armed now, so the else branch can carry both parts back
                    // as soon as the player steps off.
                    platformTargetPosition = new Vector3(platform.transform.position.x, platformExtremeY, platform.transform.position.z);
                    obstacleTargetPosition = new Vector3(obstacle.transform.position.x, 0, obstacle.transform.position.z);

                    platformSpeed = 5f;
                    obstacleSpeed = obstacleExtremeY / platformExtremeY * platformSpeed;

                    if (isTask)
                    {
                        sceneControl.TaskCompletion();
                    }

                }
            }
            else
            {
                // Player is on and nothing is opening: if the platform is anywhere other than 0,
                // for example caught mid-return, opening restarts from its current position at
                // speed 1.
                if (platform.transform.position.y != 0)
                {
                    isOpening = true;

                    SetTargetsForOpening();
                }
            }
        }
        else
        {
            if (isOpening)
            {
                isOpening = false;

                // Stepping off mid-descent swaps to closing targets at speed 5; movement resumes
                // on the next frame.
                SetTargetForClosing();
                return;
            }

            if (platform.transform.position.y != platformExtremeY)
            {
                platform.transform.position = Vector3.MoveTowards(platform.transform.position, platformTargetPosition, Time.deltaTime * platformSpeed);
                obstacle.transform.position = Vector3.MoveTowards(obstacle.transform.position, obstacleTargetPosition, Time.deltaTime * obstacleSpeed);
            }
        }
    }
    public bool PlayerCharOnPlatform()
    {
        // A zero-distance BoxCast acts as an overlap test of the box against the Player layer
        // only.
        platformRaycastHit = Physics2D.BoxCast(platformRaycastTransform.position + platformRaycastOffset, platformRaycastSize, 0f, Vector2.up, 0f, platformLayermask);

        if (platformRaycastHit.collider != null)
        {
            return true;
        }
        return false;
    }

    private void SetTargetsForOpening()
    {
        platformTargetPosition = new Vector3(platform.transform.position.x, 0, platform.transform.position.z);
        obstacleTargetPosition = new Vector3(obstacle.transform.position.x, obstacleExtremeY, obstacle.transform.position.z);

        platformSpeed = 1;
        // Example: platformExtremeY 2 and obstacleExtremeY 6 give obstacleSpeed 3, so the
        // platform's 2 units and the obstacle's 6 units both take 2 seconds.
        obstacleSpeed = obstacleExtremeY / platformExtremeY * platformSpeed;
    }
    private void SetTargetForClosing()
    {
        platformTargetPosition = new Vector3(platform.transform.position.x, platformExtremeY, platform.transform.position.z);
        obstacleTargetPosition = new Vector3(obstacle.transform.position.x, 0, obstacle.transform.position.z);

        platformSpeed = 5f;
        obstacleSpeed = obstacleExtremeY / platformExtremeY * platformSpeed;
    }
}
