// Stand-in for the power-up parts of the game's level scenes: the HUD's three power buttons with
// their counts, and the magnet's trigger on the runner.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The HUD's power buttons, added before the HUD wakes and joins its buttons.</summary>
    public static void BuildPowerButtons(GameObject hud)
    {
        PowerButton(hud, "MultiplierPower", HUD.EPowerUpHud.POWERUPMULTIPLIER);
        PowerButton(hud, "MagnetPower", HUD.EPowerUpHud.POWERUPMAGNET);
        PowerButton(hud, "InivinciblePower", HUD.EPowerUpHud.POWERUPINVINCIBLE);
    }

    /// <summary>The magnet on the runner (a wide trigger, off until the magnet power-up starts) and
    /// the camera's motion blur that invincibility turns on.</summary>
    public static void BuildPowerupEffects(GameObject runner, GameObject camera)
    {
        camera.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled = false;
        GameObject magnet = Obj("Magnet", runner);
        var pull = magnet.AddComponent<BoxCollider>();
        pull.size = new Vector3(16f, 8f, 4f);
        pull.isTrigger = true;
        Add<PlayerMagnet>(magnet);
    }

    static void PowerButton(GameObject hud, string name, HUD.EPowerUpHud kind)
    {
        Button button = Btn(hud, name);
        Label(button.gameObject, "PowerCount");
        Add<PowerupsHUD>(button.gameObject, "eHUDPowerup", kind);
    }
}
