// Stand-in for the AdMob banner wrapper: no ad network here, so showing or hiding a banner does nothing.
public static class TPAdmobManager
{
    public static void HideBanner() { }

    public static void ShowTopBanner(bool show) { }
}
