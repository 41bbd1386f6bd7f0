// Stand-in for the game-services (leaderboards, achievements) wrapper: no game service here, so nothing is posted.
public static class TPGameServicesManager
{
    public static void PostScores() { }

    public static void PostInGameAchievements() { }
}
