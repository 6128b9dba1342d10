/*
 * Drives an AI runner through a CharacterController. Update pushes it right at a constant speed
 * under gravity, and puts it back at its start height after it falls below -40. Entering a
 * waypoint chunk trigger loads that chunk's AIWaypoints. Touching the active waypoint compares the
 * next waypoint's height and then jumps, does nothing, or raycasts for a missing floor ahead. The
 * child hurdle sensor calls CheckHurdle to choose between a jump and a slide. Nothing moves until
 * enableMove(true) is called.
 */
using UnityEngine;
using System.Collections;

public class AIPlayer : MonoBehaviour {
	
	Quaternion lookLeft; 
	Quaternion lookRight;
	private Vector3 startPosition;

	private bool jumped = false;
	private bool sliding = false;
	public bool moving = false;

	private AIWaypoints waypointHolder;
	private int activeWaypointIndex;
	private Transform activeWaypoint;

	private Transform foreseight;
	
	public float smooth = 1F;
	public float speed = 6f;
	public float jumpSpeed = 8f;
	public float gravity = 20f;
	private Vector3 moveDirection = Vector3.zero;
	CharacterController characterController;

	[SerializeField]
	float hurdleLowerLimit = 2f;

	void Start () {
		startPosition = transform.position;
		Time.timeScale = 1;
		lookRight = transform.rotation;
		// lookLeft is lookRight turned 180 degrees about the y axis.
		lookLeft = lookRight * Quaternion.Euler( 0, 180 , 0 );
		// The first child acts as a forward sensor; CheckDeadDrop casts downward from it.
		foreseight = transform.GetChild(0);
	}

	void OnTriggerEnter(Collider collider)
	{
		if(collider.gameObject.tag.Equals("WaypointChunk"))
		{					
			waypointHolder = collider.gameObject.GetComponent<AIWaypoints>();

				if(waypointHolder == null)
					Debug.LogWarning("AIWAYPOINTS NOT FOUND");
				else
				{
					// Each newly entered chunk restarts tracking at its first waypoint, index 0.
					activeWaypointIndex = 0;
					activeWaypoint = waypointHolder.GetStartPoint();
				}
			
		}
		if(collider.gameObject.name.Contains("Point"))
		{
			// Past the chunk's last waypoint there is no active one until the next chunk is entered.
			if(waypointHolder == null || activeWaypoint == null)
				return;
		
			// Only a touch on the active waypoint's own collider triggers a decision; other point
			// colliders are ignored here.
			if(CheckWaypointWithActiveWaypoint(collider))
			{
				CheckWaypoint();
			}
			else if(transform.position.x > activeWaypoint.position.x)
			{
				// A passed waypoint gives way to the next one, as in the air in Update.
				activeWaypoint = waypointHolder.GetNextPoint(activeWaypointIndex);
				// The index is incremented even when GetNextPoint returned null; the null check
				// below then skips the decision.
				activeWaypointIndex++;
				if(activeWaypoint != null && CheckWaypointWithActiveWaypoint(collider))
				{
					CheckWaypoint();
				}
			}
		}

	}

	void OnTriggerExit(Collider collider)
	{
		if(collider.gameObject.tag.Equals("WaypointChunk"))
		{
			// Leaving the chunk being tracked ends its waypoints; leaving an earlier one keeps the new chunk's.
			if(waypointHolder == collider.gameObject.GetComponent<AIWaypoints>())
				waypointHolder = null;
		}
	}

	/// <summary>
	/// Reads the step from the active index to the one after it and acts on it. For example, at
	/// index 0 with three waypoints, a next point 2 units higher gives ABOVE, so the runner jumps
	/// and the index becomes 1. NONE means the chunk has no further waypoint, so the holder is
	/// dropped and tracking stops until the next chunk.
	/// </summary>
	void CheckWaypoint()
	{
			Transform nextWaypoint = waypointHolder.GetNextPoint(activeWaypointIndex);
			AIWaypoints.RelativeWaypointPosition pos = waypointHolder.GetNextRelativePosition(activeWaypointIndex);
			if(pos == AIWaypoints.RelativeWaypointPosition.NONE)
			{
				waypointHolder = null;
				return;
			}
			DecideVerticalAction(pos);

			activeWaypoint = nextWaypoint;
			activeWaypointIndex++;
	}

	bool CheckWaypointWithActiveWaypoint(Collider collider)
	{
		// Instance IDs match only when the collider's object is the active waypoint object itself.
		if(collider.gameObject.GetInstanceID() == activeWaypoint.gameObject.GetInstanceID())
		{
			return true;
		}
		return false;
	}

	public void enableMove(bool value){
		moving = value;
	}
	void Update () 
	{

		if(!moving)
			return;

		// This is the only place characterController is assigned. OnJump, OnSlide and
		// StandBackToNormal use it, so they need Update to have run once while moving.
		characterController = GetComponent<CharacterController>();
		if (characterController.isGrounded) {
			// On the ground, the velocity is rebuilt from the input axes each frame. The jumped
			// flag is what carries OnJump's jumpSpeed through this rebuild.
			moveDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
			if(jumped){
				moveDirection.y = jumpSpeed;
			}
		}	
		else{
			// The flag clears on the first airborne frame, so a jump applies only while the runner
			// is still grounded.
			jumped = false;
			if(activeWaypoint != null && waypointHolder != null){
				// While airborne, a waypoint whose x the runner has passed gives way to the next
				// one. At the chunk's end, activeWaypoint becomes null and the index stays put.
				if(transform.position.x > activeWaypoint.position.x)
				{
					
					activeWaypoint = waypointHolder.GetNextPoint(activeWaypointIndex);
					if(activeWaypoint != null)
					{
						activeWaypointIndex++;

					}
				}	
			}

		}

		// Horizontal speed is fixed, so the Horizontal axis read above has no effect on x.
		moveDirection.x= speed;					
		// Vertical speed accumulates across airborne frames. With gravity 20 at 60 fps, it drops
		// by about 0.33 each frame.
		moveDirection.y -= gravity * Time.deltaTime;
		characterController.Move(moveDirection * Time.deltaTime);
		if(transform.position.y < -40)
		{
			// Only the height is restored: x is kept, z is forced to 0, and the velocity is
			// cleared.
			transform.position = new Vector3(transform.position.x,startPosition.y,0);
			moveDirection = Vector3.zero;
		}
	}

	/// <summary>
	/// Jumps only from the ground. A jump also ends any slide early by restoring the full height.
	/// </summary>
	void OnJump()
	{
		if(!characterController.isGrounded)
			return;
		jumped = true;
		moveDirection.y = jumpSpeed;
		if(sliding)
			StandBackToNormal ();
	}

	/// <summary>
	/// Halves the controller height to 1. SlideDuration restores it to 2 after two seconds.
	/// </summary>
	void OnSlide(){
		Debug.Log("Now sliding");
		sliding = true;
		characterController.height = 1;
		StartCoroutine(SlideDuration());
	}
	IEnumerator SlideDuration(){
		yield return new WaitForSeconds(2);
		StandBackToNormal();
	}

	void StandBackToNormal(){
		sliding = false;
		characterController.height = 2;
	}

	void OnSwipeLeft()
	{
	}
	
	void OnSwipeRight()
	{
	}

	void OnTap()
	{

	}

	void OnHover(){
		// With the default jumpSpeed of 8, this sets the upward speed to 2.
		moveDirection.y = jumpSpeed/4;
	}

	void DecideVerticalAction(AIWaypoints.RelativeWaypointPosition pos)
	{
		// ABOVE and JUMPBELOW jump. BELOW lets the runner drop. LEVEL jumps only if no floor is
		// found ahead.
		switch(pos){
		case AIWaypoints.RelativeWaypointPosition.ABOVE:
			OnJump();	
			break;

		case AIWaypoints.RelativeWaypointPosition.BELOW:
				break;
		case AIWaypoints.RelativeWaypointPosition.JUMPBELOW:
				OnJump();
				break;

		case AIWaypoints.RelativeWaypointPosition.LEVEL:
				CheckDeadDrop();
				break;
		default:
				break;
		}
	}

	void CheckDeadDrop()
	{
		RaycastHit hit;
		// The Vector2 direction converts to (0, -1, 0), a straight-down ray of unlimited length.
		Ray ray = new Ray(foreseight.position,-Vector2.up);
		
		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
			
		{
		} 
		else {
			// With no hit below the sensor there is no floor ahead, so the runner jumps.
			OnJump();
		}
	}

	/// <summary>
	/// Compares half the straight-line gap between the active and next waypoints with a reach built
	/// from speed and gravity. For speed 6 and gravity 20, the reach is sqrt(0.36 + 4), about 2.09,
	/// so a gap of 5 (half 2.5) returns true. It needs both an active and a next waypoint.
	/// </summary>
	bool CheckJumpForDrop()
	{
		Vector3 nextWaypointPosition = waypointHolder.GetNextPoint(activeWaypointIndex).position;
		Vector3 currWaypointPosition = activeWaypoint.position;
		float dx = nextWaypointPosition.x - currWaypointPosition.x;
		float dy = nextWaypointPosition.y - currWaypointPosition.y;
		float distance = Mathf.Sqrt(dx * dx + dy * dy);
		float playerJumpLength = Mathf.Sqrt((speed/10f ) * (speed /10f) + (gravity/10f) * (gravity/10f));
		
		if(distance/2f > playerJumpLength)
		{
			return true;
		}
		
		return false;
	}

	public void CheckHurdle(Vector3 position, Vector3 size)
	{
		// The full height, not half, is subtracted from the centre. A hurdle at y 3 with size 2
		// gives a bound of 1: a runner at y 1.5 jumps, and one at y 0.5 slides.
		float lowerBound = position.y - size.y;
		Debug.Log("low bound = " + lowerBound + "player position : " + transform.position.y);

		if(lowerBound < transform.position.y)
		{
			OnJump();
		}
		else
		{
			OnSlide();
		}
	}
}
