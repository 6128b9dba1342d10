/*
 * Defines asset bundle loads as operations that a coroutine can yield on. AssetBundleLoadOperation
 * implements IEnumerator, so StartCoroutine keeps waiting while IsDone is false, with Current
 * always null. The simulation subclass is done at once and hands back the object it was given. The
 * manifest operation, once its request is done, stores the loaded AssetBundleManifest on
 * AssetBundleManager and returns false to stop updating. LoadedAssetBundle pairs a bundle with a
 * reference count that starts at 1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace AssetBundles
{
	//	 class to represent the information of aeeetbundles in manifest
	public class LoadedAssetBundle
	{
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;
		
		public LoadedAssetBundle(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			m_ReferencedCount = 1;
		}
	}

	public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
	{
		public abstract T GetAsset<T>() where T : UnityEngine.Object;
	}
	
	public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
	{
		private UnityEngine.Object m_SimulatedObject;
		
		public AssetBundleLoadAssetOperationSimulation (UnityEngine.Object simulatedObject)
		{
			m_SimulatedObject = simulatedObject;
		}
		
		public override T GetAsset<T>()
		{
			// Yields null when the simulated object is not a T.
			return m_SimulatedObject as T;
		}
		
		public override bool Update()
		{
			return false;
		}
		
		public override bool IsDone()
		{
			return true;
		}
	}

	// Class takes care of loading manifestbundle and getting from getasset function
	public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
	{
		public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
			: base(bundleName, assetName, type)
		{
		}
		
		public override bool Update()
		{
			base.Update();
			
			// Returns true while the request is still loading, which keeps the operation updating.
			if (m_Request != null && m_Request.isDone)
			{
				AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
				return false;
			}
			else
				return true;
		}
	}
	
	// Abstract class for keeping track of the loading process of the asset bundle.
	public abstract class AssetBundleLoadOperation : IEnumerator
	{
		public abstract bool Update();
		
		public abstract bool IsDone();
		
		#region IEnumerator implementation
		
		public object Current {
			get {
				return null;
			}
		}
		
		public bool MoveNext ()
		{
			// Returning true keeps a yielding coroutine suspended for another frame.
			return !IsDone ();
		}
		
		public void Reset ()
		{
		}
		
		#endregion
	}
}
