// Stand-in for ExitGames.Client.Photon.StatusCode (Photon client library): the connection states the
// peer reports to its listener's OnStatusChanged.
namespace ExitGames.Client.Photon
{
    public enum StatusCode
    {
        Connect,
        Disconnect,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
        QueueOutgoingReliableWarning,
        QueueOutgoingUnreliableWarning,
        QueueIncomingReliableWarning,
        QueueIncomingUnreliableWarning,
        QueueSentWarning,
        EncryptionEstablished,
        EncryptionFailedToEstablish
    }
}
