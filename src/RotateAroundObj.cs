/*
 * Orbits this object around the world Y axis each LateUpdate while keeping it facing lookAtTarget.
 * Touch drags add to an angular velocity that otherwise eases toward normalSpeed. The angle
 * advances by that velocity while canRotate is set, or eases toward rotateTo when it is not. The
 * position is offsetTarget's world position rotated by that angle about the world origin.
 */
using UnityEngine;

/// <summary>
/// Rotates Around Object
/// </summary>

public class RotateAroundObj : MonoBehaviour
{
    public Transform offsetTarget;
    public Transform lookAtTarget;
    public Transform bgCamera;
    public float xSpeed = 120.0f;
    public float normalSpeed;
    public float smoothTime = 2f;

    public bool canRotate = false;
    public float rotateTo;
    public bool rotateOnInput = false;

    float rotationYAxis = 0.0f;
    float rotationXAxis = 0.0f;
    float velocityX = 0.0f;
    float velocityY = 0.0f;

    static RotateAroundObj myInstance = null;

    public float RotateTo
    {
        get
        {
            return rotateTo;
        }
        set
        {
            rotateTo = value;
        }
    }

    public bool CanRotate
    {
        get
        {
            return canRotate;
        }
        set
        {
            canRotate = value;
        }
    }
	
	public static RotateAroundObj Instance
	{
		get
		{
			if(myInstance == null)
			{
				// Found once and cached; any RotateAroundObj the scene search returns is used.
				myInstance = FindObjectOfType(typeof(RotateAroundObj)) as RotateAroundObj;
			}
			return myInstance;
		}
	}

	void Start()
	{
		var angles = transform.eulerAngles;
		rotationYAxis = angles.y;
		rotationXAxis = angles.x;
        // Turns touch input on at start, overriding the inspector value.
        rotateOnInput = true;
	}

    Quaternion rotation;
    public Vector3 posModifier;
    float _tempRotationY;
    void LateUpdate()
    {

        if (lookAtTarget)
        {
            if (rotateOnInput)
            {
                if (Input.touchCount > 0)
                {
                    foreach (Touch touch in Input.touches)
                    {
                        if (touch.phase == TouchPhase.Moved)
                        {
                            // Each moving touch adds to the velocity every frame, so two fingers
                            // spin faster; the velocity is added to the angle per frame, not per
                            // second.
                            velocityX += xSpeed * touch.deltaPosition.x * Time.deltaTime;
                        }
                    }
                }
                else
                {
                    velocityX = Mathf.Lerp(velocityX, normalSpeed, Time.deltaTime);
                }
            }
            else
            {
                velocityX = Mathf.Lerp(velocityX, normalSpeed, Time.deltaTime);
            }

            // The position uses the angle from before this frame's update, so a change in angle
            // shows one frame later.
            toRotation = Quaternion.Euler(0, rotationYAxis, 0);
            rotation = toRotation;
            position = rotation * offsetTarget.position;
            if (canRotate)
            {
                rotationYAxis += velocityX;
                // Wrapping snaps to the far end instead of keeping the remainder: 350 plus 15
                // gives 365, which becomes 0, not 5.
                if (rotationYAxis > 360)
                {
                    rotationYAxis = 0;
                }
                if (rotationYAxis < 0)
                {
                    rotationYAxis = 360;
                }
            }
            else
            {
                // Closes 20% of the remaining gap per frame regardless of frame rate; there is no
                // wrapping, so easing from 350 to 10 turns back through 180.
                rotationYAxis = Mathf.Lerp(rotationYAxis, rotateTo, 0.2f);
            }

            transform.position = position;
            transform.LookAt(lookAtTarget);
        }
    }

    /// <summary>
    /// Brings the angle in by at most one turn before clamping, so -370 with a range of -90 to 90
    /// becomes -10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    void OnComplete()
    {
        velocityX = normalSpeed;
        toRotation = transform.rotation;
        position = transform.position;
        CanRotate = true;
    }

    Quaternion toRotation;
    Vector3 position;
}
