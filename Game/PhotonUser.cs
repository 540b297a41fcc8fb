/*
 * Handles account login, quick login, registration, logout and key-value properties over the
 * parent Photon connection. Each request builds a parameter table keyed 0 and 1 and sends it as a
 * reliable custom operation through the parent's peer; Login, FastLogin and Register do nothing
 * while the parent is not connected. Replies arrive as events: the constructor subscribes
 * HandleEventRecived to the parent's EventRecived, which sets IsLoggedIn, loads Properties on a
 * login success and raises the matching public event.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonUser : IMultiplayerUser
{
	public event EventHandler LoginSuccessful;
	
	public event EventHandler LoginUnsuccessful;
	
	public event EventHandler RegisterSuccessful;
	
	public event EventHandler RegisterUnsuccessful;

	/// <summary>
	/// Klient serwera photona
	/// </summary>
	public AServer Parent{ get; set; }
	
	#region IMultiplayerUser
	
	public bool IsLoggedIn{ get; set; }
	
	public bool BlockAutologin { get; set; }

	public string Username { get; private set; }
	
	/// <summary>
	/// Replaced as a whole by the dictionary in the login-success event, then kept in step locally
	/// by SaveProperty.
	/// </summary>
	public Dictionary<string, string> Properties;
	public string UniquieIdentifier;
	public string DeviceName;
    #endregion

	#region IMultiplayerUser methods
	
	public void Login(string username, string password)
	{
		Debug.Log(string.Format("PhotonUser.Login. Username = {0}.", username));
		Debug.Log(StackTraceUtility.ExtractStackTrace());
		
		// Username is stored only after this check, so a call made while disconnected leaves the
		// previous name in place.
		if ( !this.Parent.IsConnected )
			return;
		
		this.Username = username;
		
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		parameters.Add( (byte)0, this.Username );
		parameters.Add( (byte)1, password );
		
		((PhotonServer)this.Parent).Peer.OpCustom( (byte)255, parameters, true, (byte)0, true );
	}

	public void AutoLogin()
	{
		// Takes the saved login and password from the game settings and goes through Login,
		// including its connection check.
		Login(GameManager.Instance.settings.SavedLogin, GameManager.Instance.settings.SavedPassword);
	}
	
	public void FastLogin()
	{
		Debug.Log(string.Format("PhotonUser.FastLogin.{0}",
			(GameManager.Instance.multiplayer.UseGameCenter ? " Using GameCenter" : " Using device name = " + DeviceName)));
		Debug.Log(StackTraceUtility.ExtractStackTrace());
		
		if ( !this.Parent.IsConnected )
			return;
			
		// Example: with UseGameCenter true but the player not authenticated, the device name is
		// sent instead of the alias.
		this.Username = GameManager.Instance.multiplayer.UseGameCenter && GameManager.Instance.multiplayer.GameCenter != null && GameManager.Instance.multiplayer.GameCenter.PlayerAuthenticated ?
		                  GameManager.Instance.multiplayer.GameCenter.GetGameCenterAlias() : DeviceName;
		
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		parameters.Add( (byte)0, this.Username );
		// The device identifier takes the place of a password in this request.
		parameters.Add( (byte)1, this.UniquieIdentifier );
		
		((PhotonServer)this.Parent).Peer.OpCustom( (byte)239, parameters, true, (byte)0, true );		
	}

	public void Register( string username, string password )
	{
		Debug.Log (RuntimeUtils.Normalize (username));
		// Registration is refused while logged in, as well as while disconnected.
		if ( !this.Parent.IsConnected
		   || this.IsLoggedIn )
			return;
		
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		parameters.Add( (byte)0, username );
		parameters.Add( (byte)1, password );

		((PhotonServer)this.Parent).Peer.OpCustom( (byte)251, parameters, true, (byte)0, true );
	}

	public void Logout()
	{
		// The local flag is cleared first, so the user counts as logged out even when no message
		// can be sent.
		this.IsLoggedIn = false;
	
		//wyślij informację o logout
		if ( ((PhotonServer)this.Parent).IsConnected )
			((PhotonServer)this.Parent).Peer.OpCustom( (byte)252, new Dictionary<byte, object>(), true, (byte)0, true );
	}

	public void SaveProperty( string key, string value )
	{
		// Updates the local copy before sending, so GetProperty returns the new value at once,
		// without waiting for the server.
		if ( this.Properties.ContainsKey(key) )
			this.Properties[key] = value;
		else
			this.Properties.Add( key, value );
		
		Dictionary<byte, object> parameters = new Dictionary<byte, object>();
		parameters.Add( (byte)0, key );
		parameters.Add( (byte)1, value );

		((PhotonServer)this.Parent).Peer.OpCustom( (byte)250, parameters, true );
	}

	public string GetProperty( string key )
	{
		// A missing key yields an empty string rather than null.
		return this.Properties.ContainsKey(key) ? this.Properties[key] : string.Empty;
	}	
	#endregion
	
		
	public PhotonUser( PhotonServer parent )
	{
		this.IsLoggedIn = false;
		this.Parent = parent;
		// This subscription is what routes login and register replies to this object.
		parent.EventRecived += HandleEventRecived;
        // Both identity values are captured once, at construction.
        UniquieIdentifier = SystemInfo.deviceUniqueIdentifier;
        DeviceName = SystemInfo.deviceName;

        // Example: a reported name of "Unknown Device" contains "unknown" after lowercasing, so
        // the device model is used instead.
        if (string.IsNullOrEmpty(DeviceName) || DeviceName.ToLower().Contains("unknown"))
            DeviceName = SystemInfo.deviceModel;
	}	

	#region ProcessEventCall
	
	protected virtual void OnLoginSuccessful(EventArgs e)
	{
		// Copying the delegate first keeps the null check and the call on the same handler list.
		EventHandler handler = this.LoginSuccessful;
		if (handler != null)
		{
			handler(this, e);
		}
	}
	
	protected virtual void OnLoginUnsuccessful(EventArgs e)
	{
		EventHandler handler = this.LoginUnsuccessful;
		if (handler != null)
		{
			handler(this, e);
		}
	}
	
	protected virtual void OnRegisterSuccessful(EventArgs e)
	{
		EventHandler handler = this.RegisterSuccessful;
		if (handler != null)
		{
			handler(this, e);
		}
	}
	
	protected virtual void OnRegisterUnsuccessful(EventArgs e)
	{
		EventHandler handler = this.RegisterUnsuccessful;
		if (handler != null)
		{
			handler(this, e);
		}
	}
	
	#endregion

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{		
		//wykrywanie zdarzenia o rejestracji i logowaniu
		switch ( e.EventData.Code )
		{
				
			//wywołanie zdarzenie informujące o powodzeniu logowania
        case 255:
            this.IsLoggedIn = true;
            // The event's parameter 0 must hold a string-to-string dictionary, or the cast throws.
            this.Properties = (Dictionary<string, string>)e.EventData.Parameters[(byte)0];
            OnLoginSuccessful(new System.EventArgs());
            break;
				
			//wywołanie zdarzenia informujące o porażkai przy logowaniu
        case 254:
            this.IsLoggedIn = false;
            OnLoginUnsuccessful(new System.EventArgs());
            break;
				
			//wywołanie zdarzenia informujące o porażce przy rejestracji
        case 251:			
            // Event code 251 reports a failed registration, though 251 is also the operation code
            // that Register sends.
            OnRegisterUnsuccessful(new System.EventArgs());
            break;
				
			//wywołanie zdarzenia informujące o powodzeniu rejestracji
        case 252:
            OnRegisterSuccessful(new System.EventArgs());
            break;
		}
	}

	private void HandleLoginSuccessful(object sender, EventArgs e)
	{
		GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
	}
	private void HandleLoginUnsuccessful(object sender, EventArgs e)
	{
		GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
		GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
		
		GameManager.Instance.server.User.RegisterSuccessful += HandleRegisterSuccessful;
		GameManager.Instance.server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
		
		GameManager.Instance.server.User.Register(this.Username, string.Empty);
	}

	private void HandleRegisterSuccessful (object sender, EventArgs e)
	{
		GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
		GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
		
		GameManager.Instance.server.User.Login(this.Username, string.Empty);
	}

	private void HandleRegisterUnsuccessful (object sender, EventArgs e)
	{
		GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
		GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
		
		Debug.Log("Nie powiodlo sie ani zalogowanie, ani utworzenie konta");
	}
}
