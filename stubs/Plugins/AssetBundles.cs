// Stands in for the asset-bundle sample's manager pieces that src/AssetBundles/AssetBundleManager.cs builds on.
using System;
using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>
        /// Always "Android" in this stub, unlike the asset-bundle sample's Utility, which names the
        /// current build target or runtime platform, so every bundle URL points at the Android
        /// folder.
        /// </summary>
        public static string GetPlatformName() { return "Android"; }
    }

    public static class AssetBundleManager
    {
        static string baseUrl = string.Empty;

        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        public static void SetSourceAssetBundleURL(string url)
        {
            baseUrl = url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>Starts loading the platform's manifest bundle; the operation is updated every frame until done.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            string platform = Utility.GetPlatformName();
            AssetBundleLoadManifestOperation operation = new AssetBundleLoadManifestOperation(platform, "AssetBundleManifest", typeof(AssetBundleManifest));
            PluginLoop.Until(() => !operation.Update());
            return operation;
        }

        internal static string BundleUrl(string bundleName)
        {
            return baseUrl + Utility.GetPlatformName() + "/" + bundleName;
        }
    }

    /// <summary>The finished load: the asset, or null when the bundle or asset was missing.</summary>
    internal class LoadRequest
    {
        public bool isDone = true;
        public UnityEngine.Object asset;
    }

    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        readonly string bundleName;
        readonly string assetName;
        WWW www;
        internal LoadRequest m_Request;

        /// <summary>
        /// The type argument is ignored here; Update loads the asset by name alone, unlike the
        /// sample, which passes the type to LoadAssetAsync.
        /// </summary>
        public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;
        }

        public override T GetAsset<T>()
        {
            return m_Request != null ? m_Request.asset as T : null;
        }

        /// <summary>True while the bundle is still downloading.</summary>
        public override bool Update()
        {
            if (m_Request != null)
                return false;
            if (www == null)
                www = new WWW(AssetBundleManager.BundleUrl(bundleName));
            if (!www.isDone)
                return true;
            if (!string.IsNullOrEmpty(www.error))
                Debug.LogWarning("AssetBundles: " + bundleName + ": " + www.error);
            AssetBundle bundle = string.IsNullOrEmpty(www.error) ? www.assetBundle : null;
            m_Request = new LoadRequest { asset = bundle ? bundle.LoadAsset(assetName) : null };
            return false;
        }

        public override bool IsDone()
        {
            return m_Request != null && m_Request.isDone;
        }
    }
}
