/*
 * Builds one selectable slot per career cup in a scrolling grid and turns a slot press into either
 * reopening the active league or starting, switching or buying a cup. Start creates the slots,
 * wires their press handlers and gamepad neighbours, and hooks the league view's back button.
 * Refresh restyles every slot from the profile's cups and recomputes the career progress bar.
 * ShowLeague and the back handler swap which hierarchy has enabled colliders, so input goes to
 * either the cup grid or the league view. LeagueSlots index i always stands for cup i, and Refresh
 * relies on the slot list and the profile cup array lining up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CareerMenu : RefreshAfterActivate
{
    public MainMenu MainMenu;

	public UnityEngine.GameObject LeagueSlotPrefab;
	public UnityEngine.GameObject LeagueHierarhyRoot;
    public UnityEngine.GameObject RaceTypeWindowRoot;
	public UIGrid LeaguesGrid;
	public UILabel ProgressLabel;
	public UISlider ProgressBar;
	public PopupWindow Popup;
	public InfoWindow InfoWindow;

	/// <summary>
	/// Extra scale for the active slot, multiplied by NormalSize in Refresh, e.g. 1.5 * 0.6 gives
	/// 0.9.
	/// </summary>
	public float ActiveSlotSize;
	public CupRanking Ranking;


	public int PointsPerFirstTimeTrackInCareer;
	/// <summary>
	/// Point weights read by CalculateCareerMaxPoints and CalculateCurrentPoints to build the
	/// progress ratio.
	/// </summary>
	public int PointsPerBronzeLeague;
	public int PointsPerSilverLeague;
	public int PointsPerGoldLeague;
	public int PointsPerChalange;
	public int PointsPerShipUnlocked;
	public int PointsPerShipUpgraded;
	/// <summary>
	/// Filled once in Start in cup order, so slot i and cup i share an index everywhere else.
	/// </summary>
	private List<LeagueSlot> LeagueSlots = new List<LeagueSlot>();
	/// <summary>
	/// Base scale for non-active slots in Refresh; Start applies the literal 0.6, which matches
	/// this default.
	/// </summary>
	public float NormalSize = 0.6f;
	
	public string BuyLeagueMessage;
	public string ChangeLeagueMessage;

	/// <summary>
	/// Localization key shown in InfoWindow when a locked cup is picked in builds other than
	/// PolishDemo.
	/// </summary>
	public string FinishPreviousLeague = "finishPreviousLeague";

	public LeagueMenu LeagueMenu;

	public UIButtonKeyBinding StartRaceButton;

	void Start ()
	{

        var cups = GameManager.Instance.singlePlayer.career.Cups;
		for (int i = 0; i < cups.Length; i++) {
			// Copy of the loop index for the closures below; capturing i itself would give every
			// handler the final value cups.Length.
			int cupIndex = i;
			var leagueSlotGo = NGUITools.AddChild(LeaguesGrid.gameObject, LeagueSlotPrefab);
			// Two-digit names such as "03" keep the children's names in the same alphabetical
			// order as the cups.
			leagueSlotGo.name = cupIndex.ToString("D2");
			leagueSlotGo.transform.localScale = Vector3.one * 0.6f;
            var leagueSlot = leagueSlotGo.GetComponent<LeagueSlot>();

            // WorldPaid builds let the active cup's slot enable the league hierarchy on press, and
            // bind StartRaceButton to every slot.
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid) 
            {
                if(GameManager.Instance.dummy.cups[cupIndex].IsActive)
                {
                    var activeSlot = leagueSlotGo.GetComponent<EnableOnButtonAction>();
                    activeSlot.toEnable = this.LeagueHierarhyRoot;
                }

                var slotWithClick = leagueSlotGo.GetComponent<SetBindingOnButtonAction>();
                slotWithClick.keyBindings = new UIButtonKeyBinding[] {
                    StartRaceButton,
                };
            }

			LeagueSlots.Add(leagueSlot);
			// The Mobile deploy type formats with the default format; other types use "N0" thousands
			// grouping, e.g. 12500 becomes "12,500".
			LeagueSlots[i].SoftMoneyCostLabel.text = GameManager.Instance.dummy.cups[i].softPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			LeagueSlots[i].HardMoneyCostLabel.text = GameManager.Instance.dummy.cups[i].hardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0");
			foreach (var nameLabel in LeagueSlots[i].LeagueNameLabels)
			{
				nameLabel.SetLocalizedText(GameManager.Instance.dummy.cups[i].cupName);
			}

            // Picking a cup other than the active one while a cup is current asks for
            // confirmation, unless that cup's league has ended and its versus race was won. With
            // no current cup, an inactive cup starts directly. The active cup is started again
            // once its versus was won, or once its league ended without the player qualifying for
            // versus; otherwise its league view reopens.
            Action pickCup = () =>
            {
                if (GameManager.Instance.singlePlayer.career.CurrentCup != null && !GameManager.Instance.dummy.cups[cupIndex].IsActive)
                {
                    if (!GameManager.Instance.singlePlayer.career.CurrentCup.league.isLeagueEnded() || !GameManager.Instance.singlePlayer.career.CurrentCup.versus.IsPlayerWinner)
                    {
                        Popup.ShowLocalizedPopup(
                            () => 
                            {
                                StartLeague(cupIndex);
                            },
                            () => 
                            {
                            },
                            ChangeLeagueMessage);
                    }
                    else
                    {
                        StartLeague(cupIndex);
                    }
                }
                else
                {
                    if (!GameManager.Instance.dummy.cups[cupIndex].IsActive)
                    {
                        StartLeague(cupIndex);
                    }
                    else if (GameManager.Instance.dummy.cups[cupIndex].versus.IsPlayerWinner || (GameManager.Instance.dummy.cups[cupIndex].league.isLeagueEnded() && !GameManager.Instance.dummy.cups[cupIndex].league.isPlayerReadyForVersus()))
                    {
                        Debug.Log("PlayerWinner");
                        StartLeague(cupIndex);
                    }
                    else
                    {
                        Debug.Log("Else");
                        ShowLeague(cupIndex);
                    }
                }
            };

		    leagueSlot.Button.OnButtonUp += () => pickCup();

		    // Selecting a slot, by pointer or gamepad, scrolls the grid so that slot comes into
		    // view.
		    leagueSlot.Button.SelectionChanged += HandleSelectionChanged;

		    var buttonKeys = leagueSlotGo.AddComponent<UIButtonKeys>();
		    // Up always leads to the settings button; left and right chain each slot to the one
		    // before it.
		    buttonKeys.selectOnUp = MainMenu.SettingsBtn.GetComponent<UIButtonKeys>();

            if (i != 0)
		    {
		        buttonKeys.selectOnLeft = LeagueSlots[i - 1].GetComponent<UIButtonKeys>();

                UIButtonKeys lastSlotButtonKeys = LeagueSlots[i - 1].GetComponent<UIButtonKeys>();
                if (lastSlotButtonKeys != null)
                {
                    lastSlotButtonKeys.selectOnRight = buttonKeys;
                }
                else
                {
                    if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                    {
                        Debug.Log(String.Format("Brakuje UIButtonKeys na {0} [indeks: {1}]", "LeagueSlots", i - 1));
                    }
                }
		    }
		}
		
		// Reverses ShowLeague: the league's start binding is disabled and input returns to the cup
		// grid. The league colliders are disabled after this object's are enabled, so if the
		// league hierarchy sits under this object its colliders still end up off.
		LeagueMenu.BackBtn.OnButtonUp += () =>
		{
            var buttonKeyBinding = LeagueMenu.StartBtn.gameObject.GetComponent<UIButtonKeyBinding>();
            buttonKeyBinding.enabled = false;

            var colliders = gameObject.GetComponentsInChildren<Collider>(true);
            foreach(var c in colliders)
            {
                c.enabled = true;
            }

            colliders = LeagueHierarhyRoot.GetComponentsInChildren<Collider>(true);
            foreach (var c in colliders)
            {
                c.enabled = false;
            }

		    Refresh();
		};
	    // Repositioned once, after every slot has been added, so the grid lays out all of them.
	    LeaguesGrid.Reposition();
        Refresh();


        // Handler held by the RefreshAfterActivate base; here it runs Refresh again whenever the
        // menu comes back.
        OnEnableAction = () =>
        {
            Debug.Log("Eneabled");
            Refresh();
        };
	}

    #region Events

    private void HandleSelectionChanged(GameObject sender, bool isSelected)
    {
        this.ScrollToSelected(sender);
    }

    #endregion

    /// <summary>
    /// In PolishDemo builds, a locked cup whose predecessor is unlocked opens a purchase popup
    /// showing both prices, and the cup starts only if buyCup succeeds. An already unlocked cup
    /// starts at once. In other builds a locked cup only shows the finish-previous-league notice.
    /// Each successful start opens the league view and refreshes both menus.
    /// </summary>
    public void StartLeague(int leagueIndex)
	{
		if (GameManager.Instance.GameDeployType == GameType.PolishDemo)
		{
			if (!GameManager.Instance.dummy.cups[leagueIndex].IsUnlocked && GameManager.Instance.dummy.cups[leagueIndex - 1].IsUnlocked)
			{
				Popup.ShowLocalizedPopup(
					() =>
					{
						if (GameManager.Instance.singlePlayer.career.buyCup(GameManager.Instance.dummy.cups[leagueIndex]))
						{
							GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.dummy.cups[leagueIndex]);
							ShowLeague(leagueIndex);
							Refresh();
						}
					},
					() =>
					{
					},
					this.BuyLeagueMessage,
					GameManager.Instance.dummy.cups[leagueIndex].hardPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0"),
					GameManager.Instance.dummy.cups[leagueIndex].softPrice.ToString(GameManager.Instance.GameDeployType == GameType.Mobile ? string.Empty : "N0"),
					"h",
					GameManager.Instance.GameDeployType == GameType.PolishDemo && GameManager.Instance.multiplayer.IsActive ? "h" : "s"
				);
			}
			else if (GameManager.Instance.dummy.cups[leagueIndex].IsUnlocked)
			{
				GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.dummy.cups[leagueIndex]);
				ShowLeague(leagueIndex);
				Refresh();
				this.LeagueMenu.Refresh();
			}
		}
        else if (!GameManager.Instance.dummy.cups[leagueIndex].IsUnlocked)
        {
            InfoWindow.ShowLocalizedPopup(() => { }, FinishPreviousLeague, "ok");
            return;
        }
        // PolishDemo has started an unlocked cup in its branch above, so only other builds reach
        // this block.
        else if (GameManager.Instance.dummy.cups[leagueIndex].IsUnlocked)
        {
            GameManager.Instance.singlePlayer.career.startCup(GameManager.Instance.dummy.cups[leagueIndex]);
            ShowLeague(leagueIndex);
            this.Refresh();
            this.LeagueMenu.Refresh();
        }
	}

	/// <summary>
	/// The active cup's slot is enlarged, scrolled to, selected and made to open the league
	/// hierarchy on press. Every other slot loses that link and shows as unlocked or locked; the
	/// locked state also receives whether the previous cup is unlocked.
	/// </summary>
	public void Refresh()
	{
		var profileCups = GameManager.Instance.singlePlayer.career.Cups;
		for (int i = 0; i < LeagueSlots.Count; i++)
		{
			if (profileCups[i].IsActive)
			{
				LeagueSlots[i].SetLeagueActive();
				LeagueSlots[i].transform.localScale = Vector3.one * ActiveSlotSize * NormalSize;
				ScrollToSelected(LeagueSlots[i].gameObject);
				// Selection follows the active slot; with no current cup the first slot is
				// selected further down.
				UICamera.selectedObject = LeagueSlots[i].gameObject;
                EnableOnButtonAction activeSlot = LeagueSlots[i].gameObject.GetComponent<EnableOnButtonAction>();
                activeSlot.toEnable = this.LeagueHierarhyRoot;
			}
			else
			{
                EnableOnButtonAction activeSlot = LeagueSlots[i].gameObject.GetComponent<EnableOnButtonAction>();
                activeSlot.toEnable = null;
				if (profileCups[i].IsUnlocked)
				{
					LeagueSlots[i].SetLeagueUnlocked();
				}
				else
				{
					LeagueSlots[i].SetLeagueLocked(profileCups[i - 1].IsUnlocked);
				}
				LeagueSlots[i].transform.localScale = Vector3.one * NormalSize;
			}
		}
        if (GameManager.Instance.singlePlayer.career.CurrentCup == null)
        {
            UICamera.selectedObject = LeagueSlots[0].gameObject;
        }
        // Runs only when there are more slots than profile cups; Start makes one slot per cup, so
        // normally the loop body is skipped.
        for (int i = profileCups.Length; i < LeagueSlots.Count; i++)
		{
			LeagueSlots[i].SetLeagueLocked(profileCups[i - 1].IsUnlocked);
		}

		if (LeagueSlots.Count > 0)
		{
			MainMenu.SetTopToBottomReturnButton(LeagueSlots[0].gameObject);
		}

		RefreshProgressBar();
	    Debug.Log(String.Format("Refresh set selected object to {0}", UICamera.selectedObject));
	}

	/// <summary>
	/// Stores the index for MainMenu, opens the race-type window and the league hierarchy, and
	/// shows its ranking. League colliders are enabled before this object's are disabled, so if the
	/// league hierarchy sits under this object its colliders are switched off by the second loop.
	/// </summary>
	private void ShowLeague(int leagueIndex)
	{
        var buttonKeyBinding = LeagueMenu.StartBtn.gameObject.GetComponent<UIButtonKeyBinding>();
        buttonKeyBinding.enabled = true;

		MainMenu.LeagueIndex = leagueIndex;
		NGUITools.SetActive(RaceTypeWindowRoot, true);
		NGUITools.SetActive(LeagueHierarhyRoot, true);
		MainMenu.ShowRankingForLeague();

        var colliders = LeagueHierarhyRoot.GetComponentsInChildren<Collider>(true);
        foreach (var c in colliders)
        {
            c.enabled = true;
        }

        colliders = gameObject.GetComponentsInChildren<Collider>(true);
        foreach (var c in colliders)
        {
            c.enabled = false;
        }

		// Plays the league view's tweens forward and this menu's tweens in reverse.
		TweenHierarchy(LeagueHierarhyRoot, true);
		TweenHierarchy(gameObject, false);

		MainMenu.CareerBackBtn.gameObject.SetActive(false);

		if (Ranking != null)
		{
			Ranking.Refresh();
		}
	}

	/// <summary>
	/// Progress is the ratio of earned to attainable points, e.g. 45 of 120 gives 0.375, which is
	/// shown with one decimal as 37.5 with a percent sign. The same value feeds the career
	/// achievement.
	/// </summary>
	private void RefreshProgressBar()
	{
		float max = CalculateCareerMaxPoints();
		float current = CalculateCurrentPoints();
		float progress = current / max;
        GameManager.Instance.AchievementManager.CareerFinished.Progress = progress;
		ProgressBar.sliderValue = progress;
        ProgressLabel.text = String.Format("{0}", progress.ToString("P1", System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Every cup at gold, plus, for each ship with a non-null profile ship, its unlock points, 4 *
	/// 3 upgrade steps and 2 bought extras. E.g. 10 cups at 30, 3 ships, unlock 20 and upgrade 5:
	/// 300 + 60 + 180 + 30 = 570.
	/// </summary>
	private float CalculateCareerMaxPoints()
	{
		float max = 0;
		max += PointsPerGoldLeague * GameManager.Instance.dummy.cups.Length;
		max += PointsPerShipUnlocked * GameManager.Instance.dummy.player.playerShips.Count(sh => sh.getShipProfile().ship != null);
        max += PointsPerShipUpgraded * 4 * 3 * GameManager.Instance.dummy.player.playerShips.Count(sh => sh.getShipProfile().ship != null);
        max += PointsPerShipUpgraded * 2 * GameManager.Instance.dummy.player.playerShips.Count(sh => sh.getShipProfile().ship != null);
		return max;
	}

	private float CalculateCurrentPoints()
	{
		float current = 0;
		// A cup counts for exactly one tier, picked by its star count: 1 bronze, 2 silver, 3 gold.
		current += PointsPerBronzeLeague * GameManager.Instance.dummy.cups.Count(c => c.CupStars == 1);
		current += PointsPerSilverLeague * GameManager.Instance.dummy.cups.Count(c => c.CupStars == 2);
		current += PointsPerGoldLeague * GameManager.Instance.dummy.cups.Count(c => c.CupStars == 3);
		current += PointsPerShipUnlocked * GameManager.Instance.dummy.player.playerShips.Count(s => s.getShipProfile().ship != null && s.IsUnlocked);
		foreach (var ship in GameManager.Instance.dummy.player.playerShips.Where(s => s.getShipProfile().ship != null))
		{
			// One upgrade award per level, summed over armor, gun, rocket and mine damage.
			current += PointsPerShipUpgraded * (ship.armor.UpgradeLevel + ship.gunDmg.UpgradeLevel + ship.rocketDmg.UpgradeLevel + ship.mineDmg.UpgradeLevel);
		}
		// Buying the soft-points multiplier and buying speed each add one upgrade award per ship.
		current += PointsPerShipUpgraded * GameManager.Instance.dummy.player.playerShips.Count(s => s.getShipProfile().ship != null && s.softPointsMultiplier.IsBought);
		current += PointsPerShipUpgraded * GameManager.Instance.dummy.player.playerShips.Count(s => s.getShipProfile().ship != null && s.speed.IsBought);
		return current;
	}
	/// <summary>
	/// Plays every tweener in the given group under the target, which falls back to this object
	/// when null. The target is activated before the first matching tween plays if it is inactive,
	/// so the tweens have an active object to run on.
	/// </summary>
	private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
	{
		var target = tweenTarget == null ? gameObject : tweenTarget;
		UITweener[] tweens = target.GetComponentsInChildren<UITweener>();
		if (tweens.Length != 0)
		{
			bool activate = false;
			for (int i = 0, imax = tweens.Length; i < imax; ++i)
			{
				UITweener tw = tweens[i];
				if (tw.tweenGroup == tweenGroup)
				{
					if (!activate && !NGUITools.GetActive(target))
					{
						activate = true;
						NGUITools.SetActive(target, true);
					}
					tw.Play(forward);
				}
			}
		}
	}

    /// <summary>
    /// Converts the slot's world position into the space of the grid's parent, then springs that
    /// parent to the negated x at strength 13, keeping y and z.
    /// </summary>
    private void ScrollToSelected(GameObject slot)
    {
        Vector3 slotWorldPosition = slot.transform.position;
        Vector3 slotScrollViewPosition = LeaguesGrid.transform.parent.InverseTransformPoint(slotWorldPosition);
        SpringPanel.Begin(LeaguesGrid.transform.parent.gameObject, new Vector3(-slotScrollViewPosition.x, LeaguesGrid.transform.parent.localPosition.y, LeaguesGrid.transform.parent.localPosition.z), 13f);
    }
}
