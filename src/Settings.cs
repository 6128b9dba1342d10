/*
 * Settings screen that shows the audio mute flags in two toggles, writes toggle changes to both
 * AudioManager and the player profile, sets the global listener volume from a slider, and routes
 * the Help, Credits and Close buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public class Settings : UIScreen
{
	
	#region PRIVATE_VARIABLE

	[SerializeField]
	private Toggle musicToggle;
	[SerializeField]
	private Toggle soundToggle;




	#endregion

	#region MONOBEHAVIOUR_METHOD
	
	void OnEnable()
	{
		if (AudioManager.Instance)
		{
			// A toggle that is on means not muted, so the stored mute flags are inverted; without
			// an AudioManager, the toggles keep their last state.
			musicToggle.isOn = !AudioManager.Instance.IsMuteMusic;
			soundToggle.isOn = !AudioManager.Instance.IsMuteSound;
		}

        GameManager.I.RegisterPromoScreen();
	}

	#endregion

	#region PUBLIC_METHOD

	//===========================================button events=====================
	public override void OnButtonClick(Button button)
	{
		base.OnButtonClick(button);
		switch (button.name)
		{
			case "Help":
				UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Help, true);
				break;
			case "Close":
				UIScreenManager.Instance.GoBack();
                // The navigation is logged after going back, with this page as the source and the
                // main menu as the target.
                GameManager.I.PageNavigation(button.name, "settings", "main_menu");
				break;
			case "Credits":
				UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Credits, true);
				break;
					default:
				break;
		}
	}

	public void MusicSlider(Slider a_SliderReff)
	{
		// AudioListener.volume is global and scales all audio output on a 0 to 1 range.
		AudioListener.volume = a_SliderReff.value;

	}

    public void ToggleSound()
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.IsMuteSound = !soundToggle.isOn;
        }
        else
        {
            DebugUtils.LogWarning(" :: Settings :: ToggleSound :: Audiomanager reference not found in the scene.");
        }
       // The profile stores the value the toggle gives, as AudioManager now holds it.
       PlayerProfiler.GetInstance.MuteSound(!soundToggle.isOn); 
    }

    public void ToggleMusic()
    {
        if (AudioManager.Instance)
        {
            AudioManager.Instance.IsMuteMusic = !musicToggle.isOn;
        }
        else
        {
            DebugUtils.LogWarning(" :: Settings :: ToggleMusic :: Audiomanager reference not found in the scene.");
        }
        // The profile is updated even when no AudioManager is present, so the choice is still
        // recorded.
        PlayerProfiler.GetInstance.MuteSFXMusic(!musicToggle.isOn);
    }

  

    public override void MenuStateChanged( bool opening)
    {
        base.MenuStateChanged( opening);
        if (opening)
        {
			GameManager.I.ViewPage("settings");
        }
        else
        {
         
        }
    }

	#endregion
}
