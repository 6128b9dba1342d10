/*
 * Collects its child transforms, in hierarchy order, as a chunk's waypoint list. It answers
 * index-based queries: the first point, the point after an index, and whether that next point is
 * more than 1.01 units above or below the current one. Start must build the list before any query.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIWaypoints : MonoBehaviour {

	public enum RelativeWaypointPosition
	{
		LEVEL,
		ABOVE,
		BELOW,
		JUMPBELOW,
		NONE
	}
	
	//paths should be ordered from left to right only. no zig zag for the time being
	List<Transform> waypoints;
	Vector3 midpoint;

	// Use this for initialization
	void Start () {
		waypoints = new List<Transform> ();
		foreach (Transform t in transform) {
			this.waypoints.Add(t);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	public Transform GetStartPoint()
	{
		return waypoints [0];
	}
	public Transform GetNextPoint(int index)
	{
		// With three points, index 1 returns points[2], while index 2 or higher returns null.
		if (index < waypoints.Count-1) {
			return waypoints [index + 1];
		}
		return null;
	}

	public RelativeWaypointPosition GetNextRelativePosition(int index)
	{
		// A height difference of -1.5 gives BELOW, 0.5 gives LEVEL, and the last index gives NONE.
		if (index >= waypoints.Count - 1)
			return RelativeWaypointPosition.NONE;
		Transform start = waypoints [index];
		Transform other = waypoints [index + 1];
		float yDif = other.transform.position.y - start.transform.position.y;
		if (yDif < -1.01)
			return RelativeWaypointPosition.BELOW;
		else if(yDif > 1.01)
			return RelativeWaypointPosition.ABOVE;
		return RelativeWaypointPosition.LEVEL;
	}

	/// <summary>
	/// Casts a ray downward from half of the offset vector between two consecutive points. A hit
	/// gives LEVEL and no hit gives ABOVE; the origin is kept for the gizmo ray.
	/// </summary>
	RelativeWaypointPosition CheckLevelGap(int index)
	{
		Transform v1 = waypoints [index];
		Transform v2 = waypoints [index + 1];
		Vector3 distance = (v2.position - v1.position) / 2;
		midpoint = distance;
		RaycastHit hit;
		Ray ray = new Ray(distance, -Vector2.up);
		
		if (Physics.Raycast(ray, out hit, Mathf.Infinity))
		{
			return RelativeWaypointPosition.LEVEL;
		}
		else
		{
			return RelativeWaypointPosition.ABOVE;	
		}
	}

	void OnDrawGizmos()
	{
		Debug.DrawRay(midpoint, -Vector2.up * Mathf.Infinity);
	}
}
