// Stand-in for the Google Play Games leaderboard service, which is not rebuilt: it logs what it
// is sent.
public class AchievementsForGooglePlay
{
    public static AchievementsForGooglePlay Instance { get; } = new AchievementsForGooglePlay();

    public void UpdateLeaderBoard(string leaderboardId, int score)
    {
        UnityEngine.Debug.Log("Leaderboard " + leaderboardId + ": " + score);
    }
}
