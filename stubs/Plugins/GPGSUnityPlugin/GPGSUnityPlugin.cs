// Stand-in for GPGSUnityPlugin (Google Play Game Services real-time room bridge): no player is
// signed in, so there is no room, and the invitation screen answers with a failure by the next
// frame; no match is ever found or cancelled.
using System;
using UnityEngine;

public class GPGSUnityPlugin
{
    /// <summary>The room's info (JSON: roomId, participantIds) once all players joined.</summary>
    public static event Action<string> RoomConnected;

    /// <summary>The invitation or the room failed; the reason.</summary>
    public static event Action<string> RoomConnectionFailed;

    /// <summary>The player left the invitation screen.</summary>
    public static event Action InvitationCancelled;

    public static void ShowInvitePlayers(int minOpponents, int maxOpponents)
    {
        Debug.Log("GPGSUnityPlugin: invite " + minOpponents + "-" + maxOpponents + " players, not signed in");
        Action answer = null;
        answer = () =>
        {
            Engine.FrameStarting -= answer;
            if (RoomConnectionFailed != null) RoomConnectionFailed("not signed in");
        };
        Engine.FrameStarting += answer;
    }

    public static void LeaveRoom(string roomId)
    {
        Debug.Log("GPGSUnityPlugin: leave room " + roomId);
    }
}
