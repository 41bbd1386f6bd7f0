// Stand-in for the rewarded video ad wrapper: no ad is available unless the host or a test says one is.
public static class TPVideoManager
{
    public static System.Action videoCompleted;
    public static bool adAvailable;
    public static bool watchedCompletely;

    public static bool IsAdAvailable(bool show) => adAvailable;

    public static void DisplayAd()
    {
        if (adAvailable)
            videoCompleted?.Invoke();
    }

    public static bool HasWatchedCompletely() => watchedCompletely;
}
