/*
 * Drives one button on the level-select screen. On enable, Setup decides whether the level is
 * level 1, is listed among the UIScenes bundles, or is already loaded. It then sets the download,
 * unavailable and selected overlays to match. A click on a level that still needs downloading
 * opens a confirm popup, while an available level goes straight to DownloadScene. DownloadScene
 * loads the level's bundle and shows progress on the slider, then runs Setup again. Unless a level
 * other than 1 failed to load, it then switches GameManager into single-player gameplay for this
 * level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelSelectItem : MonoBehaviour
{
    /// <summary>
    /// How Clicked reacts to each state: Download asks first, Available loads, and Unavailable and
    /// Downloading do nothing. Invalid is never assigned here.
    /// </summary>
    enum EState
    {
        Invalid,
        Unavailable,
        Download,
        Available,
        Downloading
    }

    #region SERIALIZED_FIELDS
    /// <summary>
    /// Level number; level 1 always counts as available, and any other level must match a UIScenes
    /// asset named level_ plus this number.
    /// </summary>
    [SerializeField]
    int level_index;

    [SerializeField]
    GameObject unAvailalbeGO;

    [SerializeField]
    GameObject TapToDownloadGO;

    [SerializeField]
    GameObject selectedGO;

    [SerializeField]
    Slider _slider;

    #endregion

    #region PRIVATE_FIELDS
    bool available;
    string level_name;
    EState state;
    #endregion
    
    #region PRIVATE_METHODS
    /// <summary>
    /// For level_index 3 this returns level_3, the name matched against bundle asset names and used
    /// to load the scene.
    /// </summary>
    string GetLevelName()
    {
        return "level_" + level_index;
    }

    void OnEnable()
    {
        Setup();
    }

    void Setup()
    {
        available = false;
        bool loaded = false;
        bool isCalidLevel = false;
        level_name = GetLevelName();
        // Setup only turns the selected overlay on; DeselectItem turns it off.
        if (GameVars.LevelNo == level_index)
        {
            selectedGO.SetActive(true);
        }
        if (level_index == 1)
        {
            isCalidLevel = true;
        }
        else
        {
            // Checks every UIScenes entry; a match on the asset name marks the level as
            // downloadable.
            List<AssetBundleUrlData> availalbeScenes = SingleTon<AssetBundleUtil>.Instance.GetAllAssetInfo(EBundleTypes.UIScenes.ToString());

            loaded = SingleTon<AssetBundleUtil>.Instance.IsBundleLoaded(level_name);

            for (int i = 0; i < availalbeScenes.Count; i++)
            {
                if (availalbeScenes[i].assetname.Equals(level_name))
                {
                    available = true;
                }
            }
        }

        // Order matters: the state starts as Unavailable, becomes Download if the level is listed,
        // becomes Available if it is loaded, and level 1 overrides all three. For example, level 4
        // that is listed and loaded ends as Available with the tap overlay hidden.
        state = EState.Unavailable;
        if (available)
        {
            state = EState.Download;
            if (TapToDownloadGO)
            {
                TapToDownloadGO.SetActive(true);
            }
        }
        if (loaded)
        {
            state = EState.Available;
            TapToDownloadGO.SetActive(false);
        }
        // The unavailable overlay depends only on the listing, so a loaded level with no matching
        // entry still shows it, except for level 1.
        if (unAvailalbeGO)
        {
            unAvailalbeGO.SetActive(!available);
        }

        if (isCalidLevel)
        {
            state = EState.Available;
            if (TapToDownloadGO)
            {
                TapToDownloadGO.SetActive(false);
            }
            if (unAvailalbeGO)
            {
               unAvailalbeGO.SetActive(false);
            }
        }

        // The slider stays hidden until DownloadScene shows it; the Setup call after a load hides
        // it again.
        if (_slider)
        {
            _slider.gameObject.SetActive(false);
        }
    }

    #endregion
    #region PUBLIC_METHODS_UI
    /// <summary>
    /// Acts on the state that Setup last computed; DownloadScene sets Downloading first, so taps
    /// made while a load is running start nothing.
    /// </summary>
    public void Clicked()
    {
        DebugUtils.Log("Clicked" + level_index + " :" + state, 14, DebugCategory.ALL);

        if (state == EState.Unavailable)
        {

        }
        else if (state == EState.Download)
        {
            Privador.UI.UIPopUpManager.Instance.ShowPopup("Load Level?", "Assets need to be loaded, Do you want to continue ? \nAdditional Data might be used. \nWifi connection is preffered.",
                yesCallback, noCallback);
        }
        else if (state == EState.Available)
        {
            DownloadScene();
        }
        else if (state == EState.Downloading)
        {

        }
    }

    /// <summary>
    /// Runs when the user confirms the download popup.
    /// </summary>
    void yesCallback()
    {
        DownloadScene();
    }

    /// <summary>
    /// Declining the popup leaves the state as Download, so a later tap asks again.
    /// </summary>
    void noCallback()
    {

    }
    /// <summary>
    /// Clears this item's selection highlight.
    /// </summary>
    public void DeselectItem()
    {
        selectedGO.SetActive(false);
    }
    #endregion

    void DownloadScene()
    {
        // A level counts as new only when its bundle was not loaded before this load.
        bool newLevel = state == EState.Download;
        // Set before the load starts, so clicks during the load fall into the ignored Downloading
        // branch.
        state = EState.Downloading;

        if (_slider)
        {
            _slider.gameObject.SetActive(true);
        }
        TapToDownloadGO.transform.GetChild(0).gameObject.SetActive(false);//the arrow needs to go
        // The completion lambda receives a success flag, and DownloadProgress receives progress
        // values while the load runs.
        SingleTon<AssetBundleUtil>.Instance.LoadUISceneFromBundle(level_name, true, true, (bool success) =>
        {
            DebugUtils.Log("adding new level" + level_name + " successs:" + success, 14, DebugCategory.ALL);
            // Setup runs before any navigation so the button shows the bundle's new loaded state.
            Setup();
            // A failed download stops here; level 1 needs no bundle and goes on.
            if (!success && level_index != 1)
            {
                return;
            }
            if (success && newLevel)
            {
                // MaxLevels grows only on a successful load of a new level.
                GameVars.MaxLevels++;
            }

            // The mode is set and the data reset before the level is selected, the page moves from
            // main_menu to gameplay, and the start events are logged.
            GameManager.I.GameMode = EGameModes.SINGLE;
            GameManager.I.ResetData();
            GameManager.I.SelectLevel(level_index);
            selectedGO.SetActive(true);

            GameManager.I.PageNavigation("Play", "main_menu", "gameplay");

            GameManager.I.LogGameplayEvent("SinglePlayer_level_start");
            GameManager.I.LogStartSinglePlayerLevelTime();
        }
        ,
        DownloadProgress
        );

    }
    /// <summary>
    /// Writes progress straight into the slider value; how it displays depends on the slider's own
    /// range.
    /// </summary>
    void DownloadProgress(float a_progress)
    {
        if (_slider)
        {
            _slider.value = a_progress;
        }
    }
}
