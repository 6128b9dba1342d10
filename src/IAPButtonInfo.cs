using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store button for one IAP item; shows that item's label and cost once the store lists it.
/// </summary>
public class IAPButtonInfo : MonoBehaviour
{
    [SerializeField]
    private IAPItems item;
    [SerializeField]
    private Text labelText;
    [SerializeField]
    private Text costText;

    /// <summary>
    /// Returns true, after showing label and cost, only when this button is the one for storeItem.
    /// </summary>
    public bool UpdateValues(IAPItems storeItem, string cost, string label)
    {
        if (storeItem != item)
        {
            return false;
        }
        labelText.text = label;
        costText.text = cost;
        return true;
    }
}
