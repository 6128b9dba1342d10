/*
 * Forwards each hurdle trigger contact to the parent AIPlayer with the hurdle's world position and
 * bounds size.
 */
using UnityEngine;

public class AIHurdle : MonoBehaviour {
	void OnTriggerEnter(Collider collider){
		if(collider.gameObject.tag.Equals("Hurdle")){
			AIPlayer player = transform.parent.GetComponent<AIPlayer>();
			player.CheckHurdle(collider.transform.position,collider.bounds.size);		
		}
	}
}
