/*
 * On any trigger entry, sends methodName to target with SendMessage; target falls back to this
 * GameObject when unset at Start.
 */
using UnityEngine;

public class TriggerSendMessage : MonoBehaviour
{
    [SerializeField] GameObject target = null;
    [SerializeField] string methodName = null;
	void Start ()
	{
        if (target == null)
        {
            target = gameObject;
        }
	}

    void OnTriggerEnter(Collider other)
    {
        target.SendMessage(methodName);
    }
}
