/*
 * Handles the daily reward when the screen opens. If the DailyReward component says a reward is
 * due, Reward is requested; otherwise the MainMenu scene loads at once. RewardCallback, registered
 * only while the screen is enabled, shows the amount, credits the coins and lights the day
 * markers. The component comes from the serialized field or, when that is empty, from an object
 * tagged DailyReward. The COLLECT button also loads MainMenu.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;
using System.Collections.Generic;


public class DailyRewardScreen : UIScreen
{
    
    [SerializeField]
    private DailyReward dailyRewardComp;

    [SerializeField]
    private Text m_lblCoinsRewarded;

    [SerializeField]
    private List<GameObject> m_lstUncollected;

    [SerializeField]
    private List<GameObject> m_lstCurrent;

    [SerializeField]
    private List<GameObject> m_lstCollected;

    public override void Awake()
    {
        base.Awake();
        GetDailyRewardComp();
    }

    void OnEnable()
    {
        // Resetting to "0" on each enable keeps an earlier amount from showing before the callback
        // arrives.
        m_lblCoinsRewarded.text = "0";
        if (dailyRewardComp)
        {
            dailyRewardComp.RegisterCallback(DailyReward.InitType.ON_REWARD, RewardCallback);
        }
    }


    void OnLevelWasLoaded(int level)
    {
    }


    void OnDisable()
    {
        if (dailyRewardComp)
        {
            dailyRewardComp.DeRegisterCallback(DailyReward.InitType.ON_REWARD, RewardCallback);
        }
    }

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        if (button.name == "COLLECT")
        {
            GotoMenu();
        }
    }

    void GotoMenu()
    {
        Application.LoadLevel("MainMenu");
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);
        if (opening)
        {
            CheckReward();
        }
    }

    private void CheckReward()
    {
        // The lookup is repeated here because the one in Awake may have found no tagged object.
        GetDailyRewardComp();
        if (dailyRewardComp)
        {
            bool isRewarded = dailyRewardComp.CheckReward();
            if (isRewarded)
            {
                dailyRewardComp.Reward();
            }
            else
            {
                GotoMenu();
            }
        }
    }

    private void GetDailyRewardComp()
    {
        if (dailyRewardComp  == null)
        {
            GameObject dailyRewardGO = GameObject.FindGameObjectWithTag("DailyReward");
            if (dailyRewardGO)
            {
                dailyRewardComp = dailyRewardGO.GetComponent<DailyReward>();
            }
        }
    }


    void RewardCallback(int type, int quantity, int daysInRow)
    {
        // Decrementing turns the one-based day count into the zero-based index of today's slot.
        daysInRow--;
        m_lblCoinsRewarded.text = quantity.ToString();
        GameManager.I.AddCoins(quantity);
        //disable all the day rewards
        for (int i = 0; i < 5; i++)
        {
            m_lstUncollected[i].SetActive(false);
            m_lstCurrent[i].SetActive(false);
            m_lstCollected[i].SetActive(false);
        }
        // With daysInRow 3, index 2 is current: slots 0 and 1 show collected, 2 current, and 3 and
        // 4 uncollected. Above 5, all five show collected and none current.
        for (int i = 0; i < 5; i++)
        {
            if (i < daysInRow)
            {
                m_lstCollected[i].SetActive(true);
            }
            if (i == daysInRow)
            {
                m_lstCurrent[i].SetActive(true);
            }
            if (i > daysInRow)
            {
                m_lstUncollected[i].SetActive(true);
            }
        }
    }
}
