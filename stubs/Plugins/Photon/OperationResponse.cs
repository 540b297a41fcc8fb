// Stand-in for ExitGames.Client.Photon.OperationResponse (Photon client library): the server's answer
// to one operation (0 = done).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public Dictionary<byte, object> Parameters;
    }
}
