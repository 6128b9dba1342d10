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
        BuildCarousel(menu);

        BuildLevelSelect(canvas).m_iMissionIndex = 1;
        BuildLoading(canvas);
        BuildLevelHandler();
        BuildStore(canvas);

        var settings = Screen<Settings>(canvas, UIEnums.UIScreenID.Settings, "Help", "Credits", "Close");
        Toggle music = Obj("Music", settings.gameObject).AddComponent<Toggle>(), sound = Obj("Sound", settings.gameObject).AddComponent<Toggle>();
        Slider volume = Obj("Volume", settings.gameObject).AddComponent<Slider>();
        music.isOn = sound.isOn = true;
        volume.value = 1f;
        Set(settings, "musicToggle", music);
        Set(settings, "soundToggle", sound);
        music.onValueChanged.AddListener(on => settings.ToggleMusic());
        sound.onValueChanged.AddListener(on => settings.ToggleSound());
        volume.onValueChanged.AddListener(v => settings.MusicSlider(volume));
        BuildCrossPromotion(settings.gameObject);

        Screen<HelpScreen>(canvas, UIEnums.UIScreenID.Help, "Close");
        Label(canvas.transform.FindChild("Help").gameObject, "HowTo", "Swipe up to jump, swipe down to slide, hold to fly.");
        var credits = Screen<CreditsScreen>(canvas, UIEnums.UIScreenID.Credits, "Close");
        credits.m_CreditsTextFile = Asset("Credits");
        credits.m_CreditsDisplay = Label(credits.gameObject, "CreditsText");
        Screen<UIScreen>(canvas, UIEnums.UIScreenID.Upgrade);
        BuildLobby(canvas);

        BuildDialogs(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.MainMenu);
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
