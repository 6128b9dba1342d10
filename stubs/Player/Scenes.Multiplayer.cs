// Stand-in for the game's "Multiplayer" Unity scene: the loading page that hands on to the race level.
using UnityEngine;
using Privador.UI;

public static partial class Scenes
{
    static void BuildMultiplayer()
    {
        GameObject canvas = Obj("Canvas");
        var loading = Screen<LoadLevelScreen>(canvas, UIEnums.UIScreenID.Loading);
        Set(loading, "tipsLabel", Label(loading.gameObject, "Tip"));
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.Loading);
    }

    /// <summary>The level handler the managers keep (tag "LevelHandler"): it loads "level_1" and counts its chunks.</summary>
    static LevelHandler BuildLevelHandler(GameObject managers)
    {
        GameObject go = Obj("LevelHandler", managers);
        go.tag = "LevelHandler";
        return Add<LevelHandler>(go, "m_LevelPrefabs", ScriptableObject.CreateInstance<LevelDataScriptableObject>());
    }
}
