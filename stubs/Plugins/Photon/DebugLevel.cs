// Stand-in for ExitGames.Client.Photon.DebugLevel (Photon client library): how much the peer reports
// through the listener's DebugReturn.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel
    {
        ERROR
    }
}
