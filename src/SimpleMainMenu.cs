/*
 * Stores the most recently awakened menu as the static instance and wires every child Button,
 * including inactive ones, to OnClick. OnClick dispatches on the button's GameObject name, and
 * "LoadScene" loads build index 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleMainMenu : MonoBehaviour
{
	public Slider downloadProgressBar;

	private static SimpleMainMenu _instance = null;
	
	public static SimpleMainMenu Instance {
		get {
			return _instance;
		}
	}

	void Awake() {
		_instance = this;

		var buttons = GetComponentsInChildren<Button>(true);
		foreach (var b in buttons) {
			// The per-iteration copy makes each listener capture its own button.
			var button = b;
			b.onClick.AddListener(() => OnClick(button));
		}
	}

	void DownloadProgressUpdate(float progress)
	{
	}
	
	public void OnClick(Button button) {
		switch (button.name) {
		case "LoadScene":
				Application.LoadLevel(1);

			break;
		}
	
	}
}
