/*
 * Runs a Photon UDP client connection. Connect creates the peer and starts a background thread
 * that calls Service about every 30 ms, and the peer invokes this listener's callbacks on that
 * thread. OnStatusChanged turns status codes into the IsConnecting, IsConnected and IsEncrypted
 * flags, and the connection counts as up only once encryption is established. OnEvent only queues
 * incoming events under a lock. A coroutine started in Awake checks the flags every frame to raise
 * connect or disconnect notifications, and drains the queue to EventRecived subscribers unless
 * dispatch is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using Time = UnityEngine.Time;

public class PhotonServer : AServer, IPhotonPeerListener
{

	public string ServerAdress = "localhost:5055";

	public string ApplicationName = "Flashout2Server";
	
	public ExitGames.Client.Photon.DebugLevel DebugPeerLevel = DebugLevel.ERROR;
	
	public event EventHandler<PhotonEventArgs> EventRecived;

	public bool IsConnecting{ get; private set; }
	
	public bool IsEncrypted{ get; private set; }

	#region powiadomienie o wiadomości

	private PhotonPeer peer ;

	public PhotonPeer Peer
	{
		get { return this.peer; }
		set { peer = value; }
	}
	
	/// <summary>
	/// Set by the first queue warning; a second warning before ResumeEventsDispatch clears it marks
	/// the connection as lost.
	/// </summary>
	private bool queueWarningRecived = false; 

	/// <summary>
	/// True when a disconnect status arrives while still connecting, so the dispatcher reports the
	/// failure even though IsConnected stays false and its change check alone would not fire.
	/// </summary>
	private bool connectFailed = false;

	#endregion

	#region czas serwera

	public override int ServerTime
	{
		get
		{
			// Returns 0 until Connect has created a peer.
			if (this.Peer == null)
				return 0;
			return this.Peer.ServerTimeInMilliSeconds;
		}
	}

	#endregion

	#region ServerThread

	private bool _refreshService;

	/// <summary>
	/// Milliseconds the service thread sleeps between Service calls.
	/// </summary>
	private int serviceRefreshTime = 30;
	private float _cumulativeServiceTime = 0;
	
	private Thread serviceThread;

	#endregion
	
	
	
	#region połączenie z serwerem

	public override void Connect()
	{
		// A second call while connecting or connected is ignored, so only one peer and one service
		// thread are started at a time.
		if ( this.IsConnecting 
		  || this.IsConnected)
			return;
		
		this.IsConnecting = true;

		this.Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
		this.Peer.ChannelCount = 3;
		this.Peer.DebugOut = this.DebugPeerLevel;
		
		// Milliseconds without a server response before the peer reports a timeout.
		this.Peer.DisconnectTimeout = 30000;
		this.Peer.Connect( this.ServerAdress, this.ApplicationName);

		// The flag must be set before the thread starts, because RefreshService loops only while
		// it is true.
		this._refreshService = true;
		this.serviceThread = new Thread(this.RefreshService);
		this.serviceThread.Priority = System.Threading.ThreadPriority.AboveNormal;
		this.serviceThread.Start();
	}
		
	public override void Disconnect()
	{
		if ( this.Peer != null )
			this.Peer.Disconnect();
		
		this.IsConnected = false;
		this.IsConnecting = false;
		
		CloseService();
	}

	#endregion
	
	#region wyświetlanie informacji debug

    /// <summary>
    /// Debug return.
    /// </summary>
    /// <param name='level'>
    /// Level.
    /// </param>
    /// <param name='message'>
    /// Message.
    /// </param>
    public void DebugReturn(DebugLevel level, string message)
    {
		UnityEngine.Debug.Log(message);
    }

	#endregion

	#region wynik wykonania operacji

	/// <summary>
	/// nie używane
	/// </summary>
	/// <param name="operationResponse"></param>
	public void OnOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
	{
	}

	#endregion
	
	#region status połączenia z serwerem

	public void OnStatusChanged(StatusCode statusCode)
	{
        UnityEngine.Debug.Log(string.Format("Status code: {0}", statusCode.ToString()));

		//zmiana statusu połączenia na lepszy
		switch ( statusCode )
		{
			case StatusCode.Connect:
				
				this.EstablishEncryption();
				break;
				
			//połączenie zerwane lub nie udało się połączyć z serwerem
			case StatusCode.Disconnect:
			case StatusCode.TimeoutDisconnect:
			case StatusCode.DisconnectByServer:
			case StatusCode.DisconnectByServerUserLimit:
			case StatusCode.DisconnectByServerLogic:
				
				// Example: a failed attempt still has IsConnecting true, so connectFailed becomes
				// true; a drop after a working session has IsConnecting false and is reported
				// through the IsConnected change instead.
				this.connectFailed = this.IsConnecting;
				this.IsConnected = false;				
				this.IsConnecting = false;
				break;
				
			//przypadek kiedy wyswietlaja sie dialogi informacyjne
			case StatusCode.QueueOutgoingReliableWarning:
			case StatusCode.QueueOutgoingUnreliableWarning:
			case StatusCode.QueueIncomingReliableWarning:
			case StatusCode.QueueIncomingUnreliableWarning:
			case StatusCode.QueueSentWarning:						
				
				//jeżeli jest to nowy komunikat diagnostyczny to zignoruj go a przy następnym uznaj to za błąd
				//przypadek występowania mozliwej utraty połączenia 
				// z uwagi na brak odpowiedzi z serwera na datagramy wychodzące
				if ( this.queueWarningRecived == false )
					this.queueWarningRecived = true;
				else	//powtórzenie tej samej diagnozy
				{
					this.IsConnected = false;				
					this.IsConnecting = false;
				}
				break;
			
			//komunikat potwierdzający poprawne zestawienie szyfrowania
			case StatusCode.EncryptionEstablished:
				
				this.IsEncrypted = true;
				// Only this case sets IsConnected true, so a plain Connect status does not yet
				// mean a usable connection.
				this.IsConnected = true;
				this.IsConnecting = false;
				break;
				
			//utrata szyfrowania
			case StatusCode.EncryptionFailedToEstablish:
				
				this.IsEncrypted = false;
				// A failed encryption ends the connection rather than keeping an unencrypted one.
				this.Peer.Disconnect();
				break;
		}
		
		
	}

	#endregion
	
	#region obsługa zdarzeń, które nie są wynikiem wykonania operacji

	public void OnEvent( EventData eventData )
	{
		// Runs on the service thread, so the queue is touched only under dispatchLock, which Awake
		// creates.
		lock (dispatchLock)
		{
			this.eventsToDispatch.Enqueue(new PhotonEventArgs(eventData));
		}
	}
	
	#endregion

	#region MonoBehaviour methods

	private void Awake()
	{
		this.IsConnecting = false;
		this.IsConnected = false;
		this.IsEncrypted = false;
	
		this.User = new PhotonUser(this);
		this.GhostServer = new PhotonGhostServer(this);
        this.MultiplayerGame = new PhotonMultiplayerGame(this);
        this.BetServer = new PhotonBetServer(this);
        this.RankingServer = new PhotonRankingServer(this);
        // Keeps the game loop, and with it the dispatcher coroutine, running while the app is not
        // focused.
        UnityEngine.Application.runInBackground = true;

        dispatchLock = new object();
        // The lock is created before the coroutine starts because OnEvent and the dispatcher both
        // lock on it.
        StartCoroutine(ConnectionEventDispatcher());
	}

    private IEnumerator ConnectionEventDispatcher()
    {
        // Starts from the current flag, so the loop reports only changes, plus any failed attempt
        // flagged by connectFailed.
        bool lastState = this.IsConnected;
        while (true)
        {
            if (lastState != this.IsConnected || this.connectFailed)
            {
                this.connectFailed = false;
                if (this.IsConnected)
                    this.OnConnected(new System.EventArgs());
                else
                    this.OnDisconnected(new System.EventArgs());
                lastState = this.IsConnected;
            }

            if (canDispatchEvents && eventsToDispatch.Count > 0)
            {
                lock (dispatchLock)
                {
                    // With no subscribers, the queued events are discarded rather than kept for
                    // later.
                    if (EventRecived != null)
                    {
                        while (eventsToDispatch.Count > 0)
                        {
                            PhotonEventArgs _args = eventsToDispatch.Dequeue();
                            this.EventRecived(this, _args);
                        }
                    }
                    else
                        eventsToDispatch.Clear();
                }
            }

            // Yields one frame, so notifications and events reach subscribers on the main thread
            // once per frame.
            yield return null;
        }
    }
	
    #endregion
    
	#region szyfrowanie połączenia
	
	protected void EstablishEncryption()
	{
		this.peer.EstablishEncryption();
	}

	#endregion

	#region disconnect

	protected override void OnDisconnected(System.EventArgs e)
	{
		// Stops the service thread before the base class notifies listeners.
		CloseService();
		base.OnDisconnected (e);
	}

	#endregion


	#region service method

	private void RefreshService()
	{
		while (this._refreshService)
		{
			this.Peer.Service();
			Thread.Sleep(this.serviceRefreshTime);
		}
	}
	
	private void CloseService()
	{
		this._refreshService = false;
		if (this.serviceThread != null)
			this.serviceThread = null; // the loop ends with _refreshService: .NET has no Thread.Abort
	}
	
	#endregion

	#region OnDestroy
	
	private void OnDestroy()
	{
		if ( this.Peer != null )
			this.Peer.Disconnect();
		this.CloseService();
	}
	#endregion
	
	private Queue<PhotonEventArgs> eventsToDispatch = new Queue<PhotonEventArgs>();
	private bool canDispatchEvents = true;
    private object dispatchLock;

	/// <summary>
	/// While dispatch is held, OnEvent keeps queueing, and the backlog is delivered in arrival
	/// order after ResumeEventsDispatch.
	/// </summary>
	public override void HoldEventsDispatch ()
	{
        UnityEngine.Debug.Log("Dispatch hold");
		canDispatchEvents = false;
	}

	public override void ResumeEventsDispatch ()
	{
        UnityEngine.Debug.Log("Dispatch resumed");
		// Resuming also forgets an earlier queue warning, so the next warning counts as the first
		// again.
		this.queueWarningRecived = false;
		canDispatchEvents = true;
	}

	/// <summary>
	/// Sends an operation whose parameters are the values keyed 0, 1, 2...; nothing while not connected.
	/// </summary>
	public void Send(byte code, params object[] values)
	{
		if (!IsConnected || Peer == null)
			return;
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		// Example: Send(7, "a", 5) builds {0: "a", 1: 5}; with more than 256 values the byte key
		// wraps to 0 and Add throws on the duplicate key.
		for (int i = 0; i < values.Length; i++)
			parameters.Add((byte)i, values[i]);
		Peer.OpCustom(code, parameters, true, (byte)0, true);
	}
}
