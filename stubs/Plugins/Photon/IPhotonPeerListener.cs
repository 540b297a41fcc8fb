// Stand-in for ExitGames.Client.Photon.IPhotonPeerListener (Photon client library): what a peer calls
// back from Service(): operation responses, connection states and events.
namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }
}
