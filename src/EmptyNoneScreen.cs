/*
 * A screen with no handling beyond the base class; every button name falls to the empty default.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;

public class EmptyNoneScreen : UIScreen  {

	public override void OnButtonClick(Button button)
	{
		base.OnButtonClick(button);

		switch (button.name)
		{
			default:
				break;
		}
	}
}
