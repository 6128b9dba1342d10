using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
/// <summary>
/// Persists across scene loads.
/// </summary>
public class CachingLoad: SingleTon<CachingLoad> {
	void Start () {
		DoNotDestroyOnLoad = true;
	}



	/// <summary>
	/// The same URL and version come from the cache, while a new version downloads again. The WWW
	/// is disposed after the callback returns, so read assetBundle or error inside the callback.
	/// </summary>
	public IEnumerator DownloadAndCache ( string bundleURL, 
	                              int version,
	                              bool loadAsset,
	                              UnityAction<bool, System.Object> callBack,
	                              UnityAction<float> progressCallback) {



		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		DebugUtils.Log("DownloadAndCache Url:" + bundleURL + "  version:" + version);
		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using(WWW www = WWW.LoadFromCacheOrDownload (bundleURL, version)){
			while (!www.isDone) {
				// Reports progress from 0 to 1 once per frame.
				if(progressCallback!=null) progressCallback.Invoke(www.progress);
				yield return new WaitForEndOfFrame();	
			}
			if (!string.IsNullOrEmpty(www.error)) {
				if (callBack!=null)
					callBack.Invoke(false, www);
			}
			else if (callBack!=null)
				callBack.Invoke(true, www);
		} // memory is freed from the web stream (www.Dispose() gets called implicitly)
	}
}
