using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Advertisements;

/// <summary>
/// Description: A client for handling UnityAds.
/// </summary>
public class UnityAdsClient : MonoBehaviour
{
	#region Events

	/// <summary>
	/// Occurs when on video finished event.
	/// </summary>
	public static event UnityAction OnVideoFinishedEvent; 
	
	/// <summary>
	/// Occurs when on video skipped event.
	/// </summary>
	public static event UnityAction<string> OnVideoSkippedEvent; 
	
	/// <summary>
	/// Occurs when on video failed to load event.
	/// </summary>
	public static event UnityAction<string> OnVideoFailedToLoadEvent;

	#endregion Events

	#region Constant
	private const string Video_Skipped_Message = "Video Skipped";
	
	private const string Video_Failed_Message = "No video ads to Show";

	#endregion Constant.

	#region Private Variables
	// Property.
	// Indicates if ads are shown when method ShowAds is called.
	private static bool showAds = true;
	
	[SerializeField]
	private string appidAndroid = "YOUR_ANDROID_GAME_ID";

	[SerializeField]
	private string appidiOS = "YOUR_IOS_GAME_ID";

	[SerializeField]
	private bool testmode;
	#endregion Private variables.

	#region MonoBehavior
	
	///<summary>
	///In Awake the game object is set to DontDestroyOnLoad,
	///so this ad manager works in all scenes.
	///</summary>
	void Awake()
	{
		// Keeps this GameObject, and so the ad setup, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Inits the ads.
	/// </summary>
	private void InitAds()
	{
		if (Advertisement.isSupported) 
		{
			Advertisement.Initialize(appidAndroid, testmode);
		}else {
			Debug.Log ("Unity ads not supported");
		}
	}

	/// <summary>
	/// InitAds runs before the first frame; nothing follows the yield.
	/// </summary>
	private IEnumerator Start()
	{
		InitAds();
		yield return new WaitForEndOfFrame();
	}
	#endregion MonoBehavior

	#region Interface
	
	/// <summary>
	/// Calls Advertisement Show 
	/// </summary>
	public static void ShowAds()
	{
		// Returns silently when ads are off, unsupported or not ready. No event fires then, so
		// listeners hear nothing.
		if(!showAds)
		{
			return;
		}
		if (Advertisement.isSupported) {
			
			if (Advertisement.IsReady()) {
				
				ShowOptions show = new ShowOptions();
				show.resultCallback = (result) => {
					switch (result)
					{
					case ShowResult.Finished:
						if (OnVideoFinishedEvent != null) {
							
							OnVideoFinishedEvent ();
						}
						break;
						
					case ShowResult.Skipped:
						if (OnVideoSkippedEvent != null) {
							
							OnVideoSkippedEvent (Video_Skipped_Message);
						}
						break;
					case ShowResult.Failed:
						if (OnVideoFailedToLoadEvent != null) {
							
							OnVideoFailedToLoadEvent (Video_Failed_Message);
						}
						break;
					}
				};
				// A null placement id shows the default placement; the callback raises exactly one
				// of the three events.
				Advertisement.Show(null,show);
			}
		}
	}

	private static void OnCancel()
	{

	}
	#endregion Interface
}
