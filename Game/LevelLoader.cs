using UnityEngine;

/// <summary>
/// Sets the race scene up for the race that the current mode asks for: hands its rules to the
/// scene's Race, lets them put the player's and the enemies' ships on the starting grid, gives the
/// player the HUD, and lets the cutscene and the quick shop run before the start.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	public static LevelLoader Instance;

	/// <summary>
	/// What ShowCutscenes plays again at the end, once the start's cutscene is gone.
	/// </summary>
	public GameObject CutscenePrefab;

	public Race RaceRules { get; private set; }
	public QuickShop QuickShop { get; private set; }
	public CutsceneManager Cutscene { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		ARace rules = GameManager.Instance.CurrentModel.RaceRules;
		RaceRules = (Race)FindObjectOfType(typeof(Race));
		RaceRules.Rules = rules;
		QuickShop = (QuickShop)FindObjectOfType(typeof(QuickShop));
		QuickShop.Filters = rules.getQuickShopFilters();
		setCutscene((CutsceneManager)FindObjectOfType(typeof(CutsceneManager)));

		rules.init((ShipStartPosition)FindObjectOfType(typeof(ShipStartPosition)));
		rules.Player.Hud = (HUD)FindObjectOfType(typeof(HUD));
		// What the quick shop sells during the race goes to this race's player.
		GameManager.Instance.quickShop.PlayerShip = rules.Player;
		RaceRules.OnPlayerHudReady();
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// Plays the cutscenes again (the end of an online race).
	/// </summary>
	public void ShowCutscenes()
	{
		if (Cutscene == null)
			setCutscene(((GameObject)Instantiate(CutscenePrefab)).GetComponent<CutsceneManager>());
	}

	private void setCutscene(CutsceneManager cutscene)
	{
		Cutscene = cutscene;
		Cutscene.QuickShop = QuickShop;
		Cutscene.OnCutsceneReadyEvent += RaceRules.setCutsceneReady;
	}
}
