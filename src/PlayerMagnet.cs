/*
 * Uses this object's trigger collider as a magnet field that exists only while the magnet powerup
 * runs. PowerupsHUD start and end events switch the collider on and off, and each
 * CollectableMagnet entering the trigger is activated with this object passed in.
 */
using UnityEngine;

public class PlayerMagnet : MonoBehaviour
{
    [SerializeField]
    private bool isActive;

    void Start()
    {
        // The collider is off from the start, so nothing is attracted until the powerup begins.
        GetComponent<Collider>().enabled = false;
    }

    void OnEnable()
    {
        PowerupsHUD.OnPowerUsing += OnPowerupStart;
        PowerupsHUD.OnPowerConsumed += OnPowerupEnd;
    }

    void OnDisable()
    {
        PowerupsHUD.OnPowerUsing -= OnPowerupStart;
        PowerupsHUD.OnPowerConsumed -= OnPowerupEnd;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider == null)
            return;

        CollectableMagnet magnetPickup = collider.gameObject.GetComponent<CollectableMagnet>();
        if (magnetPickup != null)
        {
            magnetPickup.SetActive(true, this.gameObject);
        }
    }

    void OnPowerupStart(HUD.EPowerUpHud power)
    {
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMAGNET:
                isActive = true;
                GetComponent<Collider>().enabled = true;
                break;
            default:
                break;
        }
    }

    void OnPowerupEnd(HUD.EPowerUpHud power)
    {
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMAGNET:
                isActive = false;
                GetComponent<Collider>().enabled = false;
                break;
            default:
                break;
        }
    }
}
