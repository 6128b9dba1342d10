namespace Privador.UI
{
    /// <summary>
    /// Enums shared by the UI framework.
    /// </summary>
    public class UIEnums
    {
        /// <summary>
        /// One ID per screen; UIScreenManager finds screens by this value.
        /// </summary>
        public enum UIScreenID
        {
            NONE,
            MainMenu,
            HUD,
            MultiplayerHUD,
            PauseMenu,
            MultiplayerPausePanel,
            GameOver,
            LevelFinish,
            LevelSelection,
            Loading,
            Settings,
            Credits,
            Help,
            Store,
            Upgrade,
            MultiplayerLobby,
            MultiplayerScore,
            RandomReward
        }
    }
}
