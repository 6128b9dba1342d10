/*
 * Drives the main menu. On enable it requests a banner ad, counts visits toward an interstitial
 * ad, fills the blossom and highscore labels, collects every child Button including inactive ones,
 * and shows the login button for the platform. Each frame, Update shows or hides Leaderboard and
 * Achievements by login state and relabels the iOS login button. Button clicks are routed by
 * GameObject name to screens, sign-in or sign-out, or a carousel rotation. The
 * isMultiplayerBtnClicked flag links a Multiplayer click made while signed out to the later
 * OnGoogleLogin callback, which opens the lobby.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;
using System.Collections.Generic;
public class MainMenu : UIScreen
{
    /// <summary>
    /// These strings are both the text shown on the iOSGPG button and the values OnButtonClick
    /// compares against to choose between sign-in and sign-out.
    /// </summary>
    private const string LOGIN  = "Login";
    private const string LOGOUT = "Logout";

    [SerializeField]
    private Text                coins;
    [SerializeField]
    private Text                distance;
    [SerializeField]
    private GameObject          m_RotationObject;
    [SerializeField]
    private List<GameObject> m_chars = new List<GameObject>();
    [SerializeField]
    private GameObject quitPopUpRef;

    bool isIOSPlatform = true;
    bool firstLoad = true;
    /// <summary>
    /// Set by the Multiplayer button and cleared only by a successful sign-in callback. After a
    /// failed sign-in it stays set, so later failures keep showing the fixed login prompt.
    /// </summary>
    bool isMultiplayerBtnClicked = false;
    /// <summary>
    /// Filled in OnEnable; EnableGoogleLoginButton, Update and ActivateButtonsOnGoogleLogin all
    /// read it, so they depend on OnEnable having run first.
    /// </summary>
    Button[] gpgButtons;
    public override void Awake()
    {
        base.Awake();
        // Installs OnEscape as the handler held in the base class's onEscape field.
        onEscape = OnEscape;
    }

    private void OnEscape()
    {
        // The first press stores the popup manager's object and shows the quit popup. A press
        // while the reference is set only clears it through QuitNo, so escape alternates between
        // asking and resetting.
        if (quitPopUpRef == null)
        {
            quitPopUpRef = UIPopUpManager.Instance.gameObject;
            UIPopUpManager.Instance.ShowPopup("Do you want to Quit the game ?", QuitYes, QuitNo);
        }
        else
        {
            QuitNo();
        }
    }

    void QuitYes()
    {
        Application.Quit();
    }

    void QuitNo()
    {
        quitPopUpRef = null;
    }

    void OnEnable()
    {
        // Counts iPhone and the listed macOS players and editor as iOS, so running in the macOS
        // editor shows the iOS login button.
        isIOSPlatform = (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer);
        
        // Subscribed here and removed in OnDisable, so a disabled menu gets no login callbacks and
        // re-enabling does not stack duplicate handlers.
        FlyingJattMultiplayer.OnGoogleLogin += OnGoogleLogin;
        
        if ((GoogleAds.GetInstance))
        {
            GoogleAds.GetInstance.RequestBanner();
        }
        if(GameManager.I)
        {
            // The counter rises on every enable. For example, if AdDisplayPossibility were 3, an
            // interstitial would be requested on the 3rd, 6th and 9th visit.
            GameManager.AdDisplayChance++;
            if(GameManager.AdDisplayChance%GameConst.AdDisplayPossibility==0 && GoogleAds.GetInstance)
            {
                GoogleAds.GetInstance.RequestInterstitial();
            }
        }
        //Update blossoms and distance covered
        if(coins)
            coins.text = "Blossom: " + PlayerProfiler.GetInstance.GetTotalCoins();

        if( distance)
            distance.text = "Highscore: " + PlayerProfiler.GetInstance.GetMostDistanceCovered();

        //Analytic
        if(PrivadorPlugin.PrivadorAnalytics.GetInstance())
            PrivadorPlugin.PrivadorAnalytics.GetInstance().LogEvent("main_menu");

        // Passing true includes inactive children, because the platform login buttons and the
        // Leaderboard and Achievements buttons may be hidden when they are collected.
        gpgButtons = GetComponentsInChildren<Button>(true);
        EnableGoogleLoginButton();
    }

    void EnableGoogleLoginButton()
    {
        // Exactly one of AndroidGPG and iOSGPG ends up active; buttons with any other name are
        // left as they are.
        if (isIOSPlatform)
        {
            for (int i = 0; i < gpgButtons.Length; i++)
            {
                if (gpgButtons[i].name == "AndroidGPG")
                    gpgButtons[i].gameObject.SetActive(false);

                if (gpgButtons[i].name == "iOSGPG")
                    gpgButtons[i].gameObject.SetActive(true);
            }   
        }
        else
        {
            for (int i = 0; i < gpgButtons.Length; i++)
            {
                if (gpgButtons[i].name == "AndroidGPG")
                    gpgButtons[i].gameObject.SetActive(true);

                if (gpgButtons[i].name == "iOSGPG")
                    gpgButtons[i].gameObject.SetActive(false);
            }
        }
    }
    public override void Update()
    {
        base.Update();
        // Polled every frame rather than driven by the login event, so a sign-out made elsewhere
        // still hides Leaderboard and Achievements.
        if(FlyingJattMultiplayer.GetInstance)
        {
            ActivateButtonsOnGoogleLogin(FlyingJattMultiplayer.GetInstance.IsUserLoggedIn());
        }
    }
    
    void OnDisable()
    {
        FlyingJattMultiplayer.OnGoogleLogin -= OnGoogleLogin;
        if((GoogleAds.GetInstance))
        {
            GoogleAds.GetInstance.HideBanner();
        }
    }
    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        // Cases match GameObject names and there is no default, so a button renamed in the scene
        // simply does nothing.
        switch (button.name)
        {
            case "level_selection":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.LevelSelection, true);
                break;
            case "SinglePlayer":
                if(GameManager.I)
                {
                    // A missing TutorialPlayed key reads as 0, so any value other than 1 loads the
                    // Tutorial scene instead of level selection.
                    GameManager.I.GameMode = EGameModes.SINGLE;

                    //check the tutorial has to display or not
                    if (PlayerPrefs.GetInt("TutorialPlayed") == 1)
                        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.LevelSelection, true);
                    else
                        Application.LoadLevel("Tutorial");
                }
                break;
            case "Multiplayer":
                // Remembered so that, when the user is signed out, OnGoogleLogin opens the lobby
                // once sign-in succeeds.
                isMultiplayerBtnClicked = true;
                if (FlyingJattMultiplayer.GetInstance.IsUserLoggedIn())
                {
                    GameManager.I.GameMode = EGameModes.MULTIPLAYER;
                    UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MultiplayerLobby, true);
                }
                else
                {
                   FlyingJattMultiplayer.GetInstance.SignIn();
                }
                // Logged in both branches, including when sign-in has only been started and the
                // lobby is not yet shown.
                GameManager.I.PageNavigation(button.name, "main_menu", "multiplayer_lobby");
                break;
            case "STORE":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Store, true);
                GameManager.I.PageNavigation(button.name, "main_menu", "store");
                break;
            case "Options":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Settings, true);
                GameManager.I.PageNavigation(button.name, "main_menu", "settings");
                break;
            case "AndroidGPG":
                if (FlyingJattMultiplayer.GetInstance.IsUserLoggedIn())
                {
                    FlyingJattMultiplayer.GetInstance.SignOut();
                     GameManager.I.PageNavigation(button.name, "main_menu", "google_logout");
                }
                else
                {
                    FlyingJattMultiplayer.GetInstance.SignIn();
                    GameManager.I.PageNavigation(button.name, "main_menu", "google_login");
                }
                break;
            case "iOSGPG":
                Text txt = button.GetComponentInChildren<Text>();
                if (txt != null)
                {
                    // Here the label, not IsUserLoggedIn, picks the action. It is flipped at once,
                    // and Update then rewrites it every frame from IsUserLoggedIn.
                    if (txt.text == LOGIN)
                    {
                        FlyingJattMultiplayer.GetInstance.SignIn();
                        GameManager.I.PageNavigation(button.name, "main_menu", "google_login");
                        txt.text = LOGOUT;
                    }
                    else
                    {
                        FlyingJattMultiplayer.GetInstance.SignOut();
                        GameManager.I.PageNavigation(button.name, "main_menu", "google_logout");
                        txt.text = LOGIN;
                    }
                }
                break;
            case "Achievements":
                FlyingJattMultiplayer.GetInstance.ShowAchievementsUI();
                GameManager.I.PageNavigation(button.name, "main_menu", "achievement");
                break;
            case "Leaderboard":
                GameManager.I.PageNavigation(button.name, "main_menu", "leaderboard");
                FlyingJattMultiplayer.GetInstance.ShowLeaderBoard(string.Empty);
                break;
            case "Upgrade":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Upgrade, true);
                break;
			case "Facebook":
                break;
			case "Twitter":
                break;
			case "GooglePlus":
                break;
            case "Prev":
                // Sends a 120 degree step about the Y axis to AddTargetAngle by name, so three
                // presses make a full turn. With SendMessage's default options, Unity reports an
                // error if no component has that method.
                m_RotationObject.SendMessage("AddTargetAngle", new Vector3(0.0f, -120.0f, 0.0f));
                break;
            case "Next":
                m_RotationObject.SendMessage("AddTargetAngle", new Vector3(0.0f, 120.0f, 0.0f));
                break;
        }
    }

    void OnSelectYes()
    {
        DebugUtils.Log("YES Selected", 14);
    }

    void OnSelectNo()
    {
        DebugUtils.Log("NO selected", 14);
    }

    void OnSelectCancel()
    {
        DebugUtils.Log("Cancel Selected", 14);
    }

    void OnGoogleLogin(bool isSignedIn, string Message)
    {
        // On success the lobby opens only if sign-in came from the Multiplayer button. On failure
        // that path shows a fixed prompt, and any other path shows the callback's own message.
        if (isSignedIn)
        {
            if (isMultiplayerBtnClicked)
            {
                GameManager.I.GameMode = EGameModes.MULTIPLAYER;
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MultiplayerLobby, true);
                isMultiplayerBtnClicked = false;
            }
        }
        else
        {
            if (isMultiplayerBtnClicked)
                InformationScreen.GetInstance.ShowPage("Please Login to Google Play Games");
            else
                InformationScreen.GetInstance.ShowPage(Message);
        }
    }

    void ActivateButtonsOnGoogleLogin(bool isUserLoggedIn)
    {
        for (int i = 0; i < gpgButtons.Length; i++)
        {
            // Leaderboard and Achievements are shown only while the user is logged in.
            if (gpgButtons[i].name == "Leaderboard" || gpgButtons[i].name == "Achievements")
                gpgButtons[i].gameObject.SetActive(isUserLoggedIn);

            if (isIOSPlatform && gpgButtons[i].name == "iOSGPG")
            {
                Text txt = gpgButtons[i].GetComponentInChildren<Text>();
                if (txt != null)
                    txt.text = (isUserLoggedIn ? LOGOUT : LOGIN);
            }
        }
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);
        // Characters are active only while the menu is open, and each opening reports the
        // main_menu page view.
        if (opening)
        {
            SetCharsEnabledState(true);
            GameManager._ViewPage("main_menu");
            firstLoad = false;
        }
        else
        {
            SetCharsEnabledState(false);
        }
    }

    private void SetCharsEnabledState(bool a_newState)
    {
        for (int i = 0; i < m_chars.Count; i++)
        {
            m_chars[i].SetActive(a_newState);
        }
    }
}
