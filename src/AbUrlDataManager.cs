/*
 * Keeps a list of asset bundle download entries read from an XML document, and tracks the bundles
 * loaded at runtime by name. On Start the remote document address is built from baseFilePath plus
 * fileName. A coroutine first force-parses the local copy, taken from PlayerPrefs or else from a
 * Resources text asset. It then downloads the remote copy, rebuilds the list only when that copy's
 * latest version differs from the stored number, and saves it back to PlayerPrefs. Parsed entries
 * take their link prefix from Instance.Path, so Awake must have set the instance before any parse.
 * A separate list keeps the downloaded text of required files, keyed by asset name.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using AssetBundles;

[System.Serializable]
public class AssetBundleUrlData {
	public string assetname = string.Empty;
	public string link;
	public string extension = ".unity3d";
	public int version = 0;
	public string[] scene;
	public string type = string.Empty;
	public string[] assets;
	private string wholelink;

	public static AssetBundleUrlData Parse(XElement element){
		var data =  new AssetBundleUrlData();
		// Builds the folder part of the address from the manager's base path, the element's link
		// attribute, the platform name and a slash. For example, base "base/", link "Bundles/" and
		// platform "Android" give "base/Bundles/Android/".
		data.link = AbUrlDataManager.Instance.Path + element.Attribute("link").Value+ AssetBundles.Utility.GetPlatformName() + "/";
		if (element.Attribute("scene") != null) {
			data.scene = element.Attribute("scene").Value.Split(',');
		}
		if (element.Attribute("assetname") != null) {
			data.assetname = element.Attribute("assetname").Value;
		}
		if (element.Attribute("extension") != null) {
			data.extension = element.Attribute("extension").Value;
		}

		if (element.Attribute("type") != null) {
			data.type = element.Attribute("type").Value;
		}

		if (element.Attribute("assets") != null) {
			data.assets = element.Attribute("assets").Value.Split(',');
		}

		// The version attribute is required. If it is missing, reading .Value throws, and a
		// non-numeric value makes int.Parse throw.
		data.version =  int.Parse(element.Attribute("version").Value);
		return data;
	}


	public string GetLink(){
		// Joins the folder, name and extension. For example, "base/Bundles/Android/" + "ep1" +
		// ".unity3d" gives "base/Bundles/Android/ep1.unity3d".
		wholelink = link + assetname + extension;
		return wholelink;
	}

	/// <summary>
	/// Lets callers write if (data) as a null test.
	/// </summary>
	public static implicit operator bool(AssetBundleUrlData obj)
	{
		return !object.ReferenceEquals(obj, null);
	}
}


public class AbUrlDataManager: MonoBehaviour {

	[SerializeField]
	private  string baseFilePath = string.Empty;

	[SerializeField]
	private string fileName = string.Empty;

	[SerializeField]
	private string xmlDataOfUrl = "file://C:/Users/Public/Documents/Unity Projects/Proto_fungus/fungus/Assets/AssetBundleMaker/XmlData/AssetBundlesURLData.xml";


	static AbUrlDataManager _instance;
	public List<AssetBundleUrlData> urlLink;
	/// <summary>
	/// Version of the entry list currently parsed. It is static, so all instances share it, and it
	/// is persisted under Pref_Version together with the document text.
	/// </summary>
	public static int linkDataVersionNum = 0;

	public string Path{
		get {
			return baseFilePath;
		}
	}

	public static AbUrlDataManager Instance {
		get {
			return _instance;
		}
	}


	List<RequiredFileInfo> m_RequiredFileInfo = new List<RequiredFileInfo>();
	public List<RequiredFileInfo> RequiredFileInfo{
		get {
			return m_RequiredFileInfo;
		}
		set {
			m_RequiredFileInfo = value;
		}
	}

	List<LoadedBundleInfo> m_LoadedBundles = new List<LoadedBundleInfo>();

	void Awake(){
		// Only the first instance to wake is kept. Later ones leave the static reference
		// unchanged.
		if (_instance == null) {
			_instance = this;	
		}
	}

	void Start () {
		urlLink = new List<AssetBundleUrlData>();
		// Replaces the serialized address with the base path joined to the file name.
		xmlDataOfUrl = baseFilePath + fileName;
		StartCoroutine(ParseXmlForAssestBundleLinks(xmlDataOfUrl));
	}

	void ReadLocalDocument(){
		var text = UnityEngine.PlayerPrefs.GetString("Pref_AbUrl", string.Empty);
		linkDataVersionNum = UnityEngine.PlayerPrefs.GetInt("Pref_Version", 0);
		if (string.IsNullOrEmpty(text)) {
			var txtFile = Resources.Load<TextAsset>("AssetBundlesURLData");
			text = txtFile.text;
		}
		// forceRead is true here, so the local copy always rebuilds the list whatever its version
		// number.
		ParseDocument(text, true);
		StoreDocinPref(text);
	}

	void StoreDocinPref(string text){
		UnityEngine.PlayerPrefs.SetString("Pref_AbUrl", text);
		UnityEngine.PlayerPrefs.SetInt("Pref_Version", linkDataVersionNum);
	}

	public IEnumerator ParseXmlForAssestBundleLinks(string linkData){
		ReadLocalDocument();
		var www = new WWW(linkData);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			DebugUtils.Warning("AbDatamanager:: error downloading :" + linkData + " ,Error:" + www.error);
		} else {
			DebugUtils.Log("www:" + www.text);

			var read = false;
			try {
				// read stays false when the parse throws, so a bad remote text is never stored.
				read = ParseDocument(www.text, false);
			} catch (System.Exception e) {
				// A document that does not parse leaves the local copy in use.
				DebugUtils.Warning("AbDatamanager:: error reading :" + linkData + " ,Error:" + e.Message);
				ReadLocalDocument();
			}
			if(read){
				StoreDocinPref(www.text);
			}
		}

		// Reached whether or not the download succeeded, so required files and levels are checked
		// against whichever list is current.
		SingleTon<AssetBundleUtil>.Instance.CheckRequiredFiles();
		GameManager.I.CheckLevels();
	}

	protected IEnumerator Initialize()
	{
		AssetBundles.AssetBundleManager.SetSourceAssetBundleURL("http://cdn.example/FlyingJatt/Bundles/");

		AssetBundleLoadManifestOperation request = AssetBundles.AssetBundleManager.Initialize();
		// Waits on the manifest load only when Initialize returned an operation.
		if (request != null)
			yield return StartCoroutine(request);
	}
	/// <summary>
	/// Expects a root with a version element carrying a latest attribute and an assetbundles
	/// element. For example, if the stored version is 3, a document with latest 3 and forceRead
	/// false returns false and leaves the list unchanged. With latest 4, the list is rebuilt, the
	/// stored version becomes 4, and the method returns true.
	/// </summary>
	bool ParseDocument(string a_text, bool forceRead){
		XDocument registrationDoc = XDocument.Parse(a_text);
		DebugUtils.Log(registrationDoc.ToString());
		var versionNum = registrationDoc.Root.Element("version").Attribute ("latest").Value;
		int versionInInt =  int.Parse(versionNum);
		if (versionInInt != linkDataVersionNum || forceRead) {
			urlLink.Clear();
			var query = from p in registrationDoc.Root.Element("assetbundles").Elements("assetbundle") select p;
			foreach (var item in query) {
				// XML allows an attribute name only once per element, so each assetbundle element
				// with a link attribute adds exactly one entry. Elements without one are skipped.
				foreach (var attr in item.Attributes()) {
					if (attr.Name == "link"){
						DebugUtils.Log("Link name : " + attr.Value);
						urlLink.Add(AssetBundleUrlData.Parse(item));
					}
				}
			}
			linkDataVersionNum = versionInInt;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Updates the entry with the same asset name if one exists, otherwise appends a new one, so
	/// there is at most one entry per name.
	/// </summary>
	public void AddRequiredFileInfo(string assetname, int ver, string text){
		var fileInfo = IsFilePresent(assetname);
		if (fileInfo) {
			fileInfo.text = text;
			fileInfo.version = ver;
		} else {
			RequiredFileInfo f = new RequiredFileInfo();
			f.version = ver;
			f.assetname = assetname;
			f.text = text;
			m_RequiredFileInfo.Add(f);
		}
	}

	RequiredFileInfo IsFilePresent(string assetname){
		for (int i = 0; i < m_RequiredFileInfo.Count; i++) {
			var f = m_RequiredFileInfo[i];
			if (f && f.assetname == assetname) {
				return f;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the text of the first entry with a matching name, or an empty string if none
	/// matches.
	/// </summary>
	public string GetTextForAsset(string assetname){
		for (int i = 0; i < m_RequiredFileInfo.Count; i++) {
			var f = m_RequiredFileInfo[i];
			if (f.assetname == assetname) {
				return f.text;
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// A name already registered keeps its first bundle. The new one is only logged.
	/// </summary>
	public void AddLoadedBundle(string a_name, AssetBundle bundle, bool AllAssetsLoaded){
		var b = GetBundleInfo(a_name);
		if (b) {
			DebugUtils.LogWarning ("AbUrlDataManager::AddLoadedBundle, bundle already present :" + a_name);
			return;
		}
		b = new LoadedBundleInfo ();
		b.bundle = bundle;
		b.Name = a_name;
		if (AllAssetsLoaded) {
			b.LoadAllAssets();	
		}
		m_LoadedBundles.Add (b);
	}

	public AssetBundle GetBundle(string bundleName){
		var bInfo = GetBundleInfo (bundleName);
		if (bInfo) {
			return bInfo.bundle;
		}
		return null;
	}

	public UnityEngine.Object GetAssetFromBundle(string bundleName, string assetName){
		var bInfo = GetBundleInfo (bundleName);
		if (bInfo) {
			return bInfo.LoadAsset(assetName);
		}
		return null;
	}

	public bool LoadAll(string bundleName){
		var bInfo = GetBundleInfo (bundleName);
		if (bInfo) {
			bInfo.LoadAllAssets();	
			return true;
		}
		DebugUtils.Warning ("LoadALL:: bundleInfo not found " + bundleName);
		return false;
	}

	public bool IsBundleLoaded(string bundleName){
		// List.Find returns null when no bundle has this name.
		return GetBundleInfo(bundleName) != null;
	}

	public void Unload(string bundleName, bool unLoadAllObjects){
		DebugUtils.Log ("AburlDataManager::Unload::" + bundleName + " UnloadAll :" + unLoadAllObjects);
		var b = GetBundleInfo (bundleName);
		if (b) {
			b.Unload(unLoadAllObjects);
		}
		m_LoadedBundles.Remove (b);
	}

	LoadedBundleInfo GetBundleInfo(string bundleName){
		// Case-sensitive match on Name. The first registered match wins.
		return m_LoadedBundles.Find(i=>i.Name==bundleName);
	}
}
