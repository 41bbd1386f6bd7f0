// Stand-in for the popup (interstitial) ad wrapper: no ad network here, so no ad is shown.
public enum PopupAddType { InGameAd }

public static class PopupAddManager
{
    public static void ShowPopupAd(PopupAddType type) { }
}
