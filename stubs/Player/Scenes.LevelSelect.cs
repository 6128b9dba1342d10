// Stand-in for the level-selection part of the game's "MainMenu" Unity scene: the level items and the Dbf table loaders.
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    /// <summary>The level-selection screen with an item for each of levels 1 to 3, and the objects that log the Dbf tables.</summary>
    static LevelSelection BuildLevelSelect(GameObject canvas)
    {
        var screen = Screen<LevelSelection>(canvas, UIEnums.UIScreenID.LevelSelection, "Start");
        for (int level = 1; level <= 3; level++)
        {
            GameObject item = Obj("Item" + level, screen.gameObject);
            Button button = Btn(item, "Level_" + level, "Level " + level);
            GameObject download = Obj("Download", item, false);
            Label(download, "Arrow", "↓");
            Label(download, "Text", "Tap to download");
            Slider slider = Obj("Progress", item, false).AddComponent<Slider>();
            var select = Add<LevelSelectItem>(item, "level_index", level, "TapToDownloadGO", download, "_slider", slider,
                "unAvailalbeGO", Label(Obj("Locked", item, false), "Text", "Coming soon").transform.parent.gameObject,
                "selectedGO", Label(Obj("Selected", item, false), "Text", "Selected").transform.parent.gameObject);
            button.onClick.AddListener(select.Clicked);
        }

        GameObject dbf = Obj("Dbf");
        Add<LevelSelectionDbf>(dbf);
        Add<TestDbf>(dbf);
        return screen;
    }
}
