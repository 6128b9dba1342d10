// Stand-in for the store parts of the game's "MainMenu" Unity scene: the Store screen with its coin
// pack buttons, and the cross-promotion panel inside the Settings screen.
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    static void BuildStore(GameObject canvas)
    {
        var store = Screen<StoreScreen>(canvas, UIEnums.UIScreenID.Store, "Close");
        GameObject layout = Obj("Packs", store.gameObject);
        layout.AddComponent<RectTransform>();
        var panels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            panels[i] = Obj("Pack" + (i + 1), layout);
            Button b = Btn(panels[i], "btn" + (i + 1));
            Add<IAPButtonInfo>(b.gameObject, "item", (IAPItems)i, "labelText", Label(b.gameObject, "Label"),
                "costText", Label(panels[i], "Cost"));
        }
        Set(store, "m_PanelIAP", panels);
        Set(store, "m_ErrorMessage", Label(store.gameObject, "Error", "Store not available").gameObject);
        Set(store, "coinsLabel", Label(store.gameObject, "Blossoms"));
    }

    /// <summary>The "more games" panel: one-time buttons, each with its link and its received mark.</summary>
    static void BuildCrossPromotion(GameObject settings)
    {
        GameObject panel = Obj("CrossPromotion", settings);
        string[] games = { "RunnerRush", "SkyHopper" };
        for (int i = 0; i < games.Length; i++)
        {
            GameObject row = Obj("Promo" + (i + 1), panel);
            Button b = Btn(row, games[i], games[i]);
            Add<OneTimeClickButton>(b.gameObject, "ID", i + 1, "Url", "https://play.google.com/store/apps/details?id=com.example." + games[i].ToLowerInvariant(),
                "m_RewardReceived", Label(Obj("Received", row, false), "Text", games[i] + " received").transform.parent.gameObject);
        }
        Add<CrossPromotionScreen>(panel);
    }
}
