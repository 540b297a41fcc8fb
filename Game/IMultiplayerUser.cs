using System;

/// <summary>
/// The player's account on the online server: log-in, registration and the properties the server
/// keeps for it.
/// </summary>
public interface IMultiplayerUser
{
	event EventHandler LoginSuccessful;

	event EventHandler LoginUnsuccessful;

	event EventHandler RegisterSuccessful;

	event EventHandler RegisterUnsuccessful;

	bool IsLoggedIn { get; set; }

	/// <summary>
	/// Set to keep the log-in scene from signing the saved account straight back in.
	/// </summary>
	bool BlockAutologin { get; set; }

	string Username { get; }

	void Login(string username, string password);

	void AutoLogin();

	void FastLogin();

	void Register(string username, string password);

	void Logout();

	void SaveProperty(string key, string value);

	string GetProperty(string key);
}
