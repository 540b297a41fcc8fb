using System;

/// <summary>
/// Names of other players for the rivals of a bet race.
/// </summary>
public class PhotonBetServer
{
	public event EventHandler<PlayerNames> PlayerNamesObtained;

	public PhotonServer Parent { get; set; }

	public PhotonBetServer(PhotonServer parent)
	{
		this.Parent = parent;
		parent.EventRecived += HandleEventRecived;
	}

	/// <summary>
	/// Asks for the names; PlayerNamesObtained brings them.
	/// </summary>
	public void GetNames()
	{
		Parent.Send(230);
	}

	private void HandleEventRecived(object sender, PhotonEventArgs e)
	{
		if (e.EventData.Code == 230 && PlayerNamesObtained != null)
			PlayerNamesObtained(this, new PlayerNames((string[])e.EventData.Parameters[(byte)0]));
	}
}
