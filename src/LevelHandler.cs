/*
 * Sets up the level tiler for the selected level and loads level scenes named "level_" plus a
 * number. InitLevel finds the tiler by tag, gives it the prefabs listed for GameVars.LevelNo and
 * then initializes it, in that order. CheckLevels can load extra UI scene bundles and raises
 * GameVars.MaxLevels for each one that loads.
 */
using UnityEngine;
using Privador;
using UnityEngine.Events;
using System.Collections.Generic;

public class LevelHandler : MonoBehaviour
{
    #region variables

    //scriptableobject containing level prefabs
    [SerializeField]
    private LevelDataScriptableObject m_LevelPrefabs;

    private LevelTiler m_Tiler;
    #endregion


    [SerializeField]
    private bool b_checkNewLevels = false;
    #region Public methods

    public LevelTiler Tiler { get { return m_Tiler; } set { m_Tiler = value; } }

    public void InitLevel()
    {
        GetRefferences();
        SetupTilingPrefabs();
        m_Tiler.InitTiler();
    }

    /// <summary>
    /// If the level lists no prefabs, the tiler keeps whatever prefabs it already had.
    /// </summary>
    void SetupTilingPrefabs()
    {
        GameObject[] prefabs = m_LevelPrefabs.GetPrefabs(GameVars.LevelNo);
        if (prefabs != null && prefabs.Length > 0)
        {
            m_Tiler.SetPrefabs(prefabs);
        }
    }

    public int GetPrefabCount(int levelNo)
    {
        GameObject[] prefabs = m_LevelPrefabs.GetPrefabs(levelNo);
        if (prefabs != null && prefabs.Length > 0)
        {
            return prefabs.Length;
        }
        return 0;
    }

    #endregion

    void Start()
    {
        GetRefferences();
    }
    public void CheckLevels()
    {
        if (b_checkNewLevels)
        {
            CheckNewLevels();
        }
    }

    /// <summary>
    /// MaxLevels grows by one for each bundle whose callback reports success. Because info is
    /// declared inside the loop, each callback logs its own asset name.
    /// </summary>
    private void CheckNewLevels()
    {
        string bundleType = EBundleTypes.UIScenes.ToString();
        List<AssetBundleUrlData> data = SingleTon<AssetBundleUtil>.Instance.GetAllAssetInfo(bundleType);
        if (data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                AssetBundleUrlData info = data[i];
                SingleTon<AssetBundleUtil>.Instance.LoadUISceneFromBundle(info.assetname,false, false, (bool success) =>
                {
                    DebugUtils.Log("adding new level:"+info.assetname+" successs:"+success, DebugChannels.GameManager);

                    if (success)
                    {
                        GameVars.MaxLevels++;

                    }
                });

            }
        }
        else
        {
            DebugUtils.Log("CheckNewLevels:: count =0", DebugChannels.GameManager);
        }
    }

    /// <summary>
    /// For example, 3 gives "level_3", the pattern GameManager.OnLevelWasLoaded checks for.
    /// </summary>
    string GetLevelName(int level_index)
    {
        return "level_" + level_index;
    }

    /// <summary>
    /// Only level 1 loads a scene here; for any other level number this method does nothing.
    /// </summary>
    public void LoadScene()
    {
        string levelname = GetLevelName(GameVars.LevelNo);
        DebugUtils.Log("Load scene calling load  :" + levelname, DebugChannels.GameManager);

        if (levelname.Equals(GetLevelName(1)))
        {
            LoadDefault();
        }
    }

    /// <summary>
    /// Falls back to the level_1 scene when loading fails.
    /// </summary>
    void loadBundleFinishCalback(bool success)
    {

        DebugUtils.Log("Load scene callback :" + success, DebugChannels.GameManager);

        if (!success)
        {
            LoadDefault();
        }

    }

    void LoadDefault()
    {
        string deflevelname = GetLevelName(1);
        DebugUtils.Log("LoadDefault :" + deflevelname, DebugChannels.GameManager);
        Application.LoadLevel(deflevelname);
    }

    void GetRefferences()
    {
        // Searching level tiler
        if (m_Tiler == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("LevelTiler");
            if (go)
            {
                m_Tiler = go.GetComponent<LevelTiler>();
            }
        }
    }



}
