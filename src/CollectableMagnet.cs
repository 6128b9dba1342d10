using UnityEngine;

/// <summary>
/// A coin pickup: collected once when the player touches it, then hidden. While a magnet pulls it,
/// it moves toward the magnet each frame.
/// </summary>
public class CollectableMagnet : MonoBehaviour
{
    [SerializeField]
    private float pullSpeed = 10.0f;

    private bool isPulled;
    private GameObject target;

    public void SetActive(bool active, GameObject magnet)
    {
        isPulled = active;
        target = magnet;
    }

    void Update()
    {
        if (isPulled && target != null)
        {
            transform.position = Vector3.Lerp(transform.position, target.transform.position, pullSpeed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == Tags.Player)
        {
            isPulled = false;
            gameObject.SetActive(false);
            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.CollectCoin);
        }
    }
}
