/*
 * While spectate is set, puts the main camera's PlayerCameraFollow into spectator mode each frame.
 * It then moves the camera along x to a point between leftEdge and rightEdge chosen by the slider
 * on this object.
 */
using UnityEngine;

public class SpectatorCameraControl : MonoBehaviour {

	[SerializeField]GameObject leftEdge;
	[SerializeField]GameObject rightEdge;
	UnityEngine.UI.Slider camTracker;
	public bool spectate;

	void Start()
	{
		spectate = false;
		camTracker = GetComponent<UnityEngine.UI.Slider>();
	}

	void Update()
	{
		if( spectate )
		{
			PlayerCameraFollow pcf = Camera.main.gameObject.GetComponent<PlayerCameraFollow>();
			pcf.EnableSpectatorCam(true);
			pcf.gameObject.transform.position = new Vector3(ConvertToWorldPosition(camTracker.value),
			                                                pcf.gameObject.transform.position.y,
			                                                pcf.gameObject.transform.position.z);
		}
	}

	/// <summary>
	/// Linear map: 0 gives leftEdge's x and 1 gives rightEdge's x; with edges at -10 and 30, a
	/// value of 0.25 gives 0.
	/// </summary>
	float ConvertToWorldPosition(float value)
	{
		float total = rightEdge.transform.position.x - leftEdge.transform.position.x;
		return leftEdge.transform.position.x + total * value;
	}
}
