/*
 * Moves a camera pivot toward the object tagged Player in fixed steps, with the camera itself held
 * as the pivot's first child. Each physics step, the target x and y are clamped to the limit pair
 * chosen by proximityIndex on each enabled axis. The target z follows the player's z times
 * zMultiplier and is capped above by maxZ. Other code can swap the followed transform, the limits,
 * the index and the zoom. It can also snap the pivot with SetStartingPosition, or slide the child
 * camera sideways with StartOffsettingCamera, which needs Start to have run so that cam is
 * assigned.
 */
using UnityEngine;

public class CamCtrl : MonoBehaviour
{
    [SerializeField]
    private bool isMovingHorizontally;
    [SerializeField]
    private bool isMovingVertically;
    [Header("speed of the camera following the player")]
    [Space(15)]
    [SerializeField]
    private float camSpeed;
    [Header(" Horizontal limits")]
    [Space(15)]
    [SerializeField]
    private Vector2[] horizLimits;
    [Header(" Vertical limits")]
    [Space(15)]
    [SerializeField]
    private Vector2[] vertLimits;
    [Header(" Maximum zoom")]
    [Space(15)]
    [SerializeField]
    private float maxZ;
    [Header("If left zero it will be 1. No adjustment")]
    [SerializeField]
    private float zMultiplier;



    private Transform transformToFollow;
    private Camera cam;
    private Vector3 camPivPositionTemp;
    private int proximityIndex;
    private Vector3 savedLastPivotPosition;
    private Vector3 savedLastCameraPosition;
    private bool cameraOffsetting;
    private Vector3 cameraOffset;



    public Camera Cam
    {
        get { return cam; }
    }



    private void Awake()
    {
        // These checks only log a message; they do not turn the axis off.
        if (isMovingHorizontally && horizLimits.Length < 1)
        { Debug.Log("Horizontal limits for camera are NOT set up! "); }
        if (isMovingVertically && vertLimits.Length < 1)
        { Debug.Log("Vertical limits for camera are NOT set up! "); }
    }
    private void Start()
    {
        cam = transform.GetChild(0).GetComponent<Camera>();
        camPivPositionTemp = transform.position;
        transformToFollow = GameObject.FindGameObjectWithTag("Player").transform;
        // Zero is read as no adjustment. The replacement happens only here, once; SetZMultiplier
        // later stores any value as given, zero included.
        if (zMultiplier == 0)
        { zMultiplier = 1; }
    }
    private void FixedUpdate()
    {
        if (SceneControl.GameState != State.Menu)
        {
            camPivPositionTemp.z = (transformToFollow.position.z * zMultiplier);
            // This is only an upper cap. Example: a player z of -20 with zMultiplier 0.5 gives
            // -10, and with maxZ at -12 that becomes -12.
            if (camPivPositionTemp.z > maxZ)
            { camPivPositionTemp.z = maxZ; }
            if (isMovingHorizontally)
            { camPivPositionTemp.x = Mathf.Clamp(transformToFollow.position.x, horizLimits[proximityIndex].x, horizLimits[proximityIndex].y); }
            if (isMovingVertically)
            { camPivPositionTemp.y = Mathf.Clamp(transformToFollow.position.y, vertLimits[proximityIndex].x, vertLimits[proximityIndex].y); }
            // MoveTowards limits each step to camSpeed times the fixed step. With camSpeed 10 and
            // a 0.02 s step, the pivot moves at most 0.2 units per physics frame.
            transform.position = Vector3.MoveTowards(transform.position, camPivPositionTemp, camSpeed * Time.fixedDeltaTime);

            if (cameraOffsetting)
            {
                cam.transform.localPosition = Vector3.MoveTowards(cam.transform.localPosition, cameraOffset, 6 * Time.fixedDeltaTime);
                // MoveTowards lands exactly on the target once the target is within one step, so
                // this equality test ends the slide.
                if (cam.transform.localPosition == cameraOffset)
                { cameraOffsetting = false; }
            }
        }
    }



    /// <summary>
    /// Places the pivot at once with no smoothing. Unlike FixedUpdate, z is taken from _position
    /// directly without zMultiplier, and y is not clamped. A disabled axis keeps the pivot's
    /// current value.
    /// </summary>
    public void SetStartingPosition(Vector3 _position, int _index)
    {
        camPivPositionTemp.z = _position.z;
        if (camPivPositionTemp.z > maxZ)
        { camPivPositionTemp.z = maxZ; }
        proximityIndex = _index;
        if (isMovingHorizontally)
        { camPivPositionTemp.x = Mathf.Clamp(_position.x, horizLimits[proximityIndex].x, horizLimits[proximityIndex].y); }
        else
        { camPivPositionTemp.x = transform.position.x; }
        if (isMovingVertically)
        { camPivPositionTemp.y = _position.y; }
        else
        { camPivPositionTemp.y = transform.position.y; }
        transform.position = camPivPositionTemp;
    }
    public void SetNewTransformToFollow(Transform _transform)
    {
        transformToFollow = _transform;
    }
    public void SetVerticalLimits(int _proximityIndex, float _min, float _max)
    {
        vertLimits[_proximityIndex].x = _min;
        vertLimits[_proximityIndex].y = _max;
    }
    public void SetHorizontalLimits(int _proximityIndex, float _min, float _max)
    {
        horizLimits[_proximityIndex].x = _min;
        horizLimits[_proximityIndex].y = _max;
    }
    public void SetMaxZ(float _maxZ)
    {
        maxZ = _maxZ;
    }
    public void SetZMultiplier(float _zMultiplier)
    {
        zMultiplier = _zMultiplier;
    }
    public void SetProximityIndex(int _index)
    {
        proximityIndex = _index;
    }
    public void StartOffsettingCamera(float _camOffsetX)
    {
        cameraOffsetting = true;
        // Only the local x target changes; y and z keep their current local values.
        cameraOffset = new Vector3(_camOffsetX, cam.transform.localPosition.y, cam.transform.localPosition.z);
    }
}
