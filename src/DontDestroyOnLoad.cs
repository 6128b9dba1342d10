/*
 * Keeps this GameObject alive across scene loads from its Start onward.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	void Start ()
	{
		DontDestroyOnLoad(gameObject);
	}
		
}
