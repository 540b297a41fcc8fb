/*
 * Drives the garage screen, where the player steps through their ships and buys ships and
 * upgrades. Start wires the select, buy, next, previous and six upgrade buttons. Every action that
 * changes state ends in Refresh, which reads dummy.player.Selected again and redraws the name,
 * price, buttons, upgrade slots and stat sliders. Upgrade purchases go through a confirm popup,
 * and the ship buttons are disabled until the player confirms or cancels. The "spoints" upgrade is
 * bought once for the selected ship and then given free to the other ships.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GarageMenu : RefreshAfterActivate
{
	/// <summary>
	/// Скрипт работающий со всем главным меню.
	/// </summary>
	public MainMenu MainMenu;	
	
	/// <summary>
	/// Панелька обновления брони.
	/// </summary>
	public UpgradeSlot ArmorUpgradeSlot;
	/// <summary>
	/// Панелька обновления пушки.
	/// </summary>
	public UpgradeSlot GunUpgradeSlot;
	/// <summary>
	/// Панелька обновления ракет.
	/// </summary>
	public UpgradeSlot RocketUpgradeSlot;
	/// <summary>
	/// Панелька обновления мин.
	/// </summary>
	public UpgradeSlot MineUpgradeSlot;
	/// <summary>
	/// These two show only bought or not bought, through SetUpgaded, while the four slots above
	/// show a level.
	/// </summary>
	public SimpleUpgradeSlot PointsUpgradeSlot;
	public SimpleUpgradeSlot SpeedUpgradeSlot;
	
	
	/// <summary>
	/// Кнопка выбора корабля.
	/// </summary>
	public HUDButton SelectedBtn;
	
	/// <summary>
	/// Кнопка покупки корабля.
	/// </summary>
	public LockableButton BuyBtn;
	
	/// <summary>
	/// Ползунок обозначающий кол-во ускорений.
	/// </summary>
	public UISlider SpeedSlider;
	/// <summary>
	/// Ползунок обозначающий количество останавливающих рывков.
	/// </summary>
	public UISlider AccelerationsSlider;
	
	/// <summary>
	/// Ползунок обозначающий маневренность
	/// </summary>
	public UISlider ManouversSlider;
	
	/// <summary>
	/// Ползунок обозначающий кол-во энергии.
	/// </summary>
	public UISlider EnergySlider;
	
	/// <summary>
	/// Кнопка переключения на следующий корабль.
	/// </summary>
	public HUDButton NextShipBtn;
	/// <summary>
	/// Кнопка переключения на предыдущий корабль.
	/// </summary>
	public HUDButton PrevShipBtn;
	
	/// <summary>
	/// Отображает выбран ли данный корабль в данный момент.
	/// </summary>
	public UISprite SelectedCheckerSprite;
	
	/// <summary>
	/// Лейбл с именем корабля.
	/// </summary>	
	public UILabel ShipNameLabel;
	public UILabel AdditionalName;
	
	public UISprite TopBarSprite;
	/// <summary>
	/// The top bar takes whatever part of this width the ship name label does not use; see Refresh.
	/// </summary>
	public float WindowWidth;
	
	public UILabel HardPrice;
	public UILabel SoftPrice;
	
	public GameObject PriceRoot;
	
	public PopupWindow PopupWindow;
	
	public InfoWindow InfoWindow;

	/// <summary>
	/// These strings are passed to the localized popups as the button text and the messages.
	/// </summary>
	public string OkText = "ok";
	public string BuyMessage;
	public string BoughtMessage;
	public string FormatUpgradeMessage;
	public UIGrid UpgradesGrid;
	
	
	void Start()
	{
		// Draws the panel once before the handlers are wired.
		Refresh();
		SelectedBtn.OnButtonUp += () => {
			// Makes the selected ship the current one, then refreshes so the checker sprite and
			// the select button match.
			GameManager.Instance.dummy.player.makeSelectedCurrent();
			Refresh ();
		};
		BuyBtn.OnButtonUp += () => {

			// A ship with a hard price is sold for hard currency only; the soft price is used only
			// when the hard price is 0. currency tells the popup which currency it is ("h" or "s").
			int price =GameManager.Instance.dummy.player.Selected.HardPrice>0?GameManager.Instance.dummy.player.Selected.HardPrice:GameManager.Instance.dummy.player.Selected.SoftPrice;
					
			string currency=GameManager.Instance.dummy.player.Selected.HardPrice>0?"h":"s";
								
			// The confirm callback buys the ship; the cancel callback does nothing. After a
			// successful purchase it shows the bought popup, sends an event with the ship's index
			// and refreshes. A failed purchase shows nothing.
			PopupWindow.ShowLocalizedPopup (() => {

				if (GameManager.Instance.dummy.player.buySelectedShip ()) {
								InfoWindow.ShowLocalizedPopup (() => {
								}, BoughtMessage, OkText);
								GA.API.Design.NewEvent("Ship Bought", (float)GameManager.Instance.dummy.player.SelectedIndex);
								Refresh();
							}
			}, () => {
											}, BuyMessage, 0,
									 price, string.Empty, currency );
		};
		
		NextShipBtn.OnButtonUp += () => {	

							// Steps at least once, then keeps stepping past profiles that have no
							// ship model.
							do{
								GameManager.Instance.dummy.player.nextShip ();
							} while (GameManager.Instance.dummy.player.Selected.getShipProfile().ship==null);
			
							Refresh ();
							// The shown model follows the new selection.
							MainMenu.ShowShip (GameManager.Instance.dummy.player.Selected.getShipProfile().ship, GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip);
						};
				
		PrevShipBtn.OnButtonUp += () => {
		
							do{
								GameManager.Instance.dummy.player.prevShip ();
							} while (GameManager.Instance.dummy.player.Selected.getShipProfile().ship==null);
			
							Refresh ();
							MainMenu.ShowShip (GameManager.Instance.dummy.player.Selected.getShipProfile().ship, GameManager.Instance.dummy.player.Selected.getShipProfile().MultiplayerShip);
						};
		
		ArmorUpgradeSlot.OnButtonUp += () => {
			// Upgrades can be bought only for an unlocked ship.
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				BuyUpgrade ("armor");
			}
		};
		GunUpgradeSlot.OnButtonUp += () => {
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				BuyUpgrade ("gundmg");
			}
		};
		RocketUpgradeSlot.OnButtonUp += () => {
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				BuyUpgrade ("rocketdmg");
			}
		};
		MineUpgradeSlot.OnButtonUp += () => {
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				BuyUpgrade ("minedmg");
			}
		};
		PointsUpgradeSlot.OnButtonUp += () => {
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				// This upgrade goes to every ship at once.
				BuyUpgradeForAllShips ("spoints");
			}
		};
		SpeedUpgradeSlot.OnButtonUp += () => {
			if (GameManager.Instance.dummy.player.Selected.IsUnlocked) {
				BuyUpgrade ("speed");
			}
		};
		
		
		ArmorUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		GunUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		RocketUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		MineUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		PointsUpgradeSlot.SelectionChanged += HandleSelectionChanged;
		SpeedUpgradeSlot.SelectionChanged += HandleSelectionChanged;

		// Refresh is also handed to the inherited enable action.
		OnEnableAction = Refresh;
	}
	
    /// <summary>
    /// Выравнивает скролл таблицы отображающей доступные улучшения так 
    /// чтобы улучшение на котором установлен курсор было в видимой области.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="isSelected"></param>
    void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        if (isSelected)
        {
            RuntimeUtils.ScrollToObject(UpgradesGrid.gameObject, sender);
        }
    }
	
	/// <summary>
	/// Рефреш панели.
	/// </summary>
	private void Refresh()
	{
		PlayerShipProfile selectedShipProfile=GameManager.Instance.dummy.player.Selected;
		
		// The checker shows when the selected ship's name equals the current ship's name.
		SelectedCheckerSprite.gameObject.SetActive(selectedShipProfile.getShipProfile().shipName==GameManager.Instance.dummy.player.currentShipName());
		ShipNameLabel.SetLocalizedText(selectedShipProfile.getShipProfile().shipName);
		if (GameManager.Instance.GameDeployType==GameType.WorldPaid) {
						AdditionalName.SetLocalizedText(selectedShipProfile.getShipProfile().shipAdditionalName);		
		} else
		{
			// Outside WorldPaid the extra name label is hidden.
			AdditionalName.gameObject.SetActive(false);	
		}
		// The bar's x scale is WindowWidth minus the label's drawn width. For example, 600 − 5 ×
		// 40 = 400. The two-argument Vector3 sets z to 0.
		TopBarSprite.cachedTransform.localScale=new Vector3( WindowWidth-ShipNameLabel.relativeSize.x* ShipNameLabel.transform.localScale.x,TopBarSprite.cachedTransform.localScale.y);
		
		// Select appears only for an unlocked ship that is not already current. Buy and the price
		// appear only for a locked ship.
		SelectedBtn.gameObject.SetActive(selectedShipProfile.IsUnlocked && selectedShipProfile.getShipProfile().shipName!=GameManager.Instance.dummy.player.currentShipName());
		BuyBtn.gameObject.SetActive(!selectedShipProfile.IsUnlocked);
		
		
		PriceRoot.SetActive(!selectedShipProfile.IsUnlocked);
		SoftPrice.text=GameManager.Instance.dummy.player.Selected.SoftPrice.ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");
		HardPrice.text=GameManager.Instance.dummy.player.Selected.HardPrice.ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0");
		
		
		Dictionary<string, AShipUpgrade> currentUpgrades=GameManager.Instance.dummy.player.Selected.Upgrades;
		// A missing key shows level 0 or not bought and leaves the slot's price unchanged. Present
		// gradual keys must hold a GradualUpgrade, or the cast throws InvalidCastException.
		if(currentUpgrades.ContainsKey("armor"))
		{
			ArmorUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)currentUpgrades["armor"]).UpgradeLevel);
			ArmorUpgradeSlot.SetPrice(currentUpgrades["armor"].getHardPrice(),currentUpgrades["armor"].getSoftPrice());
		}
		else{
			ArmorUpgradeSlot.SetUpgradeLevel(0);
		}
		if(currentUpgrades.ContainsKey("gundmg"))
		{
			GunUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)currentUpgrades["gundmg"]).UpgradeLevel);
			GunUpgradeSlot.SetPrice (currentUpgrades["gundmg"].getHardPrice(),currentUpgrades["gundmg"].getSoftPrice());
		}
		else{
            GunUpgradeSlot.SetUpgradeLevel(0);
		}

		if(currentUpgrades.ContainsKey("rocketdmg"))
		{
			RocketUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)currentUpgrades["rocketdmg"]).UpgradeLevel);
            RocketUpgradeSlot.SetPrice(currentUpgrades["rocketdmg"].getHardPrice(), currentUpgrades["rocketdmg"].getSoftPrice());
		}
		else{
            RocketUpgradeSlot.SetUpgradeLevel(0);
		}
		
		if(currentUpgrades.ContainsKey("minedmg"))
		{
			MineUpgradeSlot.SetUpgradeLevel(((GradualUpgrade)currentUpgrades["minedmg"]).UpgradeLevel);
            MineUpgradeSlot.SetPrice(currentUpgrades["minedmg"].getHardPrice(), currentUpgrades["minedmg"].getSoftPrice());
		}
		else{
            MineUpgradeSlot.SetUpgradeLevel(0);
		}
		
		if(currentUpgrades.ContainsKey("spoints"))
		{
            PointsUpgradeSlot.SetUpgaded(currentUpgrades["spoints"].IsBought);
            PointsUpgradeSlot.SetPrice(currentUpgrades["spoints"].getHardPrice(), currentUpgrades["spoints"].getSoftPrice());
		}
		else{
            PointsUpgradeSlot.SetUpgaded(false);
		}
		
		if(currentUpgrades.ContainsKey("speed"))
		{
			SpeedUpgradeSlot.SetUpgaded(currentUpgrades["speed"].IsBought);
            SpeedUpgradeSlot.SetPrice(currentUpgrades["speed"].getHardPrice(), currentUpgrades["speed"].getSoftPrice());
		}
		else{
			SpeedUpgradeSlot.SetUpgaded(false);
		}
		
		if(!selectedShipProfile.IsUnlocked)
		{
            // A locked ship's upgrade slots are all switched off.
            ArmorUpgradeSlot.Activate(false);
            GunUpgradeSlot.Activate(false);
			RocketUpgradeSlot.Activate(false);
			MineUpgradeSlot.Activate(false);
            PointsUpgradeSlot.Activate(false);
			SpeedUpgradeSlot.Activate(false);
		}
		
		// Each slider is the base value plus a bonus. A bought "speed" upgrade adds 0.1 to both
		// acceleration and speed. Each armor level adds 0.1 to energy, so 0.5 with level 3 gives
		// 0.8. These lines index "speed" and "armor" directly, so the selected ship must have
		// both.
		AccelerationsSlider.sliderValue=selectedShipProfile.AccelerationParameter+(currentUpgrades["speed"].IsBought?0.1f:0.0f);
		EnergySlider.sliderValue=selectedShipProfile.EnergyParameter+((GradualUpgrade)currentUpgrades["armor"]).UpgradeLevel*0.1f;
		SpeedSlider.sliderValue=selectedShipProfile.SpeedParameter+(currentUpgrades["speed"].IsBought?0.1f:0.0f);
		ManouversSlider.sliderValue=selectedShipProfile.SteeringParameter;		
	}
	
	private void BuyUpgrade (string upgradeId)
	{
		// Nothing happens for an upgrade that is already bought.
		if (!GameManager.Instance.dummy.player.Selected.Upgrades [upgradeId].IsBought) {	

                        // The confirm callback reads Selected when the player confirms, so
                        // switching ships is blocked until then.
                        NextShipBtn.enabled = false;
                        PrevShipBtn.enabled = false;
			
                        // The popup gets the hard and soft prices, formatted as for the labels,
                        // with "h" for the first currency. The second is "h" only for WorldPaid
                        // while multiplayer is active, and "s" otherwise.
                        PopupWindow.ShowLocalizedPopup(() => {
                               	// The event is sent only when buy() succeeds; the refresh runs either way.
                               	bool bought = GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].buy();
                               	// Simple upgrades send a plain event; gradual ones also send the
                               	// new level.
                               	if (bought && GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId] is SimpleUpgrade) {
                                   	GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId));
                           		}
                               	if (bought && GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId] is GradualUpgrade) {
                                   	GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId), ((GradualUpgrade)GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId]).UpgradeLevel);
                           		}
								Refresh ();

                                NextShipBtn.enabled = true;
                                PrevShipBtn.enabled = true;
			}, () => {
                               	// Cancelling also turns ship switching back on.
                               	NextShipBtn.enabled = true;
                                PrevShipBtn.enabled = true;						
      							}, FormatUpgradeMessage, GameManager.Instance.dummy.player.Selected.Upgrades [upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0"),
                                                      GameManager.Instance.dummy.player.Selected.Upgrades [upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0"),
                           		"h", GameManager.Instance.GameDeployType==GameType.WorldPaid && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
		}
	}
	
	private void BuyUpgradeForAllShips (string upgradeId)
	{
		// The check looks only at the selected ship's copy of the upgrade.
		if (!GameManager.Instance.dummy.player.Selected.Upgrades [upgradeId].IsBought) {
			
                        NextShipBtn.enabled = false;
                        PrevShipBtn.enabled = false;
			
			PopupWindow.ShowLocalizedPopup (() => {
				// Only when the paid purchase succeeds do the other ships get the upgrade free and
				// the analytics event is sent.
				if (GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].buy()) {
					// Every ship except the selected one gets the upgrade through buyForFree, so
					// each profile must hold this key.
					foreach (PlayerShipProfile ship in GameManager.Instance.dummy.player.playerShips.Where(sh=>sh!=GameManager.Instance.dummy.player.Selected)) {
						ship.Upgrades[upgradeId].buyForFree();
					}
                                   	GA.API.Design.NewEvent(string.Format("Ship Upgrade {0} Bought", upgradeId));
	                           }
									Refresh ();

                                NextShipBtn.enabled = true;
                                PrevShipBtn.enabled = true;
			}, () => {
                               	NextShipBtn.enabled = true;
                                PrevShipBtn.enabled = true;						
      							}, FormatUpgradeMessage, 
								GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getHardPrice().ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0"),
                                GameManager.Instance.dummy.player.Selected.Upgrades[upgradeId].getSoftPrice().ToString(GameManager.Instance.GameDeployType==GameType.WorldPaid?string.Empty:"N0"),
                           		"h", GameManager.Instance.GameDeployType==GameType.WorldPaid && GameManager.Instance.multiplayer.IsActive ? "h" : "s");
		}
	}
}
