/*
 * In-app store screen. InitValues runs on Awake and again on each opening. If the store plugin is
 * not initialised, it shrinks the panel layout and hides every purchase panel, leaving the error
 * message in place. Otherwise it hides the error, shows the panels, fills the IAPButtonInfo
 * children from the store's IAP entries and registers PurchaseSuccess. Clicks start purchases
 * chosen by button name and refresh the coin label; PurchaseSuccess refreshes the label again and
 * hides the banner requested in OnEnable.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;



/// <summary>
/// All In App Store UI operations
/// 
/// Return from this scene when
/// - close
/// 
/// Make all buttons inactive when
/// - its not initilised
/// - User could not connect to store
/// 
/// Provides refernce to store UI to update all required information
/// 
/// Initilised Refernces
///  - local button counts
///  - :Other game reference for passing them 
///  
/// PurchaseSucess::OnCallback
/// Handles the scene update and UI Update after a purchse is completed
/// </summary>
public class StoreScreen : UIScreen
{
    #region PRIVATE_VARIABLE

    private bool initilised = false;
    [SerializeField]
    private Text coinsLabel;
    [SerializeField]   
    private GameObject m_ErrorMessage;
    [SerializeField]   
    private GameObject[] m_PanelIAP;
    private PrivadorPlugin.PrivadorStore m_StoreReff;
    #endregion
    #region MONOBEHAVIOUR_METHODS


    public override void Awake()
    {
        base.Awake();
        InitValues();
    }
    void InitValues()
    {
        DebugUtils.Log("------------- Store page initvalues ---------------------------");
        // get store  pointer
        m_StoreReff = PrivadorPlugin.PrivadorStore.GetInstance();

        // This line needs m_PanelIAP to have at least one entry, and it takes that entry's parent
        // as the layout container for all panels.
        GameObject layoutParent = m_PanelIAP[0].transform.parent.gameObject;

        // initialized ? 
        if (!m_StoreReff.IsInitilised)
        {
            // IF NOT INIT... error massage displayed now
            if (layoutParent)
            {
                RectTransform layoutRect = layoutParent.GetComponent<RectTransform>();
                if (layoutRect)
                {
                    // Returning after this branch leaves m_ErrorMessage as it is and skips
                    // registering the purchase callback.
                    layoutRect.sizeDelta = new Vector2(3.0f, 0.25f);
                }
            }
            // deactivate all object in store ... error message is there now.
            for (int i = 0; i < m_PanelIAP.Length; i++)
            {
                m_PanelIAP[i].SetActive(false);
            }
            DebugUtils.Log("------------- Store page initvalues END  STORE NOT INITED ---------------------------");
            return;

        }
        else/// IF INITED
        {
            if (layoutParent)
            {
                RectTransform layoutRect = layoutParent.GetComponent<RectTransform>();
                if (layoutRect)
                {
                }
            }
        }
        // deactivate error message.. we must have a valid store then.
        m_ErrorMessage.SetActive(false);

        // activate all panel
        for (int i = 0; i < m_PanelIAP.Length; i++)
        {
            m_PanelIAP[i].SetActive(true);
        }


        // Populate the buttons with iap data from store object
        if (m_StoreReff)
        {

            // Passing true includes inactive children in the search as well.
            IAPButtonInfo[] btns = gameObject.GetComponentsInChildren<IAPButtonInfo>(true);
            int btnCnt = 0;

            for (int i = 0; i < m_StoreReff.IAPValues.Length; i++)
            {
                IAPData data = m_StoreReff.IAPValues[i];
                bool result = false;
                DebugUtils.Log("StoreData:" + data.ToString()+"  inapp buttons:"+ btns.Length);
                // Each IAP entry goes to the first button whose UpdateValues returns true; btnCnt
                // counts the entries that found a button.
                for (int b = 0; b < btns.Length; b++)
                {
                    IAPButtonInfo btn = btns[b];
                    result = btn.UpdateValues(data.Item, data.cost, data.reward + " Blossoms");
                    if (result)
                    {
                        DebugUtils.Log("IAP ButtonUpdated::");
                        ++btnCnt;
                        break;
                    }

                }

            }

            // initilised is set only when every IAP entry found a button; for example, 5 entries
            // need a btnCnt of 5.
            if (btnCnt >= m_StoreReff.IAPValues.Length)
            {
                initilised = true;
            }
        }

        if (m_StoreReff != null)
        {
            // The callback is registered on every pass that reaches this point, so each opening
            // sets it again.
            m_StoreReff.setSuccessCallback(PurchaseSuccess);
        }
        DebugUtils.Log("------------- Store page initvalues END ---------------------------");
    }

    public override void Update()
    {
        base.Update();
    }
    #endregion



    #region PUBLIC_METHODS
    //----------------------------buttons---------------------------

    public override void OnButtonClick(Button button)
    {

        base.OnButtonClick(button);
        // Without a store reference, any click only goes back a screen.
        if (m_StoreReff == null)
        {
            DebugUtils.LogWarning("StoreScreen:: onButtonClick::store reff is null"); 
            UIScreenManager.Instance.GoBack();
            return;
        }
        switch (button.name)
        {
            case "Close":
                UIScreenManager.Instance.GoBack();
                GameManager.I.PageNavigation(button.name, "store", "main_menu");
                break;
            // Names btn1 to btn5 map to Coins_Level1 to Coins_Level5, and each attempt is logged
            // right after the purchase request.
            case "btn1":
                m_StoreReff.purchase(IAPItems.Coins_Level1);
                GameManager.I.LogTryBuy(IAPItems.Coins_Level1.ToString());
                break;
            case "btn2":
                m_StoreReff.purchase(IAPItems.Coins_Level2);
                GameManager.I.LogTryBuy(IAPItems.Coins_Level2.ToString());
                break;
            case "btn3":
                m_StoreReff.purchase(IAPItems.Coins_Level3);
                GameManager.I.LogTryBuy(IAPItems.Coins_Level3.ToString());
                break;
            case "btn4":
                m_StoreReff.purchase(IAPItems.Coins_Level4);
                GameManager.I.LogTryBuy(IAPItems.Coins_Level4.ToString());
                break;
            case "btn5":
                m_StoreReff.purchase(IAPItems.Coins_Level5);
                GameManager.I.LogTryBuy(IAPItems.Coins_Level5.ToString());
                break;
            default:
                break;
        }
        // The label is refreshed after any click, but a purchase that completes later is shown
        // through PurchaseSuccess.
        coinsLabel.text = "Blossom :" + PlayerProfiler.GetInstance.GetTotalCoins();
    }
    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);
        if (opening)
        {
            GameManager.I.ViewPage("store");
            InitValues();
        }
        else
        {

        }
    }
    #endregion

    void OnEnable()
    {
        coinsLabel.text = "Blossom :" + PlayerProfiler.GetInstance.GetTotalCoins().ToString();
        // The banner requested here is hidden again in PurchaseSuccess.
        if (GoogleAds.GetInstance)
            GoogleAds.GetInstance.RequestBanner();
    }

    // Purchase Success
    void PurchaseSuccess(params  object[] args)
    {
        coinsLabel.text = "Blossom :" + PlayerProfiler.GetInstance.GetTotalCoins().ToString();
        // The first callback argument is taken as the purchased item's name for the success log.
        string  itemName = args[0].ToString();
        GameManager.I.LogBuySuccess(itemName);
        GoogleAds.GetInstance.HideBanner();
    }
}
