using UnityEngine;
using System.Collections.Generic;
using System;
using Privador.UI;



namespace Privador.UI
{
    /// <summary>
    /// Owns every UIScreen found among its children and keeps a back history of screen IDs, with
    /// each ID held at most once.
    /// </summary>
    public class UIScreenManager : MonoBehaviour
    {
        private UIEnums.UIScreenID currentScreen = UIEnums.UIScreenID.NONE;
        
        [SerializeField]
        private List<UIEnums.UIScreenID> _previousScreens = new List<UIEnums.UIScreenID>();

        //set in inspector
        public UIEnums.UIScreenID screenToStart = UIEnums.UIScreenID.NONE;


        public string loadLevelName = string.Empty;


        private static UIScreenManager _instance = null;
        public static UIScreenManager Instance
        {
            get
            {
                return _instance;
            }

        }

        void Awake()
        {
            // A second manager keeps the first as the instance and only logs, so the duplicate
            // stays in the scene but is never reachable through Instance.
            if (_instance != null)
            {
                DebugUtils.LogError("UIScreenManager - two or more ui managers created/found" + this.name);
                return;
            }

            _instance = this;
        }
     

        // Use this for initialization


        void Start()
        {
            if (screenToStart != UIEnums.UIScreenID.NONE)
            {
                // currentScreen is set to the start screen first so GoToScreen finds a valid
                // "from" screen; from NONE it would return early, since GetScreen finds nothing
                // for NONE.
                currentScreen = screenToStart;
               GoToScreen(screenToStart);
            }
        }

        //Handles android's back key functionality.
        void Update()
        {
            //Handle back key press.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIScreen currentScreen = GetCurrentScreen();
                if (currentScreen == null)
                    return;
                // onEscape runs before the back logic, so a screen's own escape action and the
                // return to a previous screen can both happen on one key press.
                if (currentScreen.onEscape != null)
                    currentScreen.onEscape();
                if (currentScreen.canGoBack)
                {
                    // With one entry or none in the history there is nowhere to go back to, so a
                    // quit prompt is shown instead.
                    if (_previousScreens.Count <= 1)
                    {
                        DebugUtils.Log("QuitPoopup", 14, DebugCategory.ALL);
                        UIPopUpManager.Instance.ShowPopup("Do you want to Quit the game ?", QuitYes, QuitNo);
                        
                    }
                    else
                        GoBack();
                }
            }
        }

        private void QuitYes()
        {
            Application.Quit();
        }

        void QuitNo()
        {
        }

        //Main function. This switches screen
        public void GoToScreen(UIEnums.UIScreenID screen, bool disableCurrentScreen = true)
        {
            DebugUtils.Log("GoToScreen::" + screen, 14, DebugCategory.ALL);
            UIScreen from = GetScreen(currentScreen);
            UIScreen to = GetScreen(screen);

            if (from == null)
            {
                DebugUtils.LogError("[UI Framework] - Could not find the screen : " + currentScreen + " : please make sure the screen exists");
                return;
            }

            if (to == null)
            {
                DebugUtils.LogError("[UI Framework] - Could not find the screen : " + screen + " : please make sure the screen exists");
                return;
            }


            if (from != to)
            {
                // An animated screen is closed through IsOpen unless it is already in its "Close"
                // state; only non-animated or already-closing screens are deactivated or layered.
                if (from.animator != null && !from.animator.GetCurrentAnimatorStateInfo(0).IsName("Close"))
                {
                    from.IsOpen = false;
                }
                else if (disableCurrentScreen)
                {
                    from.gameObject.SetActive(false);
                }
                else
                {
                    // When the current screen stays visible, the target is placed directly after
                    // it among its siblings so it draws on top.
                    to.transform.SetSiblingIndex(from.transform.GetSiblingIndex() + 1);
                }

                from.SetInteractable(false);
                from.MenuStateChanged(false);
            }

            if (!to.gameObject.activeInHierarchy)
            {
                to.gameObject.SetActive(true);
            }

            if (to.animator != null && !to.IsOpen)
            {
                if(to.animator != null)
                    if (!to.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
                        to.IsOpen = true;
            }

                to.SetInteractable(true);
                to.MenuStateChanged(true);

                // Both IDs are added only when absent, so revisiting a screen keeps its first
                // position in the history instead of appending it again.
                if (!_previousScreens.Contains(currentScreen))
                {
                    _previousScreens.Add(currentScreen);
                }
                if (!_previousScreens.Contains(screen))
                {
                    _previousScreens.Add(screen);
                }

                currentScreen = screen;
        }

        //There's no inspector mapping ID - Component ID. 
        //We get every screen component in this screen
        //and then fetch the correct one based on ID.
        UIScreen GetScreen(UIEnums.UIScreenID screenID)
        {
            // Inactive children are included, so hidden screens can still be found; this runs on
            // every lookup.
            UIScreen[] screens = GetComponentsInChildren<UIScreen>(true);
            foreach (UIScreen screen in screens)
            {
                if (screen.screenID == screenID)
                    return screen;
            }
            DebugUtils.Log("Cannot get the screen " + screenID, 14, DebugCategory.ALL);
            return null;
        }


        //Navigate back to previous screen.
        //Delete current screen ID from history
        public void GoBack()
        {
            int index = 0;

            UIEnums.UIScreenID currentScreenID = currentScreen;
            //If no previous screens are available send back to home view
            if (_previousScreens.Count <= 1 || _previousScreens.IndexOf(currentScreenID) == 0)
            {
                // With one entry or none in the history, or the current ID first in it, the player
                // falls back to MainMenu and the current ID is dropped from the history.
                GoToScreen(UIEnums.UIScreenID.MainMenu);
                _previousScreens.Remove(currentScreenID);
                return;
            }

            //If we are coming into previous screen from a different screen get the index of that screen (a screen can be previous with many screen)
            //Otherwise get the previous screen index (Normal flow back)
            if (_previousScreens.Contains(currentScreenID))
            {
                // The target is the entry just before the current ID.
                index = _previousScreens.IndexOf(currentScreenID) - 1;
            }
            else
            {
                index = _previousScreens.Count - 1;
            }

            GoToScreen(_previousScreens[index]);

            //Remove current screen index
            _previousScreens.Remove(currentScreenID);
        }

        public UIScreen GetCurrentScreen()
        {
            return GetScreen(currentScreen);
        }

        public void EnableOrDisableInput(UIEnums.UIScreenID screen, bool value)
        {
            UIScreen ui = GetScreen(screen);
            if (ui != null)
            {
                ui.canvasGroup.blocksRaycasts = value;
            }
        }


        public bool IsScreenOpened(UIEnums.UIScreenID screen)
        {
            // Means "present in the history", not "currently visible".
            return _previousScreens.Contains(screen);
        }
    }
}
