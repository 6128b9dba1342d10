/*
 * Shows one-time promotion buttons and reports a chosen item's ID and URL to registered listeners.
 * OnEnable disables buttons whose status is no longer UNCLICKED. OnButtonClick asks the clicked
 * button's OneTimeClickButton whether to go ahead, then disables that button and raises the
 * callback. buttonComp is a scratch field that both paths overwrite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public class CrossPromotionScreen : UIScreen
{
    private System.Action<int, string> m_CrossPromotionItemSelected;
    private OneTimeClickButton buttonComp;

    public void RegisterCrossPromotionItemSelected(Action<int, string> a_CrossPromotionItemSelected)
    {
        // Removing first stops a handler from being added twice, so registering it repeatedly
        // still gives one call per selection.
        this.m_CrossPromotionItemSelected -= a_CrossPromotionItemSelected;
        this.m_CrossPromotionItemSelected += a_CrossPromotionItemSelected;
    }

    public void UnRegisterCrossPromotionItemSelected(Action<int, string> a_CrossPromotionItemSelected)
    {
        this.m_CrossPromotionItemSelected -= a_CrossPromotionItemSelected;
    }

    private void OnEnable()
    {
        OneTimeClickButton[] childComps = this.gameObject.GetComponentsInChildren<OneTimeClickButton>();
        if (childComps != null)
        {
            for (int i = 0; i < childComps.Length; ++i)
            {
                this.buttonComp = childComps[i];
                // Only UNCLICKED buttons stay interactable; for every other status RewardGiven is
                // called again on each enable.
                bool interactable = (this.buttonComp.GetStatus() == OneTimeClickButton.ButtonStatus.UNCLICKED) ? true : false;
                this.buttonComp.GetComponent<Button>().interactable = interactable;

                if (!interactable)
                    this.buttonComp.RewardGiven();
            }
        }
    }

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);

        // Every button routed here must carry a OneTimeClickButton, since the result is used
        // without a null check.
        this.buttonComp = button.GetComponent<OneTimeClickButton>();
        bool shouldNavigate = this.buttonComp.ClickedItem();
        if (shouldNavigate)
        {
            this.buttonComp.GetComponent<Button>().interactable = false;
            if (this.m_CrossPromotionItemSelected != null)
                this.m_CrossPromotionItemSelected(this.buttonComp.ID, this.buttonComp.Url);
        }
    }
}
