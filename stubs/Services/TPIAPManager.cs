// Stand-in for the in-app billing wrapper: billing answers unpaid; purchase events fire only when a test raises them.
public enum IAPRequestState { RequestFailed, RequestSuccess }

public static class TPIAPManager
{
    public static System.Action<string> iapPurchaseConsumableSuccessEvent;
    public static System.Action iapPurchaseConsumableFailEvent;

    public static IAPRequestState requestState = IAPRequestState.RequestFailed;

    public static string coin1xStr = "coin1x";
    public static string coin2xStr = "coin2x";
    public static string coin3xStr = "coin3x";
    public static string coin4xStr = "coin4x";
    public static string gem1xStr = "gem1x";
    public static string gem2xStr = "gem2x";
    public static string gem3xStr = "gem3x";
    public static string gem4xStr = "gem4x";

    public static void ClearAllEvents()
    {
        iapPurchaseConsumableSuccessEvent = null;
        iapPurchaseConsumableFailEvent = null;
    }
}
