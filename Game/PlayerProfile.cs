/*
 * Builds racers' ships and keeps the local player's economy and ship choice. The two multiplayer
 * profiles spawn a networked ship controller by name and configure it through a fixed series of
 * remote calls: create, upgrades, grid position, init and name. PlayerProfile stores coins,
 * diamonds and two ship indices, each kept twice, for single player and for multiplayer, with
 * GameManager's multiplayer.IsActive choosing which pair is read or written. Every change is saved
 * through the data saver or PreferencesWrapper, so setDataSaver must run before any index setter,
 * and before currency setters in China builds. initCurrentShip spawns the current ship and adds
 * each enabled upgrade onto its stats.
 */
using System;
using UnityEngine;

public class MultiplayerProfile : ARacerProfile
{
	private PlayerProfile _profile;

	public MultiplayerProfile (PlayerProfile player)
	{
		_profile = player;
	}
	
	public override Ship initCurrentShip()
	{
		
		var ship = (MultiplayerShip) AMultiplayerObject.InstantiateMultiplayerObject("Multiplayer Ship Controller", "MultiplayerShip");
		// The arguments are ship index, skin index and a flag that is false here and true in the
		// AI profile.
		ship.CallRemoteFunction("CreateShip", this._profile.playerShips[this._profile.CurrentIndex].shipIndex,
		                        this._profile.playerShips[this._profile.CurrentIndex].SkinIndex, false);
		
		// Percentage upgrades become fractions, so 25 gives 0.25, and a disabled upgrade gives 0.
		// spoints and speed are sent unscaled.
		float armorMulti = this._profile.playerShips[this._profile.CurrentIndex].Upgrades["armor"].IsEnable ? this._profile.playerShips[this._profile.CurrentIndex].Upgrades["armor"].getUpgradeValue() / 100f : 0;
		float gundmgMulti = this._profile.playerShips[this._profile.CurrentIndex].Upgrades["gundmg"].IsEnable ? this._profile.playerShips[this._profile.CurrentIndex].Upgrades["gundmg"].getUpgradeValue() / 100f : 0;
		float minedmgMulti = this._profile.playerShips[this._profile.CurrentIndex].Upgrades["minedmg"].IsEnable ? this._profile.playerShips[this._profile.CurrentIndex].Upgrades["minedmg"].getUpgradeValue() / 100f : 0;
		int spoints = this._profile.playerShips[this._profile.CurrentIndex].Upgrades["spoints"].IsEnable ? this._profile.playerShips[this._profile.CurrentIndex].Upgrades["spoints"].getUpgradeValue() : 0;
		float speed = this._profile.playerShips[this._profile.CurrentIndex].Upgrades["speed"].IsEnable ? this._profile.playerShips[this._profile.CurrentIndex].Upgrades["speed"].getUpgradeValue() : 0;
		ship.CallRemoteFunction("InitUpgrades", armorMulti, gundmgMulti, minedmgMulti, spoints, speed);
		// The player's server id is used as the grid position.
		ship.CallRemoteFunction("AddShipToGameOnPosition",GameManager.Instance.server.MultiplayerGame.PlayerId);
		ship.CallRemoteFunction("InitShip");
		// The name comes from the server user, not from this profile's name field.
		ship.CallRemoteFunction("SetShipName",GameManager.Instance.server.User.Username);
		return ship.Ship;
	}
}

public class MultiplayerAIProfile : ARacerProfile
{
	private int _position;
	private RacerProfile _originalProfile;
	private DifficultLevel _difficultyLevel;

	public MultiplayerAIProfile(RacerProfile originalProfile, DifficultLevel dificultyLevel, int position)
	{
		this._originalProfile = originalProfile;
		this._difficultyLevel = dificultyLevel;
		_position = position;
	}

	/// <summary>
	/// AI ships use the original profile's ship and name, skin 0, no weapon or coin bonuses, and
	/// armor and speed taken from the difficulty level.
	/// </summary>
	public override Ship initCurrentShip()
	{

		var ship = (MultiplayerShip) AMultiplayerObject.InstantiateMultiplayerObject("Multiplayer Ship Controller", "MultiplayerShip");
		ship.CallRemoteFunction("CreateShip", this._originalProfile.shipIndex,
		                        0, true);
		
		float armorMulti = this._difficultyLevel.aiArmorMultiplier / 100f;
		float gundmgMulti = 0;
		float minedmgMulti = 0;
		int spoints = 0;
		float speed = this._difficultyLevel.aiSpeedValueChanger;
		ship.CallRemoteFunction("InitUpgrades", armorMulti, gundmgMulti, minedmgMulti, spoints, speed);
		ship.CallRemoteFunction("AddShipToGameOnPosition",this._position);
		ship.CallRemoteFunction("InitShip");
		ship.CallRemoteFunction("SetShipName",this._originalProfile.name);
		return ship.Ship;
	}
}

/// <summary>
/// Clasa cu profilul unui playerului retine toate datele legate de acesta. Contine toate informatiile pentru cumparaturi, nava actuala, hajsul si diamatele jucatorului si mai multe.
/// </summary>

// Here is the place to declare all the variables you need during the game
[Serializable]
public class PlayerProfile : ARacerProfile, IDataComposite
{
	private int smallPoints;
	private int bigPoints;
	public int smallPointsPerKill = 100;

	public PlayerShipProfile[] playerShips;
	/// <summary>
	/// Single player and multiplayer indices are kept apart so each mode remembers its own ship.
	/// </summary>
	private int currentIndex;
	private int currentIndexMultiplayer;

    private int selectedIndex;
	private int selectedIndexMultiplayer;
	
	private IDataSaver dataSaver;

	public event EventHandler BigPointsChanged;	
	public event EventHandler SmallPointsChanged;
	public event EventHandler<InsuficientFoundsEventArgs> InsufficientFounds;
	
	public int BestRank
	{ 
		get
		{
			// Falls back to 5 when nothing has been saved yet.
			return	PreferencesWrapper.loadIntPropery("BestRank", 5);
		}
		set
		{
			PreferencesWrapper.savePropery("BestRank", value);
		}
	}
	
	
	public virtual void OnInsufficientFounds (InsuficientFoundsEventArgs e)
	{
		// The delegate is copied first, so a subscriber leaving between the null check and the
		// call cannot leave a null to invoke.
		var handler = InsufficientFounds;
		if (handler != null) handler(this, e);
	}

	protected virtual void OnBigPointsChanged (EventArgs e)
	{
		var handler = BigPointsChanged;
		if (handler != null) handler(this, e);
	}

	protected virtual void OnSmallPointsChanged (EventArgs e)
	{
		var handler = SmallPointsChanged;
		if (handler != null) handler(this, e);
	}
	
	/// <summary>
	/// China builds read the currencies from the saver and the others from PreferencesWrapper. The
	/// four indices always come from the saver, and each ship profile is handed the same saver.
	/// </summary>
	public void setDataSaver(IDataSaver saver)
	{
		dataSaver = saver;

		if (GameManager.Instance.GameDeployType == GameType.China)
        {
            smallPoints = dataSaver.loadIntPropery("smallPoints");
            bigPoints = dataSaver.loadIntPropery("bigPoints");
        }
		else
		{
			smallPoints = PreferencesWrapper.loadIntPropery("smallPoints");
			bigPoints = PreferencesWrapper.loadIntPropery("bigPoints");
		}

		currentIndex = dataSaver.loadIntPropery("currentIndex");
		selectedIndex = dataSaver.loadIntPropery("selectedIndex");
		
		currentIndexMultiplayer = dataSaver.loadIntPropery("currentIndexMultiplayer");
		selectedIndexMultiplayer = dataSaver.loadIntPropery("selectedIndexMultiplayer");
	
		
		foreach (PlayerShipProfile p in this.playerShips)
		{
			p.setDataSaver(dataSaver);
		}
	}
	
	public int BigPoints
	{
		get
		{
			return bigPoints;
		}
		set
		{
			bigPoints = value;
			
			// The value is clamped after it is stored, so setting -5 leaves 0, which is then saved
			// and announced.
			if(bigPoints < 0) {
				bigPoints = 0;
				Debug.LogWarning("Probowalo ustawic ujemna wartosc diamentow - resetujemy do 0");
			}
			
			if (GameManager.Instance.GameDeployType == GameType.China)
            {
                dataSaver.savePropery("bigPoints", bigPoints);
            }
			else
			{
				PreferencesWrapper.savePropery("bigPoints", bigPoints);
			}
			
			OnBigPointsChanged(EventArgs.Empty);
		}
	}	
	
	
	public int SmallPoints
	{
		get
		{
			return smallPoints;
		}
		set
		{
			// Only increases credit the achievement, by the difference: going from 100 to 150 adds
			// 50, and spending adds nothing.
			if(value > smallPoints) {
				GameManager.Instance.AchievementManager.GoldenAvatar.Gold += value - smallPoints;
			}
			smallPoints = value;
			
			if(smallPoints < 0) {
				smallPoints = 0;
				Debug.LogWarning("Probowalo ustawic ujemna wartosc hajsu - resetujemy do 0");
			}
			
			if (GameManager.Instance.GameDeployType == GameType.China)
            {
                dataSaver.savePropery("smallPoints", smallPoints);
            }
			else
			{
				PreferencesWrapper.savePropery("smallPoints", smallPoints);
			}
			
			OnSmallPointsChanged(EventArgs.Empty);
		}
	}
	
	public PlayerShipProfile Selected
	{
		get
		{
			// Unlike Current, this does not check that the ship is unlocked.
			return playerShips[this.SelectedIndex];
		}
	}
	
	public PlayerShipProfile Current
	{
		get
		{
			// Steps backward from the current index until it reaches an unlocked ship, wrapping to
			// the end. Each step saves the new index through the setter. With 4 ships where 1 and
			// 0 are locked, index 1 moves to 0, then 3. If no ship is unlocked, the walk comes
			// back to the start, logs an error and returns that locked ship.
			int startingPosition = this.CurrentIndex;
			
			while (!playerShips[CurrentIndex].IsUnlocked)
			{	
				CurrentIndex--;
				
				if (CurrentIndex < 0 )
				{
					CurrentIndex = playerShips.Length - 1;
				}
				
                if (startingPosition == CurrentIndex)
                {
                    Debug.LogError(
                        "Player don't have any ships unlocked " +
                        (GameManager.Instance.multiplayer.IsActive
                             ? "in multiplayer mode!"
                             : "in singleplayer mode!"));
                    break;
                }
			}
	
			return playerShips[CurrentIndex];
		}
	}
	
	/// <summary>
	/// Reads and writes the index of the active mode, and every write is saved under that mode's
	/// key.
	/// </summary>
	public int CurrentIndex
	{
		get
		{
			if (GameManager.Instance.multiplayer.IsActive)
			{
				return currentIndexMultiplayer;
			}
			else
			{
				return currentIndex;
			}
		}
		protected set
		{
			if (GameManager.Instance.multiplayer.IsActive)
			{
				currentIndexMultiplayer = value;
				dataSaver.savePropery("currentIndexMultiplayer", currentIndexMultiplayer);
			}
			else
			{
				currentIndex = value;
				dataSaver.savePropery("currentIndex", currentIndex);
			}
		}
	}
	
	public int SelectedIndex
	{
		get
		{
			if (GameManager.Instance.multiplayer.IsActive)
			{
				return selectedIndexMultiplayer;
			}
			else
			{
				return selectedIndex;
			}
		}
		protected set
		{
			if (GameManager.Instance.multiplayer.IsActive)
			{
				selectedIndexMultiplayer = value;
				dataSaver.savePropery("selectedIndexMultiplayer", selectedIndexMultiplayer);
			}
			else
			{
				selectedIndex = value;
				dataSaver.savePropery("selectedIndex", selectedIndex);
			}
		}
	}

    public bool buySelectedShip()
	{
		// The ship is made current only when the purchase succeeds.
		if (Selected.buy())
        {
            makeSelectedCurrent();
			return true;
        }
		return false;
	}
	
	public void makeSelectedCurrent()
	{
		// A locked selection leaves the current ship unchanged.
		if (Selected.IsUnlocked)
			CurrentIndex = SelectedIndex;
	}
	
	public void selectCurrentShip()
	{
		SelectedIndex = CurrentIndex;
	}
	
	public void nextShip()
	{
	    // Wraps forward, so with 5 ships, index 4 goes to 0.
	    SelectedIndex = (SelectedIndex + 1) %playerShips.Length;
	}
	
	public void prevShip()
	{
		// When wrapping, the setter runs twice, so -1 is saved briefly before Length-1 replaces
		// it.
		SelectedIndex--;
		if (SelectedIndex < 0)
		{
			SelectedIndex = playerShips.Length - 1;
		}
	}
	
	public void changeSelectedShipSkin()
	{
		Selected.nextSkin();
	}
	
	public bool buySelectedUpgrade(string key)
	{
		// Upgrades can only be bought for an unlocked ship, and the key must exist in its
		// Upgrades.
		if (Selected.IsUnlocked)
		{
			return Selected.Upgrades[key].buy();
		}
		else
		{
			return false;
		}
	}
	
	public string currentShipName()
	{
		// This indexes playerShips directly rather than going through Current, so a locked current
		// ship is not skipped here.
		return playerShips[CurrentIndex].getShipProfile().shipName;
	}
	
	public Texture getCurrentShipSkin()
	{
		return playerShips[CurrentIndex].Skin;
	}
	
	public override Ship initCurrentShip()
	{
		// Multiplayer builds the multiplayer variant of the same ship profile.
		GameObject shipGO  = GameManager.Instance.multiplayer.IsActive ? playerShips[CurrentIndex].getShipProfile().getMultiplayerShipInstance() :
			playerShips[CurrentIndex].getShipProfile().getShipInstance();

		PlayerShip player = shipGO.AddComponent<PlayerShip>();
		
		shipGO.name = this.name;
		
		if(playerShips[CurrentIndex].Upgrades["armor"].IsEnable) {
		    int upgradeValue = playerShips[CurrentIndex].Upgrades["armor"].getUpgradeValue();
		    
		    // Upgrade values are percentages added onto the existing multiplier, so armor 20 adds
		    // 0.2.
		    float upgradeMultiplier = upgradeValue/100f;
		    
		    player.ShipEnergy.ArmorMultiplier += upgradeMultiplier;
		}

        if (playerShips[CurrentIndex].Upgrades["gundmg"].IsEnable)
        {
            player.ShipFight.gun.DamageMultiplier += playerShips[CurrentIndex].Upgrades["gundmg"].getUpgradeValue() /100.0f;
        }
        
        
        // The rocket damage upgrade is applied here but is not among the values sent in the
        // multiplayer profiles.
        if (playerShips[CurrentIndex].Upgrades["rocketdmg"].IsEnable) {
		    player.ShipFight.rockets.DamageMultiplier += playerShips[CurrentIndex].Upgrades["rocketdmg"].getUpgradeValue() /100.0f;
		}
        
        if (playerShips[CurrentIndex].Upgrades["minedmg"].IsEnable)
        {
            player.ShipFight.mines.DamageMultiplier += playerShips[CurrentIndex].Upgrades["minedmg"].getUpgradeValue()/100.0f;
        }
        
        if (playerShips[CurrentIndex].Upgrades["spoints"].IsEnable)
        {
            // The coin upgrade is added unscaled.
            player.SmallPointsMultiplier += playerShips[CurrentIndex].Upgrades["spoints"].getUpgradeValue();
        }
        
        if (playerShips[CurrentIndex].Upgrades["speed"].IsEnable) {
		    // The same speed value raises the normal, trigger and nitro speed caps alike.
		    player.ShipMovement.mode.maxSpeed += playerShips[CurrentIndex].Upgrades["speed"].getUpgradeValue();
		    player.ShipMovement.mode.maxTriggerSpeed += playerShips[CurrentIndex].Upgrades["speed"].getUpgradeValue();
		    player.ShipMovement.mode.maxNitroSpeed += playerShips[CurrentIndex].Upgrades["speed"].getUpgradeValue();
		}

        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipGO);

		return player;
	}
}
	
/// <summary>
/// Carries how much soft and hard currency a purchase lacked. Both values are fixed by the
/// constructor, since their setters are protected.
/// </summary>
public class InsuficientFoundsEventArgs : EventArgs
{
	public InsuficientFoundsEventArgs (int missingSoftFounds, int missingHardFounds)
	{
		this.MissingSoftFounds = missingSoftFounds;
		this.MissingHardFounds = missingHardFounds;
	}

	public int MissingSoftFounds
	{
		get;
		protected set;
	}

	public int MissingHardFounds
	{
		get;
		protected set;
	}
}
