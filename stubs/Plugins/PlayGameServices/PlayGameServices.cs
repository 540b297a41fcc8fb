// Stand-in for PlayGameServices (Prime31 Play Game Services plug-in): no player is ever signed
// in; signing in fails, and achievements and scores are only logged.
using UnityEngine;

public class PlayGameServices
{
    public static bool isSignedIn()
    {
        return false;
    }

    public static void authenticate()
    {
        Debug.Log("PlayGameServices: sign-in failed, no service");
    }

    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        Debug.Log("PlayGameServices: achievement " + achievementId + " unlocked, not sent, not signed in");
    }

    public static void submitScore(string leaderboardId, long score)
    {
        Debug.Log("PlayGameServices: score " + score + " for " + leaderboardId + " not sent, not signed in");
    }

    public static void showAchievements()
    {
        Debug.Log("PlayGameServices: show achievements, not signed in");
    }
}
