// Stand-in for ExitGames.Client.Photon.DebugLevel (Photon client library): how much the peer reports
// (PhotonPeer.DebugOut); the stand-in reports nothing.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel
    {
        ERROR
    }
}
