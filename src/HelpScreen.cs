/*
 * A screen whose only action returns to the previous screen when its Close button is clicked.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;

public class HelpScreen : UIScreen {

	public override void OnButtonClick(Button button)
	{
		base.OnButtonClick(button);
		
		switch (button.name)
		{
			case "Close":
				UIScreenManager.Instance.GoBack();
				break;

			default:

				break;
		}
	}
}
