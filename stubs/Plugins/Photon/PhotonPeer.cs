// Stand-in for ExitGames.Client.Photon.PhotonPeer (Photon client library). Nothing opens a socket:
// Connect finds the in-process game server (PhotonStandIn.GameServer) registered at the address,
// OpCustom hands the operation to it at once, and Service() delivers what it queued for this peer
// (connection states, operation responses, events) to the listener, in order. Service may be called
// from any thread (PhotonServer calls it from its own service thread); the engine also calls it at
// the start of each frame, so what the server sent arrives by the next frame.
using System;
using System.Collections.Generic;
using System.Threading;
using PhotonStandIn;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        private readonly IPhotonPeerListener listener;
        private readonly Queue<Action> incoming = new Queue<Action>();
        private readonly object sync = new object();
        private readonly object deliver = new object();
        private readonly Thread ownerThread = Thread.CurrentThread;
        private GameServer server;
        private GameServer.Session session;
        private bool encrypted;

        public byte ChannelCount { get; set; }

        public DebugLevel DebugOut { get; set; }

        public int DisconnectTimeout { get; set; }

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
            UnityEngine.Engine.FrameStarting += Service;
        }

        /// <summary>The server's clock, 0 while not connected.</summary>
        public int ServerTimeInMilliSeconds
        {
            get
            {
                var s = server;
                return s == null ? 0 : s.Time;
            }
        }

        public bool Connect(string serverAddress, string applicationName)
        {
            if (session != null)
                return false;
            var found = GameServer.At(serverAddress);
            if (found == null)
            {
                // No server answers at that address.
                Queue(() => listener.OnStatusChanged(StatusCode.TimeoutDisconnect));
                return true;
            }
            server = found;
            session = found.Join(Receive);
            Queue(() => listener.OnStatusChanged(StatusCode.Connect));
            return true;
        }

        public void Disconnect()
        {
            var s = server;
            if (s == null)
                return;
            s.Leave(session);
            server = null;
            session = null;
            encrypted = false;
            Queue(() => listener.OnStatusChanged(StatusCode.Disconnect));
        }

        public bool EstablishEncryption()
        {
            if (session == null || encrypted)
                return false;
            encrypted = true;
            Queue(() => listener.OnStatusChanged(StatusCode.EncryptionEstablished));
            return true;
        }

        /// <summary>Sends an operation; false when not connected.</summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId = 0, bool encrypt = false)
        {
            var s = server;
            var own = session;
            if (s == null || own == null)
                return false;
            s.Handle(own, customOpCode, new Dictionary<byte, object>(customOpParameters ?? new Dictionary<byte, object>()));
            var response = new OperationResponse();
            Queue(() => listener.OnOperationResponse(response));
            return true;
        }

        /// <summary>Lets the server's timed rules run, then hands everything queued for this peer to
        /// the listener.</summary>
        public void Service()
        {
            // The game's service loop is a plain thread; like the player's, it must not keep the
            // process alive once the game has ended.
            if (Thread.CurrentThread != ownerThread && !Thread.CurrentThread.IsBackground)
                Thread.CurrentThread.IsBackground = true;
            var s = server;
            if (s != null)
                s.Tick();
            lock (deliver)
            {
                while (true)
                {
                    Action next;
                    lock (sync)
                    {
                        if (incoming.Count == 0)
                            return;
                        next = incoming.Dequeue();
                    }
                    next();
                }
            }
        }

        private void Receive(byte code, Dictionary<byte, object> parameters)
        {
            var data = new EventData { Code = code, Parameters = parameters };
            Queue(() => listener.OnEvent(data));
        }

        private void Queue(Action action)
        {
            lock (sync)
                incoming.Enqueue(action);
        }
    }
}
