// Stand-in for the game's "MainMenu" Unity scene: the menu screens, popups and dialogs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    static void BuildMainMenu()
    {
        GameObject canvas = Obj("Canvas");
        var menu = Screen<MainMenu>(canvas, UIEnums.UIScreenID.MainMenu, "SinglePlayer", "Multiplayer", "level_selection",
            "STORE", "Options", "Upgrade", "AndroidGPG", "iOSGPG", "Prev", "Next", "Facebook", "Twitter", "GooglePlus");
        Btn(menu.gameObject, "Leaderboard", "Leaderboard", false);
        Btn(menu.gameObject, "Achievements", "Achievements", false);
        menu.canGoBack = false;
        Set(menu, "coins", Label(menu.gameObject, "Blossoms"));
        Set(menu, "distance", Label(menu.gameObject, "Highscore"));
        Set(menu, "m_RotationObject", Obj("Carousel"));
        Set(menu, "m_chars", new List<GameObject>());

        Screen<LevelSelection>(canvas, UIEnums.UIScreenID.LevelSelection, "Start", "Level_1");
        BuildStore(canvas);
        BuildLobby(canvas);

        var settings = Screen<Settings>(canvas, UIEnums.UIScreenID.Settings, "Help", "Credits", "Close");
        Set(settings, "musicToggle", Obj("Music", settings.gameObject).AddComponent<Toggle>());
        Set(settings, "soundToggle", Obj("Sound", settings.gameObject).AddComponent<Toggle>());
        Obj("Volume", settings.gameObject).AddComponent<Slider>().value = 1f;

        Screen<HelpScreen>(canvas, UIEnums.UIScreenID.Help, "Close");
        Label(canvas.transform.FindChild("Help").gameObject, "HowTo", "Swipe up to jump, swipe down to slide, hold to fly.");
        var credits = Screen<CreditsScreen>(canvas, UIEnums.UIScreenID.Credits, "Close");
        credits.m_CreditsTextFile = Asset("Credits");
        credits.m_CreditsDisplay = Label(credits.gameObject, "CreditsText");
        Screen<UIScreen>(canvas, UIEnums.UIScreenID.Upgrade, "Close");

        BuildDialogs(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.MainMenu);
    }

    static void BuildStore(GameObject canvas)
    {
        var store = Screen<StoreScreen>(canvas, UIEnums.UIScreenID.Store, "Close");
        GameObject layout = Obj("Packs", store.gameObject);
        var panels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            panels[i] = Obj("Pack" + (i + 1), layout);
            Button b = Btn(panels[i], "btn" + (i + 1), "");
            Add<IAPButtonInfo>(b.gameObject);
        }
        Set(store, "m_PanelIAP", panels);
        Set(store, "m_ErrorMessage", Label(store.gameObject, "Error", "Store not available").gameObject);
        Set(store, "coinsLabel", Label(store.gameObject, "Blossoms"));
    }

    /// <summary>The popup panel and the confirmation and information dialogs a menu scene holds.</summary>
    static void BuildDialogs(GameObject canvas)
    {
        GameObject popups = Obj("Popups", canvas);
        GameObject panel = Obj("Panel", popups);
        Add<UIPopUpManager>(popups, "panel", panel, "titleText", Label(panel, "Title"), "messageText", Label(panel, "Message"),
            "yesButton", Btn(panel, "Yes", "Yes"), "noButton", Btn(panel, "No", "No"), "okButton", Btn(panel, "Ok", "Ok"));

        GameObject confirm = Obj("ConfirmationScreen", canvas);
        GameObject cpanel = Obj("Panel", confirm, false);
        Btn(cpanel, "Yes", "YES"); Btn(cpanel, "No", "NO");
        Add<ConfirmationScreen>(confirm, "panel", cpanel, "message", Label(cpanel, "Message"));

        GameObject info = Obj("InformationScreen", canvas);
        GameObject ipanel = Obj("Panel", info, false);
        Btn(ipanel, "Ok", "OK");
        Add<InformationScreen>(info, "panel", ipanel, "message", Label(ipanel, "Message"));
    }
}
