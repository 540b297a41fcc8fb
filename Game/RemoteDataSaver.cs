using System.Globalization;

/// <summary>
/// Keeps the player's progress on the game server, as properties of the logged-in account: they
/// come with the log-in and each save is sent at once. While no one is logged in, loads give false
/// and 0 and saves are dropped.
/// </summary>
public class RemoteDataSaver : IDataSaver
{
	private static IMultiplayerUser User
	{
		get { return GameManager.Instance.server.User; }
	}

	public bool loadBoolPropery(string key)
	{
		bool value;
		return bool.TryParse(Load(key), out value) && value;
	}

	public int loadIntPropery(string key)
	{
		int value;
		return int.TryParse(Load(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public void savePropery(string key, bool value)
	{
		Save(key, value.ToString());
	}

	public void savePropery(string key, int value)
	{
		Save(key, value.ToString(CultureInfo.InvariantCulture));
	}

	private static string Load(string key)
	{
		return User.IsLoggedIn ? User.GetProperty(key) : string.Empty;
	}

	private static void Save(string key, string value)
	{
		if (User.IsLoggedIn)
			User.SaveProperty(key, value);
	}
}
