// Stand-in for the multiplayer lobby of the game's "MainMenu" Unity scene: the race-kind toggles and the
// quick match, invitation and inbox buttons.
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    static void BuildLobby(GameObject canvas)
    {
        var lobby = Screen<MultiplayerLobbyScreen>(canvas, UIEnums.UIScreenID.MultiplayerLobby,
            "CreateMatch", "CreateGameWithInvitation", "AcceptInvitations");
        var group = Obj("Kinds", lobby.gameObject).AddComponent<ToggleGroup>();
        Set(lobby, "toggleGroup", group);
        foreach (string kind in new[] { "Knockout", "1 on 1" })
        {
            var toggle = Obj(kind, group.gameObject).AddComponent<Toggle>();
            toggle.group = group;
            toggle.isOn = kind == "Knockout";
            toggle.onValueChanged.AddListener(on => lobby.SetCurrentGameMode());
        }
    }
}
