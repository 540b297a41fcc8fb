// Stand-in for GPGSUnityPlugin (Google Play Game Services real-time room bridge): there is no
// room, and the invitation screen answers nothing, so no match is ever found.
using UnityEngine;

public class GPGSUnityPlugin
{
    public static void ShowInvitePlayers(int minOpponents, int maxOpponents)
    {
        Debug.Log("GPGSUnityPlugin: invite " + minOpponents + "-" + maxOpponents + " players, no answer");
    }

    public static void LeaveRoom(string roomId)
    {
        Debug.Log("GPGSUnityPlugin: leave room " + roomId);
    }
}
