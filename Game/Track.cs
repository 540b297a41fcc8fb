/*
 * Holds one track's unlock state and prices and sells it for player currency. init records the
 * serialized unlock flag. setDataSaver then chooses the starting flag from the saver type, falling
 * back to the saved value. IsUnlocked saves each change through the data saver and raises
 * OnUnlockEvent. buy uses the multiplayer or single-player prices.
 */
using UnityEngine;

/// <summary>
/// 	Klasa reprezentująca stan jednego kompletnego etapu zawodów
/// </summary>
[System.Serializable]
public class Track : IDataComposite
{
	public delegate void UnlockHandler(Track track);
	public UnlockHandler OnUnlockEvent;
	
	public string name;
	public string TrackDisplayedName;
	
	public bool isUnlocked;
	public bool isMuliplayerUnlocked;
	
	
	/// <summary>
	/// Unlock flag captured by init, so init must run before setDataSaver for the single-player
	/// value to apply.
	/// </summary>
	private bool wasSingleplayerUnlocked;
	
	public int HardPrice;
	public int SoftPrice;
	
	public int multiplayerHardPrice;
	public int multiplayerSoftPrice;
	
	private IDataSaver dataSaver;
	
	public string TrackSpriteName;
	
	//For race mode
	public float ghostMaximumTime = float.PositiveInfinity;
	
	public Track()
	{
		
	}
	
	
	public void setDataSaver(IDataSaver saver)
	{
		this.dataSaver = saver; 
		
		// A RemoteDataSaver starts from the multiplayer flag; any other saver starts from the
		// single-player one.
		if (saver is RemoteDataSaver)
		{
			isUnlocked = isMuliplayerUnlocked;
		} else {
			isUnlocked = wasSingleplayerUnlocked;
		}
		
		if (!isUnlocked) {
			isUnlocked = dataSaver.loadBoolPropery(name + "isUnlocked");
		}
	}
	
	public void init()
	{
		wasSingleplayerUnlocked = isUnlocked;
	}
	
	public bool IsUnlocked {
		get { return isUnlocked; }
		set 
		{ 
			// Saves and raises the event only on an actual change. A data saver must already be
			// set.
			if (value != isUnlocked)
			{
				isUnlocked = value;
				dataSaver.savePropery(name + "isUnlocked", isUnlocked);
			
				if (OnUnlockEvent != null)
				{
					OnUnlockEvent(this);
				}
			}
		}
	}
	
	public bool buy()
	{
		if (IsUnlocked)
		{
			return false;
		}
		var player = GameManager.Instance.dummy.player;
		if (GameManager.Instance.multiplayer.IsActive)
		{
			if (player.BigPoints >= multiplayerHardPrice && player.SmallPoints >= multiplayerSoftPrice)
			{
				player.BigPoints -= multiplayerHardPrice;
				player.SmallPoints -= multiplayerSoftPrice;
				IsUnlocked = true;
				return true;
			} else {
				// Shortfalls are passed as (soft, hard) and can be negative. For example, with a
				// hard price of 10 and 15 BigPoints, the hard shortfall is -5.
				player.OnInsufficientFounds(new InsuficientFoundsEventArgs(multiplayerSoftPrice - player.SmallPoints,
				                                                          multiplayerHardPrice - player.BigPoints));
				// Checks the funds again because a handler may have added currency. A success then
				// retries the purchase by recursion.
				if (player.BigPoints >= multiplayerHardPrice && player.SmallPoints >= multiplayerSoftPrice)
				{
					return (buy());
				}
				return false;
			}
		} else {
			if (playerHasMoney())
			{
				player.BigPoints -= HardPrice;
				player.SmallPoints-= SoftPrice;
				IsUnlocked = true;
				return true;
			} else {
				player.OnInsufficientFounds(new InsuficientFoundsEventArgs(SoftPrice - player.SmallPoints,
				                                                          HardPrice - player.BigPoints));
				if (playerHasMoney())
				{
					player.BigPoints -= HardPrice;
					player.SmallPoints-= SoftPrice;
					IsUnlocked = true;
					return true;
				} else {
					return false;
				}
			}
		}
	}
	
	private bool playerHasMoney()
	{
		var player = GameManager.Instance.dummy.player;
		return (player.BigPoints >= HardPrice && player.SmallPoints >= SoftPrice);
	}
}
