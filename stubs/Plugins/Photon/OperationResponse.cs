// Stand-in for ExitGames.Client.Photon.OperationResponse (Photon client library): the server's answer
// to one operation (the game reads nothing from it).
namespace ExitGames.Client.Photon
{
    public class OperationResponse { }
}
