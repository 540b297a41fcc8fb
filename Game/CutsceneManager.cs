/*
 * Chooses and chains the cutscene sequences shown before a race, with the QuickShop shown in
 * between when that path is taken. Start picks a path from the race state, the deploy type,
 * multiplayer and a deploy tag. It subscribes the next step to the end of
 * beforeQuickShopAnimations before playing that sequence. The quick-menu path shows the shop and
 * plays quickShopAnimations. When the shop hides, endCutscene stops that sequence, raises the
 * ready event, re-enables the main camera and destroys this object. The QuickShop property must be
 * set before any step that uses the shop runs.
 */
using UnityEngine;
using GA;

public class CutsceneManager : MonoBehaviour 
{
	public delegate void OnCutsceneReadyHandler(bool isReady);
	public OnCutsceneReadyHandler OnCutsceneReadyEvent;
	
	public CutsceneSequence beforeQuickShopAnimations;
	public CutsceneSequence quickShopAnimations;

	public UILabel RaceDescriptionLabel;
	
	public GameObject chinaDescription;
	
	private QuickShop quickShop;
	
	private Race race;
	
	private Camera mainCamera;
	
	/// <summary>
	/// When false, hiding the QuickShop no longer ends the cutscene, so something else must call
	/// endCutscene.
	/// </summary>
	private bool hideWhenQuickMenu = true;
	
	void Start()
	{
		
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid && chinaDescription != null)
		{
			chinaDescription.SetActive(false);	
		}
		
		mainCamera = RaceCamera.SceneMainCamera;
		
		// A completed race plays only the end sequence; returning here also leaves
		// RaceDescriptionLabel unset.
		if (GameManager.Instance.CurrentModel.RaceRules.Player.Stats.IsRaceCompleted)
		{
			playEndCutscene();
			return;
		}
		
		// Registered once here; playCutsceneQuickMenu unregisters it before the quick-shop
		// sequence is registered.
		beforeQuickShopAnimations.register();
		
		if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
		{	
			// In multiplayer the end sequence starts at once, and the before sequence is left
			// unplayed here.
			if (GameManager.Instance.multiplayer.IsActive)
			{
				playEndCutscene();
				
				if (DeployManager.ValidateTag("NokiaX"))
				{
					// Handlers are attached before playCutsceneBeforeQuickMenu runs, so the end of
					// the sequence is never missed.
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += playCutsceneQuickMenu;
				} else {
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += endNoQuickhopCutscene;
				}
			} else {
				if (DeployManager.ValidateTag("NokiaX"))
				{
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += playCutsceneQuickMenu;
				} else {
					beforeQuickShopAnimations.OnEndPlaySequenceEvent += endCutsceneStartRace;
				}
				playCutsceneBeforeQuickMenu();
			}
		} else {
			if (GameManager.Instance.multiplayer.IsActive)
			{
				playEndCutscene();
				beforeQuickShopAnimations.OnEndPlaySequenceEvent += playCutsceneQuickMenu;
			} else {
				beforeQuickShopAnimations.OnEndPlaySequenceEvent += playCutsceneQuickMenu;
				playCutsceneBeforeQuickMenu();
			}
		}
		
		if (RaceDescriptionLabel != null) 
		{
			RaceDescriptionLabel.SetLocalizedText(GameManager.Instance.CurrentModel.CurrentTrackComponent.watermarkDescription());
		}
	}
	
	/// <summary>
	/// Only hides the shop's notification; it raises no ready event, re-enables no camera and
	/// destroys nothing.
	/// </summary>
	private void endNoQuickhopCutscene()
	{
		quickShop.ForceHideNotify();
	}
	
	public void playEndCutscene()
	{
		Debug.Log("PlayingEndCutscene");
		
		// The main camera stays off until endCutscene or endCutsceneStartRace turns it back on.
		mainCamera.enabled = false;
		
		quickShopAnimations.register();
		
		quickShopAnimations.playSequence();
	}
	
	public void playCutsceneBeforeQuickMenu()
	{
		mainCamera.enabled = false;
		
		beforeQuickShopAnimations.playSequence();
	}
	
	public void playCutsceneQuickMenu()
	{
		// Unsubscribes itself so this step runs at most once per subscription.
		beforeQuickShopAnimations.OnEndPlaySequenceEvent -= playCutsceneQuickMenu;
	

		// Subscribing before setting Show ensures the show change raised by that setter reaches
		// quickMenuShowChanged.
		quickShop.OnShowChangeEvent += quickMenuShowChanged;
		quickShop.Show = true;
		
		beforeQuickShopAnimations.unregister();
		quickShopAnimations.register();
		
		quickShopAnimations.playSequence();
	}
	
	
	
	public QuickShop QuickShop {
		get {return quickShop;}
		set { quickShop = value;}
	}
	
	/// <summary>
	/// Starts the race without the shop. Unlike endCutscene, it does not stop or unregister
	/// quickShopAnimations.
	/// </summary>
	private void endCutsceneStartRace()
	{
		if (OnCutsceneReadyEvent != null)
		{
			OnCutsceneReadyEvent(true);	
		}
		
		mainCamera.enabled = true;
		Destroy(gameObject);
	}
	
	void quickMenuShowChanged(bool isShown)
	{
		if (!isShown)
		{
			// Reacts only to the first hide, because the handler removes itself here.
			quickShop.OnShowChangeEvent -= quickMenuShowChanged;
			if (hideWhenQuickMenu)
			{
				endCutscene();
			}
		}
	}
	
	public void endCutscene()
	{		
		quickShopAnimations.stopSequence();
		quickShopAnimations.unregister();
		
		if (OnCutsceneReadyEvent != null)
		{
			OnCutsceneReadyEvent(true);	
		}
		
		
		mainCamera.enabled = true;
		Destroy(gameObject);
	}
	
	public bool HideWhenQuickMenu {
		get { return hideWhenQuickMenu; }
		set { hideWhenQuickMenu = value; }
	}
}
