// Stand-in for the multiplayer lobby screen of the game's "MainMenu" Unity scene: the match buttons
// and the race-mode toggles.
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    static void BuildLobby(GameObject canvas)
    {
        var lobby = Screen<MultiplayerLobbyScreen>(canvas, UIEnums.UIScreenID.MultiplayerLobby,
            "CreateMatch", "CreateGameWithInvitation", "AcceptInvitations", "Back");
        lobby.transform.FindChild("Back").GetComponent<Button>().onClick.AddListener(lobby.GoBack);
        var group = Obj("Modes", lobby.gameObject).AddComponent<ToggleGroup>();
        Set(lobby, "toggleGroup", group);
        foreach (string mode in new[] { "Knockout", "1 on 1" })
        {
            var toggle = Obj(mode, group.gameObject).AddComponent<Toggle>();
            toggle.group = group;
            toggle.isOn = mode == "Knockout";
            toggle.onValueChanged.AddListener(on => lobby.SetCurrentGameMode());
        }
    }
}
