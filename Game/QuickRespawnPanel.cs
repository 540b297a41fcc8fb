/*
 * Shows the quick-respawn offer on the HUD and buys a respawn from the button, the platform's
 * joystick key, or a per-second NokiaX countdown. Awake picks the key and wires the buttons for
 * the deploy type. BuyRespawn subscribes Respawn to the respawn-amount event and
 * HandleInsufficientFounds to the funds event, then starts the purchase. A shortfall opens a shop
 * purchase and pauses a single-player race; the buy, cancel and window-focus handlers unhook
 * themselves and undo the pause.
 */
using UnityEngine;

public class QuickRespawnPanel : MonoBehaviour {

	public string formatMessage = "doRespawn";
	public string formatMessageChina = "doRespawnChina";
	/// <summary>
	/// Localization key for the offer text: the China key under GameType.China, the other key for
	/// every other deploy type.
	/// </summary>
	public string FormatMessage {
		get {
			if (GameManager.Instance.GameDeployType == GameType.China) {
				return formatMessageChina;
			} else {
				return formatMessage;
			}
		}
	}
	public UILabel InfoText;
	public UILabel CountDownLabel;
	public HUDButton BuyButton;
	public HUDButton BuyButtonChina;
	public HUDButton CancelButtonChina;
	public string InsufficientFoundsMessage;
	
	/// <summary>
	/// Stays at its default, KeyCode.None, on platforms other than Windows, OSX and iPhone.
	/// </summary>
	private KeyCode keyBuy;
	public KeyCode PcControllerBuy = KeyCode.JoystickButton0;
	public KeyCode IPhoneControllerBuy = KeyCode.JoystickButton14;
	public KeyCode MacControllerBuy = KeyCode.JoystickButton16;
	private bool canPause;
	
	private void Respawn(int amount){
		// Unhooks itself first, so one amount event triggers just one quickRespawn call.
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.QuickRespawnAmountEvent -= Respawn;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.quickRespawn();
	}
	
	private void BuyRespawn(){
		// The funds handler is removed right after BuyQuickRespawn returns, so a shortfall is
		// handled only if it is raised during that call.
		GameManager.Instance.dummy.player.InsufficientFounds += HandleInsufficientFounds;
		GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.QuickRespawnAmountEvent += Respawn;
		GameManager.Instance.quickShop.BuyQuickRespawn();
		GameManager.Instance.dummy.player.InsufficientFounds -= HandleInsufficientFounds;
	}
	
	
	
	void Awake ()
	{
	
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			keyBuy = PcControllerBuy;
		} else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) {
			keyBuy = MacControllerBuy;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			keyBuy = IPhoneControllerBuy;
		}
		
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid) {
			BuyButton.OnButtonUp += () => BuyRespawn();
		} else {
			BuyButtonChina.OnButtonUp += () => { 
				// The game is frozen only outside multiplayer, and only if it isn't already slowed
				// below 0.5.
				if ( !GameManager.Instance.multiplayer.IsActive && Time.timeScale > 0.5f ){
						Time.timeScale = 0;
				}			
				BuyRespawn();
			};
			CancelButtonChina.OnButtonUp += () => {
				// Time is restored only if the game is nearly stopped, so that quitting doesn't
				// happen with time frozen.
				if ( Time.timeScale < 0.2f ){
					Time.timeScale = 1;
				}
				GameManager.Instance.CurrentModel.quit();
			};
		}
	

		if (GameManager.Instance.GameDeployType == GameType.China) {
			// Hard currency is used whenever its price is positive. With HardPrice 5 and SoftPrice
			// 20 the text gets 5 and "h"; with HardPrice 0 it gets 20 and "s".
			int price = (GameManager.Instance.quickShop.respawns.HardPrice > 0) ? 
					GameManager.Instance.quickShop.respawns.HardPrice : 
					GameManager.Instance.quickShop.respawns.SoftPrice;
			string tipoMoneda = (GameManager.Instance.quickShop.respawns.HardPrice > 0) ? "h" : "s";
			InfoText.SetLocalizedText(FormatMessage, price, tipoMoneda);
			CountDownLabel.text = string.Empty;
		} else if (Application.platform == RuntimePlatform.Android && DeployManager.ValidateTag("NokiaX")) {
			GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.WaitingForRespawnEvent += delegate(int secondsLeft) {
				//ponemos a la vista los segundos que quedan para la cuenta atrás

				if (secondsLeft == int.MaxValue){
					_secondsLeft = 10;
					CountDownLabel.text = string.Empty;
				}
				else{
					_secondsLeft = secondsLeft;
					CountDownLabel.text = secondsLeft.ToString("D2");
				}
				//calculamos el coste total del respawn
				int currRespawnPrice = (GameManager.Instance.quickShop.respawns.HardPrice > 0) ? 
					GameManager.Instance.quickShop.respawns.HardPrice : 
					GameManager.Instance.quickShop.respawns.SoftPrice;
				// The price scales with the seconds left: 7 seconds at SoftPrice 20 with HardPrice
				// 0 gives 140 and "s".
				currRespawnPrice *= _secondsLeft;
				string priceType = (GameManager.Instance.quickShop.respawns.HardPrice > 0) ? "h" : "s";
				InfoText.SetLocalizedText(FormatMessage, currRespawnPrice, priceType);
				
				// Overwrites the text set just above, filling the format with both the hard and
				// soft totals.
				InfoText.text = string.Format(LanguageManager.Instance.getValue(FormatMessage), GameManager.Instance.quickShop.respawns.HardPrice * _secondsLeft, GameManager.Instance.quickShop.respawns.SoftPrice * _secondsLeft);
			};
		}


		
	}
	
	public void ShowRespawnPanel(){
		if (GameManager.Instance.GameDeployType == GameType.China) {
			// Under China the panel appears only in a ChinaSpeedMatchModel or in single-player,
			// and single-player also sets KEEP_PAUSING and freezes time.
			if (GameManager.Instance.CurrentModel is ChinaSpeedMatchModel || !GameManager.Instance.multiplayer.IsActive) {
				if (!GameManager.Instance.multiplayer.IsActive) {
					ARace.KEEP_PAUSING = true;
					if (Time.timeScale > 0.5f){
						Time.timeScale = 0;
					}
				}

				GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ShowRespawnPanel ();
			}
		}

		if(Application.platform == RuntimePlatform.Android && DeployManager.ValidateTag("NokiaX")) {
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ShowRespawnPanel();
			// Removes itself from the quick shop's close button, so one close shows the panel
			// once.
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.CloseButton.OnButtonUp -= ShowRespawnPanel;
		}
	}
	
	private void HideRespawnPanel(){
		if (GameManager.Instance.GameDeployType == GameType.China) {
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.HideRespawnPanel ();

		}
		
		if(DeployManager.ValidateTag("NokiaX")) {
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.HideRespawnPanel();
		}
	}
	
	
	void HandleInsufficientFounds (object sender, InsuficientFoundsEventArgs e)
	{
		// Lets the single-player pause below run once for this shortfall; both purchase handlers
		// clear it.
		canPause = true;
		string IAPId = string.Empty;
		
		// A China soft-coin shortfall asks to exchange diamonds instead, and IAPId stays empty for
		// the buyItem call below.
		if (e.MissingSoftFounds > 0 && GameManager.Instance.GameDeployType == GameType.China) {
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.WindowPopup.ShowLocalizedPopup(() => {
				string moneyId = GameManager.Instance.shop.ExchangeDiamondsToCoins(e.MissingSoftFounds,e.MissingHardFounds);
				if (moneyId.Length > 0){
					GameManager.Instance.shop.buyItem(moneyId);
				}
			},
			() => {},
			GameManager.Instance.CurrentModel.RaceRules.Player.Hud.QuickShop.ExchangeDiamondsMessage);
		} else {
			IAPId = GameManager.Instance.shop.GetOptimalMoneyId(e.MissingSoftFounds,e.MissingHardFounds);
		}
		//to check if the sdk window became focused or the camera did after it's been closed
		System.Action<bool> sdkWindowClosed = null;
		sdkWindowClosed = delegate(bool focus) {
			if(focus){
				GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ApplicationFocusChanged -= sdkWindowClosed;
				if(!GameManager.Instance.multiplayer.IsActive)
					Unpause();
			}
		};
		
		GameManager.Instance.CurrentModel.RaceRules.Player.Hud.ApplicationFocusChanged += sdkWindowClosed;
		
		GameManager.Instance.shop.OnBuyEvent += UnPauseOnBuy;
		GameManager.Instance.shop.OnCancelEvent += PurchaseCancelledHandler;
		GameManager.Instance.shop.buyItem(IAPId);
		// The race is paused only if it isn't already paused.
		if(!GameManager.Instance.multiplayer.IsActive && canPause)
		{
			Debug.Log("Pause");
			if (!GameManager.Instance.CurrentModel.RaceRules.IsPaused)
			{
			    GameManager.Instance.CurrentModel.RaceRules.pause();
			}
			canPause = false;
		}
		
		Debug.Log("Item to buy id: "+ IAPId);
	}
	
	void Unpause ()
	{
		// Reuses the buy handler's cleanup, passing an empty name and false.
		UnPauseOnBuy(string.Empty,false);
	}
	
	void PurchaseCancelledHandler ()
	{
		
		canPause = false;
		Debug.Log("Unpause");
		GameManager.Instance.shop.OnBuyEvent -= UnPauseOnBuy;
		GameManager.Instance.shop.OnCancelEvent -= PurchaseCancelledHandler;
		
		// Calls pause() only while IsPaused is true, the reverse of the check in
		// HandleInsufficientFounds.
		if(GameManager.Instance.CurrentModel.RaceRules.IsPaused){
			GameManager.Instance.CurrentModel.RaceRules.pause();
		}
	}
	
	void UnPauseOnBuy (string nam, bool success)
	{
		canPause = false;
		
		Debug.Log("Unpause");
		GameManager.Instance.shop.OnBuyEvent -= UnPauseOnBuy;
		GameManager.Instance.shop.OnCancelEvent -= PurchaseCancelledHandler;
		
		if(GameManager.Instance.CurrentModel.RaceRules.IsPaused){
			GameManager.Instance.CurrentModel.RaceRules.pause();
		}
	}
	/// <summary>
	/// Seconds multiplier for the NokiaX countdown price, reset to 10 by the int.MaxValue case.
	/// </summary>
	private int _secondsLeft = 10;
		
	void Update ()
	{

			
		// Skips the frame until the race has a player.
		if(GameManager.Instance.CurrentModel.RaceRules.Player == null){
			return;
		}

		// GetKey is true on every frame the key is held, so BuyRespawn runs each of those frames
		// while the ship is destroyed.
		if (GameManager.Instance.CurrentModel.RaceRules.Player.ShipEnergy.respawns.IsDestroyed && Input.GetKey(keyBuy))
		{
			BuyRespawn();
		}
		
	}
}
