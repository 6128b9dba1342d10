/*
 * Forwards every OnGUI pass to the Reporter component on the same GameObject.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {
	Reporter reporter;
	// Use this for initialization
	
	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	
	
	
	void OnGUI() 
	{
		reporter.OnGUIDraw();
	}
	
	
}
