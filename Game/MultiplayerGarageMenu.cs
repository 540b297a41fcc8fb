/*
 * Shows the browsed ship in the multiplayer garage and handles making it current, buying it and
 * buying its upgrades. Refresh reads GameManager.Instance.dummy.player.Selected and redraws the
 * name, prices, buttons, upgrade slots and four stat sliders. Start runs it once and wires each
 * button so that a successful change ends in another Refresh; OnEnableAction reruns it on each
 * activation. The next and previous buttons step through ships until they reach one with a
 * MultiplayerShip profile, then ask the main menu to show it. Upgrade buttons act only on unlocked
 * ships and go through a confirmation popup before buy is called.
 */
using System.Linq;
using UnityEngine;

public class MultiplayerGarageMenu : RefreshAfterActivate
{
	public MultiplayerMainMenu MainMenu;
	
	public UpgradeSlot ArmorUpgradeSlot;
	public UpgradeSlot GunUpgradeSlot;
	public UpgradeSlot RocketUpgradeSlot;
	public UpgradeSlot MineUpgradeSlot;
	public SimpleUpgradeSlot PointsUpgradeSlot;
	public SimpleUpgradeSlot SpeedUpgradeSlot;
	
	public HUDButton SelectedBtn;
	public HUDButton BuyBtn;
	
	public UISlider SpeedSlider;
	public UISlider AccelerationsSlider;
	public UISlider ManouversSlider;
	public UISlider EnergySlider;
	
	public HUDButton NextShipBtn;
	public HUDButton PrevShipBtn;
	
	public UISprite SelectedCheckerSprite;
	public UILabel ShipNameLabel;
	public UILabel AdditionalName;
	public UISprite TopBarSprite;
	public float WindowWidth;
	
	public UILabel HardPrice;
	public UILabel SoftPrice;
	
	public UILabel ShipDifficultyLevelLabel;
	
	public GameObject PriceRoot;
		
	public PopupWindow PopupWindow;
	public InfoWindow InfoWindow;
	
	/// <summary>
	/// Localization keys for the ship purchase confirmation and for the success notice.
	/// </summary>
	public string BuyMessage;	
	public string BoughtMessage;
    public string OkText = "ok";
    /// <summary>
    /// Popup text for upgrade purchases; both price strings and both currency codes are passed
    /// along with it.
    /// </summary>
    public string FormatUpgradeMessage;
	
	public UIGrid UpgradesGrid;
	
	void Start()
	{
		Refresh();
		SelectedBtn.OnButtonUp += () => 
		{
				GameManager.Instance.dummy.player.makeSelectedCurrent();
				Refresh();
		};
		
		BuyBtn.OnButtonUp +=  () => 
		{
			// A ship with a hard price is offered in hard currency (h), and any other ship in soft
			// currency (s); only that one price goes to the popup.
			int price = GameManager.Instance.dummy.player.Selected.HardPrice > 0 ? GameManager.Instance.dummy.player.Selected.HardPrice : GameManager.Instance.dummy.player.Selected.SoftPrice;
			string currency = GameManager.Instance.dummy.player.Selected.HardPrice > 0 ? "h" : "s";
			PopupWindow.ShowLocalizedPopup(()=>
			{
				// A failed purchase shows no notice and skips the refresh.
				if(GameManager.Instance.dummy.player.buySelectedShip())
				{
					InfoWindow.ShowLocalizedPopup(() => {}, BoughtMessage, OkText);
					GA.API.Design.NewEvent("Multiplayer Ship Bought",GameManager.Instance.dummy.player.SelectedIndex);
					Refresh();
				}
			}, 
			() => {}, 
			BuyMessage, 0, price, string.Empty, currency);
		};
			                                
		NextShipBtn.OnButtonUp +=  () => 
		{
			// Advances at least once and skips ships whose profile has no MultiplayerShip, so
			// ShowShip below always gets one. The loop expects at least one ship to have one.
			do
			{
				GameManager.Instance.dummy.player.nextShip();
			}
			while(GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip == null);
			Refresh();
			// A ship without a single-player ship object passes an empty name.
			MainMenu.ShowShip(GameManager.Instance.dummy.player.Selected.getShipProfile().ship != null ? GameManager.Instance.dummy.player.Selected.getShipProfile().ship.name : string.Empty, GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip.name);
		};
		
		PrevShipBtn.OnButtonUp +=  () => 
		{
			do
			{
				GameManager.Instance.dummy.player.prevShip();
			}
			while(GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip == null);
			Refresh();
			MainMenu.ShowShip(GameManager.Instance.dummy.player.Selected.getShipProfile().ship != null ? GameManager.Instance.dummy.player.Selected.getShipProfile().ship.name : string.Empty, GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip.name);
		};
		// Locked ships ignore upgrade clicks, and Refresh also dims their slots.
		ArmorUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked)
			{
				BuyUpgrade("armor");
			}
		};
		GunUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked)
			{
				BuyUpgrade("gundmg"); 
			}
		};
		RocketUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked) 
			{
				BuyUpgrade("rocketdmg");
			}
		};
		MineUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked) 
			{
				BuyUpgrade("minedmg"); 
			}
		};
		PointsUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked)
			{
				// spoints is paid for once and then granted to every other ship, so it goes
				// through BuyUpgradeForAllShips.
				BuyUpgradeForAllShips("spoints"); 
			}
		};
		SpeedUpgradeSlot.OnButtonUp += () =>
		{
			if(GameManager.Instance.dummy.player.Selected.IsUnlocked)
			{
				BuyUpgrade("speed");
			}
		};
		
		ArmorUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		GunUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		RocketUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		MineUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		PointsUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		SpeedUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		
		OnEnableAction = () => Refresh();
	}
	
	/// <summary>
	/// Scrolls the upgrade list only when a slot gains selection.
	/// </summary>
	void HandleSelectionChanged (GameObject sender, bool isSelected)
	{
		if(isSelected)
		{
			RuntimeUtils.ScrollToObject(UpgradesGrid.gameObject, sender);
		}
	}
	
	private void Refresh()
	{
		var selected = GameManager.Instance.dummy.player.Selected;
		// The checkmark shows when the browsed ship is the player's current ship; the two are
		// compared by name.
		SelectedCheckerSprite.gameObject.SetActive(selected.getShipProfile().shipName == GameManager.Instance.dummy.player.currentShipName());

		ShipNameLabel.SetLocalizedText(selected.getShipProfile().shipName);
		// The extra name line appears only in demo builds.
		if(GameType.Demo == GameManager.Instance.GameDeployType)
			AdditionalName.SetLocalizedText(selected.getShipProfile().shipAdditionalName);
		else AdditionalName.gameObject.SetActive(false);
		// The top bar gets whatever width remains after the ship name's scaled width, so a longer
		// name gives a shorter bar: with WindowWidth 800 and a 300-unit name, the bar scales to
		// 500.
		TopBarSprite.cachedTransform.localScale = new Vector3(WindowWidth - ShipNameLabel.relativeSize.x * ShipNameLabel.transform.localScale.x, TopBarSprite.cachedTransform.localScale.y);

		// Select is offered only for an owned ship that is not already current; Buy and the prices
		// appear only for a locked ship.
		SelectedBtn.gameObject.SetActive(selected.IsUnlocked && selected.getShipProfile().shipName != GameManager.Instance.dummy.player.currentShipName());
		BuyBtn.gameObject.SetActive(!selected.IsUnlocked);
		PriceRoot.SetActive(!selected.IsUnlocked);
			
		SoftPrice.text = selected.SoftPrice.ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0");
		HardPrice.text = selected.HardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0");
		
		var upgrades = GameManager.Instance.dummy.player.Selected.Upgrades;
		
		// A missing key shows level 0 and leaves the price untouched. The cast expects armor,
		// gundmg, rocketdmg and minedmg to hold GradualUpgrade instances.
		if(upgrades.ContainsKey("armor") )
		{
			ArmorUpgradeSlot.SetUpgradeLevel((upgrades["armor"] as GradualUpgrade).UpgradeLevel);
			ArmorUpgradeSlot.SetPrice(upgrades["armor"].getHardPrice(), upgrades["armor"].getSoftPrice());
		}
		else ArmorUpgradeSlot.SetUpgradeLevel(0);
		
		if(upgrades.ContainsKey("gundmg") )
		{
			GunUpgradeSlot.SetUpgradeLevel((upgrades["gundmg"] as GradualUpgrade).UpgradeLevel);
			GunUpgradeSlot.SetPrice(upgrades["gundmg"].getHardPrice(), upgrades["gundmg"].getSoftPrice());
		}
		else GunUpgradeSlot.SetUpgradeLevel(0);
		
		if(upgrades.ContainsKey("rocketdmg") )
		{
			RocketUpgradeSlot.SetUpgradeLevel((upgrades["rocketdmg"] as GradualUpgrade).UpgradeLevel);	
			RocketUpgradeSlot.SetPrice(upgrades["rocketdmg"].getHardPrice(), upgrades["rocketdmg"].getSoftPrice());
		}
		else RocketUpgradeSlot.SetUpgradeLevel(0);
		
		if(upgrades.ContainsKey("minedmg") )
		{
			MineUpgradeSlot.SetUpgradeLevel((upgrades["minedmg"] as GradualUpgrade).UpgradeLevel);	
			MineUpgradeSlot.SetPrice(upgrades["minedmg"].getHardPrice(), upgrades["minedmg"].getSoftPrice());
		}
		else MineUpgradeSlot.SetUpgradeLevel(0);
		
		// Points and speed are one-time upgrades, shown as either bought or not.
		if(upgrades.ContainsKey("spoints") )
		{
			PointsUpgradeSlot.SetUpgaded(upgrades["spoints"].IsBought);
			PointsUpgradeSlot.SetPrice(upgrades["spoints"].getHardPrice(), upgrades["spoints"].getSoftPrice());
		}
		else PointsUpgradeSlot.SetUpgaded(false);
		
		if(upgrades.ContainsKey("speed") )
		{
			SpeedUpgradeSlot.SetUpgaded(upgrades["speed"].IsBought);
			SpeedUpgradeSlot.SetPrice(upgrades["speed"].getHardPrice(), upgrades["speed"].getSoftPrice());
		}
		else SpeedUpgradeSlot.SetUpgaded(false);
		
		// Only locked ships have their slots dimmed here; unlocked ships keep the dimming that
		// SetUpgradeLevel and SetUpgaded left.
		if(!selected.IsUnlocked)
		{
			ArmorUpgradeSlot.Activate(false);
			GunUpgradeSlot.Activate(false);
			RocketUpgradeSlot.Activate(false);
			MineUpgradeSlot.Activate(false);
			PointsUpgradeSlot.Activate(false);
			SpeedUpgradeSlot.Activate(false);
		}
		
		ShipDifficultyLevelLabel.SetLocalizedText(selected.getShipProfile().multiplayerDiffCategory.ToString());
			
		// Like the blocks above, a ship that lacks "speed" or "armor" gets nothing from it. A bought
		// speed upgrade adds 0.1 to both speed and acceleration; armor adds 0.1 per level, so level
		// 3 adds 0.3 to energy.
		AccelerationsSlider.sliderValue = selected.AccelerationParameter + (upgrades.ContainsKey("speed") && upgrades["speed"].IsBought? 0.1f : 0.0f );
		EnergySlider.sliderValue = selected.EnergyParameter + (upgrades.ContainsKey("armor") ? (upgrades["armor"] as GradualUpgrade).UpgradeLevel * 0.1f : 0.0f);
		SpeedSlider.sliderValue = selected.SpeedParameter + (upgrades.ContainsKey("speed") && upgrades["speed"].IsBought? 0.1f : 0.0f );
		// Steering gets no bonus from any upgrade.
		ManouversSlider.sliderValue = selected.SteeringParameter;			
		}
	
	/// <summary>
	/// An upgrade that is already bought is ignored. The popup gets preformatted price strings; the
	/// soft price is tagged s, except in an active demo multiplayer session, where both prices are
	/// tagged h.
	/// </summary>
	private void BuyUpgrade(string upgradeId)
	{			
		if(!GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].IsBought) 
		{
			
			PopupWindow.ShowLocalizedPopup(()=>
			{
					// A purchase that did not go through records no analytics event and leaves the
					// screen as it is.
					if (!GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].buy())
						return;
					// Simple upgrades log only the id; gradual ones also log the new level reached
					// after buy.
					if (GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId] is SimpleUpgrade)
					{
						GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId));
					}
					if (GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId] is GradualUpgrade)
					{
						GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId), (GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId] as GradualUpgrade).UpgradeLevel);
					}
					 
					Refresh(); 
			}, 
			() => {},
            FormatUpgradeMessage, 
			GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0"), 
            GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0"),
			"h", 
			(GameManager.Instance.GameDeployType == GameType.Demo && GameManager.Instance.multiplayer.IsActive) ? "h" : "s"); 
		}
	}
	/// <summary>
	/// Charges only the selected ship, then gives every other ship in playerShips the same upgrade
	/// through buyForFree, so each of them must hold upgradeId. Refresh runs whether or not the
	/// purchase succeeded.
	/// </summary>
	private void BuyUpgradeForAllShips(string upgradeId)
	{			
		if(!GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].IsBought) 
		{
			PopupWindow.ShowLocalizedPopup(()=>
			{
				if(GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].buy())
					{
					foreach(var ship in GameManager.Instance.dummy.player.playerShips.Where(sh=>sh != GameManager.Instance.dummy.player.Selected))
					{
						ship.Upgrades[upgradeId].buyForFree();
					}
					GA.API.Design.NewEvent(string.Format("Ship Multiplayer Upgrade {0} Bought", upgradeId)); 
				}
				Refresh(); 
			}, 
			() => {}, 
			FormatUpgradeMessage, 
			GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0"), 
            GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType == GameType.Demo ? "" : "N0"),
			"h",
            (GameManager.Instance.GameDeployType == GameType.Demo && GameManager.Instance.multiplayer.IsActive) ? "h" : "s"); 
		}
	}
}
