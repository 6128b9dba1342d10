/*
 * Gives callers access to AbUrlDataManager's entry list. Entries are filtered by a type string (an
 * EBundleTypes name) and by name. Matching bundles are downloaded through CachingLoad, and the
 * results are registered with AbUrlDataManager. Required files are downloaded together and the
 * text of their text assets is stored. UI scene and episode bundles are downloaded only when not
 * already registered by name, and a UI scene bundle can then load its first scene. Single lookups
 * return deep copies made by ObjectCopier, so changes a caller makes to a returned entry do not
 * reach the shared list. The file also defines RequiredFileInfo and LoadedBundleInfo, whose
 * implicit bool conversions turn if (x) into a null test.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.IO;
using AssetBundles;


public class AssetBundleUtil: SingleTon<AssetBundleUtil> {

	void Start () {
		DoNotDestroyOnLoad = true;
	}

	public string GetTextForRequiredAsset(string assetname){
		return AbUrlDataManager.Instance.GetTextForAsset(assetname);
	}
	/// <summary>
	/// Returns true as soon as at least one RequiredFiles entry exists. The downloads run
	/// asynchronously, so true means they were started, not that they finished.
	/// </summary>
	public bool CheckRequiredFiles(){
		bool downloadFiles = false;
		var nodeInfos = GetAllAssetInfo(EBundleTypes.RequiredFiles.ToString());
		if (nodeInfos.Count > 0) {
			foreach (var item in nodeInfos) {
				var url = item.GetLink();
				
				downloadFiles = true;
				// The entry's version is passed as the cache version, so a higher number in the
				// XML forces a fresh download.
				StartCoroutine(CachingLoad.Instance.DownloadAndCache(url, item.version, true, (success, a_wwwObj)=>{
					var www = (WWW)a_wwwObj;
					if (success) {
						var str = string.Empty;
						DebugUtils.Log(url + ":::" + www.assetBundle.GetAllAssetNames().ToText());
						// Each text asset overwrites str, so a bundle with several text assets
						// stores the text of the last one in GetAllAssetNames order. Assets that
						// are not text load as null and are skipped.
						foreach (var assetName in www.assetBundle.GetAllAssetNames()) {
							var TxtAsset = www.assetBundle.LoadAsset<TextAsset>(assetName);
							if(TxtAsset){
								str = TxtAsset.text;
							}
						}
						DebugUtils.Log(url + " , asset:" + item.assetname + "  Text :" + str);
						AbUrlDataManager.Instance.AddRequiredFileInfo(item.assetname, item.version, str);
					} else {
						DebugUtils.Warning(url + "  Error:" + www.error);
					}
				}, (progress)=>{
					DebugUtils.Log("Link:" + url + ":" + progress);
					
				}));
			}
		}
		return downloadFiles;
	}

	/// <summary>
	/// Only the first scene name of the matching UIScenes entry is used. When no entry or scene is
	/// found, finishCallback receives false.
	/// </summary>
	internal void LoadUISceneFromBundle(string bundleName, bool loadScene, bool forceLoad, UnityAction<bool> finishCallback, UnityAction<float> progressCallback = null) {
		var scenes = GetScenesInfo(bundleName);
		if (scenes != null && scenes.Length > 0) {
			LoadUIScene(scenes[0], loadScene, finishCallback, progressCallback, forceLoad);
		} else {
			DebugUtils.Log("no scenes found in data with bundle name :" + bundleName);
			if(finishCallback != null){
				finishCallback.Invoke(false);
			}
		}
	}
	void LoadUIScene(string sceneName, bool loadScene,UnityAction<bool> finishCallback , UnityAction<float> progressCallback, bool forceLoad){
		
		var urlLink = AbUrlDataManager.Instance.urlLink;

		// The scene name may match either the entry's assetname or any of its scene names.
		var bundleInfo = GetAssetInfo(EBundleTypes.UIScenes.ToString(), sceneName);

		// With forceLoad a bundle already registered under this name is unloaded with its objects
		// first; otherwise AddLoadedBundle would ignore the fresh download as a duplicate. Without
		// forceLoad a registered bundle is kept and reported loaded.
		var alreadyLoaded = AbUrlDataManager.Instance.IsBundleLoaded (sceneName);
		if (alreadyLoaded && forceLoad) {
			AbUrlDataManager.Instance.Unload(sceneName, true);
		}

		// When no UIScenes entry matches, nothing is started and finishCallback is not called.
		if (bundleInfo != null) {
			var linkForAssetBundle = bundleInfo.GetLink();
			DebugUtils.Log("going to load this :" + linkForAssetBundle + "  version:" + (bundleInfo.version));
			if(forceLoad || !alreadyLoaded){
				StartCoroutine(CachingLoad.Instance.DownloadAndCache(linkForAssetBundle, bundleInfo.version, true, (success, a_wwwObj) => {
					// finishCallback runs before the bundle is registered, so a callback that
					// queries IsBundleLoaded still sees it as absent.
					if (finishCallback != null) {
						finishCallback.Invoke(success);
					}

					if (success) {
						AbUrlDataManager.Instance.AddLoadedBundle(sceneName, ((WWW)a_wwwObj).assetBundle, true);
						// Loads the entry's first scene only when loadScene is set and the entry
						// lists at least one scene.
						if (bundleInfo.scene != null && bundleInfo.scene.Length >0 && loadScene) {
							DebugUtils.Log("Loading : " + bundleInfo.scene[0]);
						Application.LoadLevel(bundleInfo.scene[0]);
					}
				}  else {
					DebugUtils.Log("download error :" + ((WWW)a_wwwObj).error );
				}
				}, (progress) => {
					DebugUtils.Log("Link:" + linkForAssetBundle + ":" + progress);
					if (progressCallback != null) {
						progressCallback.Invoke(progress);
					}
				}));
			} else if (finishCallback != null) {
				finishCallback.Invoke(true);
			}
		}
	}

	internal AssetBundleUrlData GetEpisodeInfo(string a_EpisodeName){
		return GetAssetInfo(EBundleTypes.Episode.ToString(), a_EpisodeName);
	}

	internal UnityEngine.Object GetAssetFromBundle(string a_EpisodeName, string a_AssetName){
		return AbUrlDataManager.Instance.GetAssetFromBundle(a_EpisodeName, a_AssetName);
	}
	internal void UnLoadBundle(string a_EpisodeName, bool unLoadAllObjects = true){
		AbUrlDataManager.Instance.Unload(a_EpisodeName, unLoadAllObjects);
	}

	internal bool LoadAllFromBundle(string a_EpisodeName){
		return AbUrlDataManager.Instance.LoadAll(a_EpisodeName);
	}

	/// <summary>
	/// The callback's second argument is the AssetBundle on success and the error string on
	/// failure. When the name is already registered, the stored bundle is returned at once without
	/// looking at a_AssetType.
	/// </summary>
	internal void DownloadEpisodeBundle(string a_EpisodeName, 
	                                    string a_AssetType, 
	                                    bool a_loadBundle,
	                                    UnityAction<bool, System.Object> finishCallback,
	                                    UnityAction<float> progressCallback) {
		if (AbUrlDataManager.Instance.IsBundleLoaded(a_EpisodeName)) {
			var assetBundle = AbUrlDataManager.Instance.GetBundle(a_EpisodeName);
			if(finishCallback!=null){
				finishCallback.Invoke(true, assetBundle);
			}
			return;
		}
		var nodeInfo = GetAssetInfo(a_AssetType, a_EpisodeName);
		if (nodeInfo != null) {
			var link = nodeInfo.GetLink();
			DebugUtils.Log("going to load this :" + link);
			StartCoroutine(CachingLoad.Instance.DownloadAndCache(link, nodeInfo.version, a_loadBundle, (success, a_wwwObj) => {
				DebugUtils.Log("link downloaded success :" + success + " :" + link);
				var www = ((WWW)a_wwwObj);
				if(finishCallback!=null){
					if(success){
						finishCallback.Invoke(success, www.assetBundle);
					} else {
						finishCallback.Invoke(success, www.error);
					}
				}

				if(success){
					// a_loadBundle is passed both to the download and to AddLoadedBundle.
					AbUrlDataManager.Instance.AddLoadedBundle(a_EpisodeName, www.assetBundle, a_loadBundle);
				}
			}, (progress) => {
				DebugUtils.Log("Link:" + link + ":" + progress);
				if(progressCallback!=null){
					progressCallback.Invoke(progress);
				}
			}));
		} else {
			DebugUtils.Warning("Invalid episode name :" + a_EpisodeName);
			if(finishCallback!=null){
				finishCallback.Invoke(false, "Invalid episode name :" + a_EpisodeName);
			}
		}
	}

	/// <summary>
	/// Returns an empty array when no entry matches or the matching entry lists no scene.
	/// </summary>
	public string[] GetScenesInfo(string a_name){
		var sceneList = new List<string>();
		var nodeInfo = GetAssetInfo(EBundleTypes.UIScenes.ToString(), a_name);
		if (nodeInfo != null && nodeInfo.scene != null) {
			sceneList.AddRange(nodeInfo.scene);
		}
		return sceneList.ToArray();
	}


	/// <summary>
	/// Returns the asset names listed by the first Episode entry that matches by assetname or scene
	/// name.
	/// </summary>
	public List<string> GetEpisodeAssetsInfo(string a_name){
		var assetList = new List<string>();
		var nodeInfo = GetAssetInfo(EBundleTypes.Episode.ToString(), a_name);
		if (nodeInfo != null) {
			assetList.AddRange(nodeInfo.assets);
		}
		return assetList;
	}

	/// <summary>
	/// Uses an exact, case-sensitive type comparison and returns the shared entries themselves, not
	/// copies.
	/// </summary>
	public List<AssetBundleUrlData> GetAllAssetInfo(string type){
		var info = new List<AssetBundleUrlData>();
		var urlLink = AbUrlDataManager.Instance.urlLink;
		foreach (var item in urlLink) {
			if (item.type == type) {
				info.Add (item);
			}
		}
		return info;
	}

	/// <summary>
	/// Returns a copy of the first entry of the given type whose assetname, or one of whose scene
	/// names, equals assetname, and null when none does. For example, a UIScenes entry with
	/// assetname "menu" and scene "Main,Shop" is found by "Shop" as well as by "menu".
	/// </summary>
	AssetBundleUrlData GetAssetInfo(string type, string assetname){
		AssetBundleUrlData info = null;
		var urlLink = AbUrlDataManager.Instance.urlLink;
		foreach (var item in urlLink) {
			if(item.type == type){
				if(item.assetname == assetname || (item.scene != null && Array.Exists(item.scene, element=>element.Equals(assetname) || element == assetname))) {
					// The copy is an XmlSerializer round trip, so only public read/write members
					// carry over. The private cached link starts empty until GetLink is called.
					info = ObjectCopier.Clone(item);
					break;
				} 
			}
		}
		return info;
	}

	public bool IsBundleLoaded(string a_bundlename){
		return AbUrlDataManager.Instance.IsBundleLoaded(a_bundlename);
	}
}

public static class ObjectCopier
{
	/// <summary>
	/// Perform a deep Copy of the object.
	/// </summary>
	/// <typeparam name="T">The type of object being copied.</typeparam>
	/// <param name="source">The object instance to copy.</param>
	/// <returns>The copied object.</returns>
	public static T Clone<T>(T source)
	{
		// Checked before the null test, so even a null source of a non-serializable type throws.
		if (!typeof(T).IsSerializable)
		{
			throw new ArgumentException("The type must be serializable.", "source");
		}
		
		// Don't serialize a null object, simply return the default for that object
		if (object.ReferenceEquals(source, null))
		{
			return default(T);
		}
		
		var serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
		Stream stream = new MemoryStream();
		using (stream)
		{
			serializer.Serialize(stream, source);
			// The stream is rewound so that deserialization reads from the start of what was just
			// written.
			stream.Seek(0, SeekOrigin.Begin);
			return (T)serializer.Deserialize(stream);
		}
	}
}


/// <summary>
/// Downloaded text of one required file, with the version it was fetched at.
/// </summary>
public class RequiredFileInfo{
	public int version;
	public string text;
	public string assetname;

	public static implicit operator bool(RequiredFileInfo obj)
	{
		return !object.ReferenceEquals(obj, null);
	}
}

public class LoadedBundleInfo{
	public AssetBundle bundle;
	public string Name;

	public void LoadAllAssets(){
		if (bundle) {
		}
	}

	public void Unload(bool unLoadAllObjects){
		if (bundle) {
			bundle.Unload(unLoadAllObjects);
		}
		// Destroy runs even when the bundle reference is already null. The field is then cleared,
		// so a later LoadAsset on this record has no bundle.
		UnityEngine.Object.Destroy(bundle);
		bundle = null;
	}

	/// <summary>
	/// Requires a bundle still held. After Unload the field is null.
	/// </summary>
	public UnityEngine.Object LoadAsset(string a_assetName){
		return bundle.LoadAsset(a_assetName);
	}

	public static implicit operator bool(LoadedBundleInfo obj)
	{
		return !object.ReferenceEquals(obj, null);
	}
}
