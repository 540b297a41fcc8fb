/*
 * Immediate-mode test menu for singleplayer features, drawn by whoever calls OnGUI. Each pass,
 * mainMenu first draws the left-hand column of buttons, which set the menu number. OnGUI then
 * draws the submenu for that number. Every submenu reads and changes state directly on the
 * GameManager.Instance singleton. The showLeague flag is set when a career cup is started, and
 * while it is set a league panel is drawn under any submenu. SetBackAction must be called before
 * BACK is pressed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class TestSingleplayerMenu : ITestSubmenu
{
	/// <summary>
	/// Holds 0 until a button is pressed, and 0 draws no submenu. Values 1 to 8 select the cases in
	/// OnGUI. SETTINGS sets 8 and DEBUG sets 7, although SETTINGS appears higher in the column.
	/// </summary>
	private int menu;
	/// <summary>
	/// Invoked when BACK is pressed. It stays null until SetBackAction stores it.
	/// </summary>
	private Action backAction;
	/// <summary>
	/// Set true only by starting a cup in career(). Every top-level menu button except TUTORIAL and
	/// BACK clears it again.
	/// </summary>
	private bool showLeague;

	/// <summary>
	/// GUI.Button returns true during the pass in which the click happens. A click in mainMenu
	/// therefore changes menu before the switch runs, and the new submenu is drawn in that same
	/// pass.
	/// </summary>
	public void OnGUI()
	{
		this.mainMenu();
		switch (this.menu)
		{
			case 1: this.shop(); break;
			case 2: this.garage(); break;
			case 3: this.career(); break;
			case 4: this.single(); break;
			case 5: this.time(); break;
			case 6: this.challenge(); break;
			case 7: this.debug(); break;
			case 8: this.settings(); break;
		}
	}

	#region ITestSubmenu implementation

	public void SetBackAction(System.Action backAction)
	{
		this.backAction = backAction;
	}

	#endregion

	private void mainMenu()
	{
		// Hard money is the player's BigPoints and soft money is SmallPoints, the same hard/soft
		// pairing the prices below use.
		GUI.Label(new Rect(0, 270, 250, 30), string.Format("MONEY HARD: {0}, MONEY SOFT: {1}", GameManager.Instance.dummy.player.BigPoints, GameManager.Instance.dummy.player.SmallPoints));

		if (GUI.Button(new Rect(5, 0, 100, 30), "SHOP"))
		{
			this.menu = 1;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 30, 100, 30), "GARAGE"))
		{
			// Unlike the other buttons, GARAGE first calls selectCurrentShip on the player before
			// showing the garage. It does this each time the button is pressed.
			GameManager.Instance.dummy.player.selectCurrentShip();
			this.menu = 2;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 60, 100, 30), "CAREER"))
		{
			this.menu = 3;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 90, 100, 30), "SINGLE"))
		{
			this.menu = 4;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 120, 100, 30), "TIME"))
		{
			this.menu = 5;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 150, 100, 30), "CHALLENGE"))
		{
			this.menu = 6;
			this.showLeague = false;
		}
		if (GUI.Button(new Rect(5, 180, 100, 30), "SETTINGS"))
		{
			this.menu = 8;
			this.showLeague = false;
		}

		if (GUI.Button(new Rect(5, 210, 100, 30), "DEBUG"))
		{
			this.menu = 7;
			this.showLeague = false;
		}

		if (GUI.Button(new Rect(5, 240, 100, 30), "TUTORIAL"))
		{
			// Loads the tutorial level straight away without changing menu or showLeague.
			this.PlayTutorial();
		}

		if (GUI.Button(new Rect(5, 300, 100, 30), "BACK"))
		{
			// Requires SetBackAction to have been called; a null backAction would throw here.
			this.backAction();
		}

		// Drawn on every pass whichever submenu is open. It shows nothing unless showLeague is
		// set.
		this.league();
	}

	private void shop()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "shop");
		// Column counter: each item sits 100 pixels to the right of the previous one, starting at
		// x=150. For example, the third item (i=2) starts at x=350.
		int i = 0;

		foreach (ShopItem item in GameManager.Instance.shop.Items)
		{
			// Bought items become plain labels, so only unbought items can trigger buy().
			if (item.Bought)
				GUI.Label(new Rect(150 + i * 100, 30, 100, 100), item.getName());
			else if (GUI.Button(new Rect(150 + i * 100, 30, 100, 100), item.getName()))
			{
				item.buy();
			}
			i++;
		}
	}

	private void garage()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "garage");

		if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
		{
			GameManager.Instance.dummy.player.nextShip();
		}

		if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
		{
			GameManager.Instance.dummy.player.prevShip();
		}

		// Selected is the ship being browsed with +/-. It is compared by shipName with the current
		// ship below to decide between the SELECTED label and the SELECT button.
		GUI.Label(new Rect(210, 30, 250, 30), string.Format("{0}", GameManager.Instance.dummy.player.Selected.getShipProfile().shipName));

		if (GameManager.Instance.dummy.player.Selected.IsUnlocked)
		{
			if (GameManager.Instance.dummy.player.Selected.getShipProfile().shipName == GameManager.Instance.dummy.player.currentShipName())
			{
				GUI.Label(new Rect(460, 30, 100, 30), "SELECTED");
			}
			else if (GUI.Button(new Rect(460, 30, 90, 30), "SELECT"))
			{
				GameManager.Instance.dummy.player.makeSelectedCurrent();
			}

			// Skin cycling is offered only when the browsed ship's upgrade stored under the key
			// "skin" has been bought.
			if (GameManager.Instance.dummy.player.Selected.Upgrades["skin"].IsBought)
			{
				if (GUI.Button(new Rect(150, 60, 60, 30), "NEXT"))
				{
					GameManager.Instance.dummy.player.changeSelectedShipSkin();
				}
				GUI.Label(new Rect(210, 60, 250, 30), string.Format("SKIN: {0}", GameManager.Instance.dummy.player.Selected.Skin));
			}
			else
			{
				GUI.Label(new Rect(210, 60, 300, 30), "BUY SKINS TO CUSTOMIZE YOUR SHIP!");
			}

			int i = 0;

			// Upgrades are laid out in one row at y=90. An unbought one shows its name, then its
			// hard price and soft price. A purchase passes the upgrade's own upgradeName rather
			// than the dictionary key.
			foreach (KeyValuePair<string, AShipUpgrade> entry in GameManager.Instance.dummy.player.Selected.Upgrades)
			{
				if (entry.Value.IsBought)
				{
					GUI.Label(new Rect(150 + i * 100, 90, 100, 100), entry.Value.getUpgradeName());
				}
				else if (GUI.Button(new Rect(150 + i * 100, 90, 100, 100), string.Format("{0}\n{1}, {2}", entry.Value.getUpgradeName(), entry.Value.getHardPrice(), entry.Value.getSoftPrice())))
				{
					GameManager.Instance.dummy.player.buySelectedUpgrade(entry.Value.upgradeName);
				}
				i++;
			}
		}
		else
		{
			// A locked ship offers only BUY, with its hard and soft price shown beside it.
			if (GUI.Button(new Rect(460, 30, 60, 30), "BUY"))
			{
				GameManager.Instance.dummy.player.buySelectedShip();
			}
			GUI.Label(new Rect(210, 60, 250, 30), string.Format("PRICE HARD: {0}, PRICE SOFT: {1}", GameManager.Instance.dummy.player.Selected.HardPrice, GameManager.Instance.dummy.player.Selected.SoftPrice));
		}
	}

	private void career()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "career");

		int i = 0;
		// One 100-pixel column per cup. An unlocked cup is a button showing "ACTIVE" (or an empty
		// line), its name and its stars.
		foreach (CupModel cup in GameManager.Instance.singlePlayer.career.Cups)
		{
			if (cup.IsUnlocked)
			{
				string cupCaption = string.Empty;
				if (cup.IsActive)
				{
					cupCaption = "ACTIVE";
				}

				if (GUI.Button(new Rect(150 + i * 100, 30, 100, 100), string.Format("{0}\n{1}\n{2}", cupCaption, cup.cupName, cup.CupStars)))
				{
					GameManager.Instance.singlePlayer.career.startCup(cup);
					// Makes league() draw this cup's tracks and scoreboard from the next pass on.
					showLeague = true;
				}
			}
			else
			{
				// A locked cup can't be clicked in the WorldPaid build. GameType.ChinaF2P and
				// every other deploy type instead offer a purchase button with the hard price and
				// then the soft price.
				switch (GameManager.Instance.GameDeployType)
				{
				case GameType.WorldPaid:
					GUI.Box(new Rect(150 + i * 100, 30, 100, 100), string.Format("{0}\nis LOCKED\nTo unlock finish\nprevious cup.", cup.cupName));
					break;
				case GameType.ChinaF2P:
				default:
					if (GUI.Button(new Rect(150 + i * 100, 30, 100, 100), string.Format("{0}\nPRICE:\n{1} {2}", cup.cupName, cup.hardPrice, cup.softPrice)))
					{
						GameManager.Instance.singlePlayer.career.buyCup(cup);
					}
					break;
				}
			}
			i++;
		}
	}

	private void league()
	{
		if (showLeague)
		{
			// Reads CurrentCup on every pass. It assumes the career has a current cup whenever
			// showLeague is true.
			var cup = GameManager.Instance.singlePlayer.career.CurrentCup;

			int i = 0;

			// i is declared outside the loop so that afterwards it equals TrackComponents.Count.
			// The versus column is then placed one column further on: with 3 tracks it lands at
			// 150+4*100=550, leaving x=450 empty.
			for (; i < cup.league.TrackComponents.Count; i++)
			{
				// Only the league's current track is clickable, and only while the league has not
				// ended. Every other track is a label.
				if (!cup.league.isLeagueEnded() && cup.league.TrackComponents[i] == cup.league.CurrentTrackComponent)
				{
					if (GUI.Button(new Rect(150 + i * 100, 130, 100, 100), string.Format("{0}\n{1}", cup.league.TrackComponents[i].description(), cup.league.TrackComponents[i].RaceStars)))
					{
						GameManager.Instance.singlePlayer.career.loadLevel();
					}
				}
				else
				{
					GUI.Label(new Rect(150 + i * 100, 130, 100, 100), string.Format("{0}\n{1}", cup.league.TrackComponents[i].description(), cup.league.TrackComponents[i].RaceStars));
				}
			}

			// The versus race is playable once the player is ready for it and has not yet tried
			// it. Otherwise it is shown as a label, and a RESET CUP button appears once the league
			// has ended.
			if (cup.league.isPlayerReadyForVersus() && !cup.versus.IsPlayerTriedVersus)
			{
				if (GUI.Button(new Rect(150 + (i + 1) * 100, 130, 100, 100), string.Format("{0}\n{1}", cup.versus.description(), cup.versus.RaceStars)))
				{
					GameManager.Instance.singlePlayer.career.loadLevel();
				}
			}
			else
			{
				GUI.Label(new Rect(150 + (i + 1) * 100, 130, 100, 100), string.Format("{0}\n{1}", cup.versus.description(), cup.versus.RaceStars));
				if (cup.league.isLeagueEnded())
				{
					if (GUI.Button(new Rect(150 + (i + 1) * 100, 230, 100, 100), string.Format("RESET CUP")))
					{
						// Restarts through the cup's own startCup rather than career.startCup.
						// showLeague stays true, so the panel remains visible.
						cup.startCup();
					}
				}
			}

			// i is reused as the scoreboard row index: one 30-pixel row per profile from y=230, in
			// the order Scoreboard yields them.
			i = 0;
			foreach (LeagueProfile profile in cup.league.Scoreboard)
			{
				GUI.Label(new Rect(250, 230 + i * 30, 150, 30), string.Format("{0} - {1} pkt.", profile.getProfileName(), profile.LeaguePoints));
				i++;
			}

			// The prize is shown as the hard and soft amounts joined by a dot.
			GUI.Label(new Rect(400, 230, 150, 30), string.Format("WIN PRIZE - {0}.{1} $.", cup.hardPrize, cup.softPrize));
		}
	}

	private void single()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "single");

		if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
		{
			// Each of the three rows (difficulty, laps, track) pairs a + and - button with a model
			// call, followed by a label showing the model's current value.
			GameManager.Instance.singlePlayer.singleRaceModel.NextDiffLevel();
		}

		if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.PrevDiffLevel();
		}

		GUI.Label(new Rect(210, 30, 250, 30), string.Format("DIFFICULT: {0}", GameManager.Instance.singlePlayer.singleRaceModel.CurrentDiffLevel.name));

		if (GUI.Button(new Rect(150, 60, 30, 30), "+"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.moreLaps();
		}

		if (GUI.Button(new Rect(180, 60, 30, 30), "-"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.lessLaps();
		}

		GUI.Label(new Rect(210, 60, 250, 30), string.Format("LAPS: {0}", GameManager.Instance.singlePlayer.singleRaceModel.Laps));

		if (GUI.Button(new Rect(150, 90, 30, 30), "+"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.nextTrack();
		}

		if (GUI.Button(new Rect(180, 90, 30, 30), "-"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.prevTrack();
		}

		GUI.Label(new Rect(210, 90, 250, 30), string.Format("TRACK: {0} (STARS: {1})", GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.name, GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrackComponent.RaceStars));

		// PLAY is offered only for an unlocked track; a locked track shows "LOCKED" in its place.
		if (!GameManager.Instance.singlePlayer.singleRaceModel.CurrentTrack.IsUnlocked)
		{
			GUI.Label(new Rect(210, 120, 250, 30), "LOCKED");
		}
		else if (GUI.Button(new Rect(210, 120, 100, 30), "PLAY"))
		{
			GameManager.Instance.singlePlayer.singleRaceModel.loadLevel();
		}
	}

	private void time()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "time");

		if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
		{
			GameManager.Instance.singlePlayer.timeTrialModel.nextTrack();
		}

		if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
		{
			GameManager.Instance.singlePlayer.timeTrialModel.prevTrack();
		}

		GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrack.name));

		if (!GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrack.IsUnlocked)
		{
			GUI.Label(new Rect(210, 60, 250, 30), "LOCKED");
		}
		else if (GUI.Button(new Rect(210, 60, 100, 30), "PLAY"))
		{
			GameManager.Instance.singlePlayer.timeTrialModel.loadLevel();
		}

		// Casts the current component to TimeTrialTrackComponent, so that model's current
		// component must be of that type or the cast throws.
		GUI.Label(new Rect(150, 90, 250, 30), string.Format("LAPS: {0}", ((TimeTrialTrackComponent)GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent).Laps));
		GUI.Label(new Rect(150, 120, 250, 30), string.Format("STARS: {0}", GameManager.Instance.singlePlayer.timeTrialModel.CurrentTrackComponent.RaceStars));
	}

	private void challenge()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "challenge");
	}

	private void debug()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "debug");

		if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
		{
			GameManager.Instance.singlePlayer.debugModel.nextTrack();
		}

		if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
		{
			GameManager.Instance.singlePlayer.debugModel.prevTrack();
		}

		GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.singlePlayer.debugModel.CurrentTrack.name));

		if (GUI.Button(new Rect(210, 60, 90, 30), "RUN"))
		{
			GameManager.Instance.singlePlayer.debugModel.loadLevel();
		}

		if (GUI.Button(new Rect(210, 90, 90, 30), "RESET"))
		{
			// Deletes every PlayerPrefs key. This call leaves in-memory GameManager state
			// untouched.
			PlayerPrefs.DeleteAll();
		}
	}

	private void settings()
	{
		GUI.Label(new Rect(150, 0, 100, 30), "settings");

		if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
		{
			GameManager.Instance.settings.nextControl();
		}

		if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
		{
			GameManager.Instance.settings.prevControl();
		}

		GUI.Label(new Rect(210, 30, 250, 30), GameManager.Instance.settings.CurrentControlScheme.Name);

		// Scrollbar thumb size is 0.1 and the ends are 0.2 and 1.0. Unity keeps the returned value
		// between 0.2 and 0.9 (right end minus thumb size).
		GameManager.Instance.settings.CurrentControlScheme.Sensitivity =
			GUI.HorizontalScrollbar(new Rect(460, 30, 100, 30), GameManager.Instance.settings.CurrentControlScheme.Sensitivity, 0.1f, 0.2f, 1.0f);

		// The toggles and scrollbars write their value back on every pass, so these setters run
		// even when nothing changed.
		GameManager.Instance.settings.IsMusicOn = GUI.Toggle(new Rect(150, 60, 250, 30), GameManager.Instance.settings.IsMusicOn, "Enable Music");
		// Same scrollbar rule as sensitivity: with ends 0 and 1.0 and a 0.1 thumb, volumes range
		// from 0 to 0.9.
		GameManager.Instance.settings.MusicVolume =
			GUI.HorizontalScrollbar(new Rect(150, 90, 100, 30), GameManager.Instance.settings.MusicVolume, 0.1f, 0f, 1.0f);

		GameManager.Instance.settings.IsSoundOn = GUI.Toggle(new Rect(150, 120, 250, 30), GameManager.Instance.settings.IsSoundOn, "Enable Sounds");
		GameManager.Instance.settings.SoundVolume =
			GUI.HorizontalScrollbar(new Rect(150, 150, 100, 30), GameManager.Instance.settings.SoundVolume, 0.1f, 0f, 1.0f);

		GameManager.Instance.settings.IsEqualizer = GUI.Toggle(new Rect(150, 180, 250, 30), GameManager.Instance.settings.IsEqualizer, "Enable Equalizer");

		if (GUI.Button(new Rect(150, 210, 30, 30), "+"))
		{
			GameManager.Instance.settings.QualityManager.IncreaseQuality();
		}

		if (GUI.Button(new Rect(180, 210, 30, 30), "-"))
		{
			GameManager.Instance.settings.QualityManager.DecreaseQuality();
		}

		GUI.Label(new Rect(210, 210, 250, 30), string.Format("Quality: {0}", GameManager.Instance.settings.QualityManager.CurrentQualityLevel.ToString()));
	}

	private void PlayTutorial()
	{
		// Does not call SwitchTutorial, so it loads whichever tutorial the model is currently set
		// to.
		GameManager.Instance.singlePlayer.tutorialModel.loadLevel();
	}
}
