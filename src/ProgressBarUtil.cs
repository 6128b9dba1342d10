/*
 * Sets a Slider's value, which the Slider clamps to its own minimum and maximum.
 */
using UnityEngine;
using UnityEngine.UI;


public static class ProgressBarUtil {

	public static void SetProgressBarValue(Slider progessBarUI, float value){
		progessBarUI.value = value;
	}
}
