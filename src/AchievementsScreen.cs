/*
 * Adds to the base screen only an escape handler, which writes a log message.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public class AchievementsScreen : UIScreen
{

	public override void Awake()
	{
		base.Awake();
		this.onEscape = delegate() {
			Debug.Log("Achievements OnEscape");
		};
	}

}
