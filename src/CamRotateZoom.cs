/*
 * Orbits this camera around a target transform from touch input each LateUpdate. One finger
 * changes yaw x and pitch y, two fingers moving the same way pan the target, and two fingers
 * pinching change distance. Input writes only the raw x, y and distance values, and SmoothDamp
 * eases private smoothed copies toward them. Only those smoothed copies place the camera. The
 * target is given the camera's rotation each frame, so its Space.Self pans follow the screen, and
 * its local position is kept inside the dummyClamp ranges.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CamRotateZoom : MonoBehaviour {
	public float distance = 15; 
	private float xSpeed = 45.0f;
	private float ySpeed = 25.0f;
	private int yMinLimit = 0;
	private int yMaxLimit = 90;
	public int xMinLimit = -360;
	public int xMaxLimit = 360;
	public float minDistance = 1;
	public float maxDistance = 3;
	public float x = 0.0f;
	public float y = 0.0f;
	public float panningX = 0;
	public float panningY = 0;
	private float smoothTime = 0.0f;
	public Transform target;
	private float XmoveSpeed = 5f;
	private float YmoveSpeed = 5f;
	public float end_y;
	public float fdis;
	public float zoomRate;
	public GameObject targetDummy;

	private float pinchSpeed;
	// dummy clamp
	public Vector2 dummyClampX;
    public Vector2 dummyClampY;
	public Vector2 dummyClampZ;

    // Eventsystem check EventSysten.current.isPointerOverGameObject(); -> 2
    private EventSystem currentEvent;
	private float touchSpeed;

	void Start() {
		// Divides into 1920 so the same swipe, as a share of the screen, turns about equally on
		// any resolution. At a screen height of 1080 the factor is about 1.78, and at 1920 it is
		// 1.
		touchSpeed = 1920f / Screen.height;
		//Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;

		// Overrides the inspector values, so the camera starts at yaw 180, pitch 10 and distance
		// 2. The first LateUpdate then clamps that distance into minDistance..maxDistance.
		x = 180.0f;
		y = 10.0f;
		distance = 2.0f;
		xMaxLimit = 360;
		xMinLimit = 0;
		currentEvent = EventSystem.current;
		// A zero smooth time lets the first LateUpdate reach the start pose almost at once.
		// frameFlag raises it to 0.2 at the end of that frame.
		smoothTime = 0.0f;

	}

	void LateUpdate() {


		Touch[] touches = Input.touches;
		panningX = 0;
		panningY = 0;
		// The two-finger gesture runs once, in the first finger's pass, and only while neither
		// finger rests on UI. The one-finger pass checks its own finger.
		foreach (Touch touch in touches) {
			
			if (Input.touchCount == 2) {
				if (Input.GetTouch(0).phase == TouchPhase.Moved) {
					if (Input.GetTouch(1).phase == TouchPhase.Moved) {
						if(touch.fingerId == Input.GetTouch(0).fingerId && currentEvent.IsPointerOverGameObject(Input.GetTouch(0).fingerId) == false && currentEvent.IsPointerOverGameObject(Input.GetTouch(1).fingerId) == false){

							Touch start1 = Input.touches [0];
							Touch start2 = Input.touches [1];

							Vector3 vector1 = new Vector3(-start1.deltaPosition.x, -start1.deltaPosition.y, 0);
							Vector3 vector2 = new Vector3(-start2.deltaPosition.x, -start2.deltaPosition.y, 0);

							// Both vectors are negated, so the sign is unchanged. A positive dot
							// means the fingers moved broadly the same way, read as a pan; zero or
							// negative is read as a pinch. Deltas (3,0) and (4,1) give 12, a pan;
							// (3,0) and (-4,0) give -12, a pinch.
							float DotScale = Vector3.Dot (vector1, vector2);

							if (start2.phase == TouchPhase.Moved && start1.phase == TouchPhase.Moved) {
								if (DotScale > 0) {	// 두손가락으로 상하좌우
									// panning is a per-frame offset, not a position. It is zeroed
									// at the start of every frame, so fingers held still stop it.
									panningX = -start2.deltaPosition.x * xSpeed * 0.01f * Time.deltaTime * touchSpeed; 
									panningY = -start2.deltaPosition.y * ySpeed * 0.01f * Time.deltaTime * touchSpeed;

								} else {
									
									// 확대,축소
									panningX = 0;
									panningY = 0;

									var curDist = start1.position - start2.position; //current distance between finger touches
									var prevDist = (start1.position - start1.deltaPosition) - (start2.position - start2.deltaPosition); //difference in previous locations using delta positions
									// Spreading the fingers from 100 to 110 pixels gives
									// touchDelta +10. With the -0.5 factor, deltaTime 0.016 and
									// touchSpeed 1, distance drops by 0.08, a zoom-in.
									var touchDelta = curDist.magnitude - prevDist.magnitude;
									distance += touchDelta * -0.5f * Time.deltaTime * touchSpeed;

								}
							}
						}
					}
				}
			} else if (Input.touchCount == 1) {
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					if (currentEvent.IsPointerOverGameObject(touch.fingerId) == false) {
						// A 10-pixel drag right at deltaTime 0.016 and touchSpeed 1 adds
						// 10*45*0.5*0.016 = 3.6 degrees of yaw.
						x += Input.GetTouch (0).deltaPosition.x * xSpeed * 0.5f * Time.deltaTime * touchSpeed;
						y -= Input.GetTouch (0).deltaPosition.y * ySpeed * 0.5f * Time.deltaTime * touchSpeed;
					}
				} 
				panningX = 0;
				panningY = 0;
			}

			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				panningX = 0;
				panningY = 0;
			}

		}

		// The velocity fields carry SmoothDamp's state between frames. After the fingers stop, the
		// applied pan decays toward zero over about smoothTime instead of stopping at once.
		panningSmoothX = Mathf.SmoothDamp (panningSmoothX, panningX, ref panningVelocityX, smoothTime);
		panningSmoothY = (Mathf.SmoothDamp (panningSmoothY, panningY, ref panningVelocityY, smoothTime));

		if (target) {
			target.Translate (panningSmoothX, panningSmoothY, 0, Space.Self);
			// Each local coordinate is clamped to its dummyClamp vector, with the x component as
			// the minimum and the y component as the maximum.
			target.localPosition = new Vector3 (ClampMoveX (target.localPosition.x, dummyClampX.x, dummyClampX.y), ClampMoveY (target.localPosition.y, dummyClampY.x, dummyClampY.y), ClampMoveZ (target.localPosition.z, dummyClampZ.x, dummyClampZ.y));
		}

		disSmooth = Mathf.SmoothDamp (disSmooth, distance, ref disVelocity, smoothTime);



		disSmooth = Mathf.Clamp (disSmooth, minDistance, maxDistance);

		distance = Mathf.Clamp (distance, minDistance, maxDistance);

		xSmooth = Mathf.SmoothDampAngle (xSmooth, x, ref xVelocity, smoothTime);
		ySmooth = Mathf.SmoothDampAngle (ySmooth, y, ref yVelocity, smoothTime);

		ySmooth = ClampAngle (ySmooth, yMinLimit, yMaxLimit);						//smooth
		xSmooth = ClampAngleX (xSmooth, xMinLimit, xMaxLimit);


		y = ClampAngle (y, yMinLimit, yMaxLimit);					//Orbit Value
		x = ClampAngleX (x, xMinLimit, xMaxLimit);

		Quaternion rotation = Quaternion.Euler (ySmooth, xSmooth, 0);
		if (target) {
			// At pitch 0, yaw 180 and distance 2, the rotated offset is (0,0,2), so the camera
			// sits 2 units along +Z from the target and faces back toward it.
			Vector3 position = rotation * new Vector3 (0f, 0f, -disSmooth) + target.position;

			transform.position = position;
			transform.rotation = rotation;
			target.rotation = rotation;
		}

		if (!frameFlag) {
			smoothTime = 0.2f;
			frameFlag = true;
		}
	}

	private bool frameFlag;

	// For Camera
	private float xSmooth;
	private float ySmooth;
	private float xVelocity;
	private float yVelocity;
	private float disSmooth;
	private float disVelocity;
	private float panningSmoothX;
	private float panningSmoothY;
	private float panningVelocityX;
	private float panningVelocityY;

	static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}

	/// <summary>
	/// Unlike ClampAngle, this wraps any negative angle up by one turn before clamping. -10 becomes
	/// 350 and 370 becomes 10, while -400 becomes -40 and clamps to the minimum.
	/// </summary>
	static float ClampAngleX (float angle, float min, float max)
	{
		if (angle < 0F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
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
    /// Tweens targetDummy to dummyPos over speed seconds and sets the raw orbit values directly.
    /// The camera eases to the new x, y and distance through LateUpdate's smoothing.
    /// </summary>
    public void CamToMoveTween(float _x, float _y, float dis, Vector3 dummyPos, float speed)
    {

        DummyToMove(dummyPos, speed);
        x = _x;
        y = _y;
        distance = dis;

    }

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
        LeanTween.move(targetDummy, newValue, speed);
    }
}
