/*
 * Eases the transform's Euler angles each frame toward targetAngle, which AddTargetAngle
 * accumulates.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
    Vector3 curAngle;
    public Vector3 targetAngle;
    [SerializeField]
    float speed = 100.0f; 
	// Use this for initialization
	void Start () {
        curAngle = this.transform.eulerAngles;
        targetAngle = curAngle;
	}
	
	// Update is called once per frame
	void Update () {
        // At speed 100 and 0.016 s frames, t = 1.6 clamps to 1, reaching the target at once.
        curAngle = Vector3.Lerp(curAngle,targetAngle,speed*Time.deltaTime);
        this.transform.eulerAngles = curAngle;
	}

    void AddTargetAngle(Vector3 angle)
    {
        targetAngle += angle;
    }
}
