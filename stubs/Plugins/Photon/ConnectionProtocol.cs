// Stand-in for ExitGames.Client.Photon.ConnectionProtocol (Photon client library): the transport
// PhotonServer asks for. Nothing opens a socket: the peer talks to the in-process server.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }
}
