/*
 * Orbits this camera around target in LateUpdate using one of three input branches chosen by the
 * touch and mouse flags: touch only, mouse only, or both. If neither flag is set, the camera is
 * not placed at all. Input is skipped while a UI object is selected or hoverUI is set, but the
 * camera is still placed from x, y and distance. Unlike a smoothed orbit, input writes the angles,
 * the distance and the target position directly. Start records the starting pose, and
 * InitializeCameraSettings restores it when a new target is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class CameraManager : MonoBehaviour
{
    private bool activeCamera = true;

    public bool touch;
    public bool mouse;
    public bool hoverUI;
    public Transform target;

    public float distance = 10.0f;
    public float xSpeed = 100.0f;
    public float ySpeed = 100.0f;
    public float xSpeedPan = 100.0f;
    public float ySpeedPan = 100.0f;
    public float minDistance;
    public float maxDistance;
    public float xMinLimit;
    public float xMaxLimit;
    public float yMinLimit;
    public float yMaxLimit;
    public float panLimitRadius;
    public float x = 0.0f;
    public float y = 0.0f;
    /// <summary>
    /// These hold the pose captured in Start, which InitializeCameraSettings restores.
    /// </summary>
    private float originx;
    private float originy;
    private float originDistance;

    private float touchSpeed;

    // dummy clamp
    public Vector2 dummyClampX;
    public Vector2 dummyClampY;
    public Vector2 dummyClampZ;

    // Use this for initialization
    void Start()
    {
        // Only the touch-and-mouse branch's one-finger rotation uses this factor. It is about 1.78
        // at a screen height of 1080.
        touchSpeed = 1920f / Screen.height;

        if (!target)
        {
            Debug.Log("There is not a Target!");
        }

        // Seeds the orbit angles from the editor pose so the first LateUpdate does not snap.
        // eulerAngles.y is yaw and .x is pitch, matching Quaternion.Euler(y, x, 0) below. Pitch
        // comes in 0..360, so past 180 it is read as negative (350 as -10, a camera tilted up)
        // before the limits clamp it. The pose is kept for InitializeCameraSettings.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x > 180 ? angles.x - 360 : angles.x;
        originx = x;
        originy = y;

        originDistance = distance;

        // dummy clamp
        dummyClampX = new Vector2(-50.0f, 50.0f);
        dummyClampY = new Vector2(-50.0f, 50.0f);
        dummyClampZ = new Vector2(-50.0f, 50.0f);

    }

    void LateUpdate()
    {
        if (activeCamera)
        {
            if (touch && !mouse)
            {
                // currentSelectedGameObject is whatever UI object the EventSystem holds as
                // selected, so orbit input pauses while, for example, a slider keeps focus.
                // hoverUI is not written in this class.
                if (EventSystem.current.currentSelectedGameObject == null && hoverUI == false)
                {
                    //Multi-Touch Controller
                    if (Input.touchCount == 1)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            // This rotation is not multiplied by touchSpeed. A 10-pixel drag at
                            // xSpeed 100 and deltaTime 0.016 adds 8 degrees of yaw on any screen
                            // height.
                            x = x + Input.GetTouch(0).deltaPosition.x * xSpeed * 0.5f * Time.deltaTime;
                            y = y - Input.GetTouch(0).deltaPosition.y * ySpeed * 0.5f * Time.deltaTime;
                        }

                    }
                    else if (Input.touchCount == 2)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            if (Input.GetTouch(1).phase == TouchPhase.Moved)
                            {
                                Touch start1 = Input.touches[0];
                                Touch start2 = Input.touches[1];

                                Vector3 vector1 = new Vector3(-start1.deltaPosition.x, -start1.deltaPosition.y, 0);
                                Vector3 vector2 = new Vector3(-start2.deltaPosition.x, -start2.deltaPosition.y, 0);

                                // A positive dot means both fingers moved broadly the same way,
                                // read as a pan; zero or negative, including one finger still, is
                                // read as a pinch. Deltas (3,0) and (4,1) give 12; (3,0) and
                                // (-4,0) give -12.
                                float DotScale = Vector3.Dot(vector1, vector2);

                                if (start2.phase == TouchPhase.Moved && start1.phase == TouchPhase.Moved)
                                {
                                    if (DotScale > 0)
                                    { //二本指の場所移動
                                        // The pan step grows with zoom distance. A 10-pixel drag
                                        // at distance 10 moves the target 0.2 units against the
                                        // drag, along its own axes, which match the camera's
                                        // because target.rotation is copied from it each frame.
                                        target.Translate(-1 * start2.deltaPosition.x * distance / 500, -1 * start2.deltaPosition.y * distance / 500, 0, Space.Self);
                                        target.localPosition = new Vector3(ClampMoveX(target.localPosition.x, dummyClampX.x, dummyClampX.y), ClampMoveY(target.localPosition.y, dummyClampY.x, dummyClampY.y), ClampMoveZ(target.localPosition.z, dummyClampZ.x, dummyClampZ.y));
                                    }
                                    else
                                    { //distance Zoom In&Out
                                        var curDist = start2.position - start1.position; //current distance between finger touches
                                        var prevDist = (start2.position - start2.deltaPosition) - (start1.position - start1.deltaPosition);
                                        var touchDelta = curDist.magnitude - prevDist.magnitude;
                                        // Spreading the fingers by 10 pixels at deltaTime 0.016
                                        // lowers distance by 16 units before the clamp, a strong
                                        // zoom-in per pixel.
                                        distance += touchDelta * (-100) * Time.deltaTime;
                                        distance = Mathf.Clamp(distance, minDistance, maxDistance);
                                    }
                                }
                            }
                        }
                    }
                }
                // ClampAngle wraps by one turn only beyond ±360 and then clamps. Here x and y are
                // limited before the pose is built, so this branch never shows an angle outside
                // the limits.
                x = ClampAngle(x, xMinLimit, xMaxLimit);
                y = ClampAngle(y, yMinLimit, yMaxLimit);
                Quaternion rotation = Quaternion.Euler(y, x, 0);
                // The camera sits distance units behind target along the rotated forward axis.
                // Copying the rotation to target makes its Space.Self Translate pan in screen
                // directions.
                Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
                transform.rotation = rotation;
                transform.position = position;
                target.rotation = rotation;
            }
            else if (!touch && mouse)
            {
                if (EventSystem.current.currentSelectedGameObject == null && hoverUI == false)
                {
                    // Mouse Input
                    if (Input.GetMouseButton(0))
                    {//rotate
                        // Mouse axes already report per-frame movement, so there is no deltaTime
                        // factor. A Mouse X of 2 at xSpeed 100 adds 20 degrees of yaw.
                        x += Input.GetAxis("Mouse X") * xSpeed * 0.1f;
                        y -= Input.GetAxis("Mouse Y") * ySpeed * 0.1f;
                    }
                    else if (Input.GetMouseButton(1))
                    {//panning
                        // At distance 20, a Mouse X of 1 moves the target 0.2 units, so pans stay
                        // proportional to the view size.
                        target.Translate(-Input.GetAxis("Mouse X") * (distance / 100), -Input.GetAxis("Mouse Y") * (distance / 100), 0, Space.Self);
                        target.localPosition = new Vector3(ClampMoveX(target.localPosition.x, dummyClampX.x, dummyClampX.y), ClampMoveY(target.localPosition.y, dummyClampY.x, dummyClampY.y), ClampMoveZ(target.localPosition.z, dummyClampZ.x, dummyClampZ.y));
                    }
                    //Zoom
                    distance -= Input.GetAxis("Mouse ScrollWheel") * distance;
                    // The scroll zoom above changes distance in proportion to itself. A
                    // ScrollWheel of 0.1 turns 10 into 9 and 20 into 18, so each notch feels the
                    // same at any range.
                    distance = Mathf.Clamp(distance, minDistance, maxDistance);
                }
                Quaternion rotation = Quaternion.Euler(y, x, 0);
                Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

                transform.rotation = rotation;
                transform.position = position;
                target.rotation = rotation;

                // In this branch the pose above is built before clamping. A frame's out-of-range
                // rotation is shown once, and the clamp takes effect from the next frame.
                x = ClampAngle(x, xMinLimit, xMaxLimit);
                y = ClampAngle(y, yMinLimit, yMaxLimit);
            }
            else if (touch && mouse)
            {
                if (EventSystem.current.currentSelectedGameObject == null && hoverUI == false)
                {
                    //Multi-Touch Controller
                    if (Input.touchCount == 2)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            if (Input.GetTouch(1).phase == TouchPhase.Moved)
                            {
                                Touch start1 = Input.touches[0];
                                Touch start2 = Input.touches[1];

                                Vector3 vector1 = new Vector3(-start1.deltaPosition.x, -start1.deltaPosition.y, 0);
                                Vector3 vector2 = new Vector3(-start2.deltaPosition.x, -start2.deltaPosition.y, 0);

                                float DotScale = Vector3.Dot(vector1, vector2);

                                if (start2.phase == TouchPhase.Moved && start1.phase == TouchPhase.Moved)
                                {
                                    if (DotScale > 0)
                                    { //x,y Trans - two finger movement & release
                                        target.Translate(-1 * start2.deltaPosition.x * distance / 500, -1 * start2.deltaPosition.y * distance / 500, 0, Space.Self);
                                        target.localPosition = new Vector3(ClampMoveX(target.localPosition.x, dummyClampX.x, dummyClampX.y), ClampMoveY(target.localPosition.y, dummyClampY.x, dummyClampY.y), ClampMoveZ(target.localPosition.z, dummyClampZ.x, dummyClampZ.y));
                                    }
                                    else
                                    { //Zoom Out&In - two finger close & away
                                        var curDist = start2.position - start1.position; //current distance between finger touches
                                        var prevDist = (start2.position - start2.deltaPosition) - (start1.position - start1.deltaPosition);
                                        var touchDelta = curDist.magnitude - prevDist.magnitude;
                                        distance += touchDelta * (-100) * Time.deltaTime;
                                        distance = Mathf.Clamp(distance, minDistance, maxDistance);
                                    }
                                }
                            }
                        }
                    }
                    else if (Input.touchCount == 1)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Moved)//one finger touch - rotation
                        {
                            // Unlike the touch-only branch, this rotation is scaled by touchSpeed,
                            // so a 10-pixel drag turns about 1.78 times more on a 1080-pixel-high
                            // screen.
                            x = x + Input.GetTouch(0).deltaPosition.x * xSpeed * 0.5f * Time.deltaTime * touchSpeed;
                            y = y - Input.GetTouch(0).deltaPosition.y * ySpeed * 0.5f * Time.deltaTime * touchSpeed;
                        }

                    }
                }
                x = ClampAngle(x, xMinLimit, xMaxLimit);
                y = ClampAngle(y, yMinLimit, yMaxLimit);
                Quaternion rotation = Quaternion.Euler(y, x, 0);
                Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
                transform.rotation = rotation;
                transform.position = position;
                target.rotation = rotation;
            }
        }


    }

    /// <summary>
    /// Wraps by one turn only when beyond ±360, then clamps to min..max. With limits -180..180, a
    /// yaw of 200 stays at 180 rather than wrapping to -160.
    /// </summary>
    float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    float ClampAngleX(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    float ClampMoveX(float x_p, float min, float max)
    {
        return Mathf.Clamp(x_p, min, max);
    }

    float ClampMoveY(float y_p, float min, float max)
    {
        return Mathf.Clamp(y_p, min, max);
    }
    float ClampMoveZ(float z_p, float min, float max)
    {
        return Mathf.Clamp(z_p, min, max);
    }

    /// <summary>
    /// Limits input to plus or minus one circumference, 2πr. With radius 1 that is about
    /// -6.28..6.28.
    /// </summary>
    float ClampSphere(float input, float radius)
    {
        return Mathf.Clamp(input, -Mathf.PI * 2 * radius, Mathf.PI * 2 * radius);
    }

    /// <summary>
    /// Must run after Start, which sets originx, originy and originDistance. dTarget must be
    /// non-null, since its position is read at once. The transform is set directly so the reset
    /// pose shows right away, and x and y are reset so later frames keep it.
    /// </summary>
    public void InitializeCameraSettings(Transform dTarget)
    {
        target = dTarget;
        distance = originDistance;
        Quaternion rotation = Quaternion.Euler(originy, originx, 0);
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;
        transform.rotation = rotation;
        transform.position = position;
        x = originx;
        y = originy;
    }

    /// <summary>
    /// Tweens only the target position. LateUpdate keeps placing the camera relative to target, so
    /// the view follows it during the tween.
    /// </summary>
    public void CamToMoveTween(float _x, float _y, float dis, Vector3 dummyPos, float speed)
    {
        DummyToMove(dummyPos, speed);
    }

    /// <summary>
    /// These setters write raw orbit values that the active branch clamps. Distance is clamped only
    /// by a pinch or by an unblocked mouse-branch frame.
    /// </summary>
    public void UpdateValue_CamX(float newValue)
    {
        x = newValue;
    }

    public void UpdateValue_CamY(float newValue)
    {
        y = newValue;
    }
    public void UpdataValue_Distance(float newValue)
    {
        distance = newValue;
    }

    public void DummyToMove(Vector3 newValue, float speed)
    {
        LeanTween.move(target.gameObject, newValue, speed);
    }
}
