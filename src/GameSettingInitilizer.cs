/*
 * Loads game settings from a cached JSON string in PlayerPrefs at start and pushes them to
 * GameManager, while a download of the settings URL runs. When the downloaded text differs from
 * the cached string, it is parsed and applied, and the resulting settings are written back to the
 * cache. Invalid JSON leaves the current settings in place.
 */
using UnityEngine;
using JsonFx.Json;
using Ucss;
using System;

public class GameSettingInitilizer : MonoBehaviour
{
    [SerializeField]
    private string SettingsUrlLocation = string.Empty;

    /// <summary>
    /// Raw settings text last read from the cache or the download; each new download is compared
    /// against it.
    /// </summary>
    private string txtSettings;

    [SerializeField]
    private GameSettings settings;

    static string Pref_GamesettingsStore = "Pref_GamesettingsStore";

    void Start()
    {
        UCSS.HTTP.GetString(SettingsUrlLocation, OnTextDownloaded, OnError);
        txtSettings = PlayerPrefs.GetString(Pref_GamesettingsStore, string.Empty);
        DebugUtils.Log(GetJson(), DebugChannels.GameManager);
        Load();
    }

    private void OnError(string error, string transactionId)
    {
        DebugUtils.Log("Error: " + error, DebugChannels.GameManager);
    }


    /// <summary>
    /// Compares raw strings, but the cache holds JsonWriter output of the settings object, so a
    /// download formatted differently from that output counts as new on every launch.
    /// </summary>
    private void OnTextDownloaded(string text, string transactionId)
    {
        bool isNewData = false;
        if (!txtSettings.Equals(text))
        {
            txtSettings = text;
            isNewData = true;
        }
        Load();
        if (isNewData)
        {
            // Save GameSettings
            string json = GetJson();
            DebugUtils.Log("storing settings: " + json, DebugChannels.GameManager);
            PlayerPrefs.SetString(Pref_GamesettingsStore, json);
        }
    }

    private string GetJson()
    {
        return JsonWriter.Serialize(settings);
    }

    private GameSettings GetObj(string data)
    {
        // JsonFx throws on text that is not valid JSON; that reads as no settings.
        try
        {
            return JsonReader.Deserialize<GameSettings>(data);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Pushes the settings to GameManager even when parsing fails, so the inspector values still
    /// reach GameConst.
    /// </summary>
    private void Load()
    {
        GameSettings gameSettings = GetObj(txtSettings);

        if (gameSettings != null)
        {
            settings = gameSettings;
        }
        GameManager.I.UpdateSettings(settings);
    }

}
