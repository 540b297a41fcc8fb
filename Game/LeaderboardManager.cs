/// <summary>
/// Sends a race's score to the Google Play leaderboard, on builds tagged GooglePlay.
/// </summary>
public static class LeaderboardManager
{
    private const string ScoreLeaderboardId = "score";

    public static void AddScore(int score)
    {
        if (DeployManager.ValidateTag("GooglePlay"))
        {
            PlayGameServices.submitScore(ScoreLeaderboardId, score);
        }
    }
}
