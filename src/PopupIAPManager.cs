using UnityEngine;

/// <summary>
/// Tells the player an item needs more gems and retries the purchase call once the gems are there.
/// </summary>
public class PopupIAPManager : SingleMonoBehaviour<PopupIAPManager>
{
    private int         pendingGemPrice;
    private GameObject  pendingTarget;
    private string      pendingMethodName;

    public void HandleGemPopup(int gemPrice, GameObject target, string className, string methodName)
    {
        MenuMessageManager.Instance.SetMessage(LanguageHelper.GetMessageNotEnoughGemsText(gemPrice));
        MenuMessageManager.Instance.SetOKButtonActive(true);
        MenuMessageManager.Instance.SetCanBeClosed(true);
        
        // Only the last call is remembered.
        pendingGemPrice     = gemPrice;
        pendingTarget       = target;
        pendingMethodName   = methodName;
    }

    void Update()
    {
        // A destroyed target reads as null, so a call left from an unloaded scene is not retried.
        if(pendingTarget != null && PlayerStats.totalGems >= pendingGemPrice)
        {
            GameObject target   = pendingTarget;
            pendingTarget       = null;
            target.SendMessage(pendingMethodName);
        }
    }
}
