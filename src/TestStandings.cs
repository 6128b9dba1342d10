using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TestStandings : MonoBehaviour {


	[SerializeField]
	List<GameObject> lstGo;

	[SerializeField]
	List<GameObject> lstORderedGo;

	// Use this for initialization
	void Start () {
		// This is the same list object as in PlayerSpawnList, so later spawns show up without
		// reassigning.
		lstGo=this.GetComponent<PlayerSpawnList>().lstPlayerObjects;
	}

	// Update is called once per frame
	void Update () {
		// Rebuilt every frame; index 0 is the player furthest along x.
		lstORderedGo = lstGo.OrderByDescending (p => p.transform.position.x).ToList();
	}
}
