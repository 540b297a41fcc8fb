/*
 * Draws an IMGUI test screen for a logged-in session: a column of buttons on the left picks a
 * page, and the chosen page is drawn to its right in the same OnGUI pass. The menu field is the
 * only state kept here. Every value shown and every action taken goes through
 * GameManager.Instance, whose dummy player, multiplayer, shop and settings objects hold the data.
 * Each pass rereads those values, so a change made by a button appears on the next pass.
 */
using UnityEngine;

public class TestMultiplayerLoggedInMenu : ITestSubmenu
{

    private System.Action backAction;
    /// <summary>
    /// Selected page: 0 shows only the main menu, 1 ghost race, 2 ghost debug, 3 shop, 4 garage, 5
    /// settings, 6 profile (no page drawn), 7 multiplayer. It persists across passes, so a page
    /// stays open until another main-menu button is clicked.
    /// </summary>
    private int menu;

    public TestMultiplayerLoggedInMenu()
    {
        // Starting at 0 shows only the main menu until a button picks a page.
        menu = 0;
    }

    public void SetBackAction(System.Action backAction)
    {
        this.backAction = backAction;
    }

	public void OnGUI()
    {
        // The main menu is drawn before the page so its buttons can change menu in this same pass,
        // and the switch then draws the newly chosen page at once.
        ShowMainMenu();
        switch (menu)
        {
            case 1:
                ShowGhostRaceMenu();
                break;
            case 2:
                ShowGhostDebugMenu();
                break;
            case 3:
                shop();
                break;
            case 4:
                garage();
                break;
            case 5:
                settings();
                break;
            case 6:
                break;
            case 7:
                ShowMulipplayerMenu();
                break;
            default:
                break;
        }
	}

    private void ShowMainMenu()
    {
        // The balance label sits at y 240, below the last button, which ends at 190 + 30 = 220.
        GUI.Label(new Rect(5, 240, 250, 30), string.Format("MONEY HARD: {0}, MONEY SOFT: {1}", GameManager.Instance.dummy.player.BigPoints, GameManager.Instance.dummy.player.SmallPoints));
        // Buttons are stacked 30 px apart from y 10. A click only sets menu, and OnGUI draws the
        // page.
        if (GUI.Button(new Rect(5, 10, 140, 30), "GHOST RACE"))
            menu = 1;
        if (GUI.Button(new Rect(5, 40, 140, 30), "GHOST DEBUG"))
            menu = 2;
        if (GUI.Button(new Rect(5, 70, 140, 30), "SHOP"))
            menu = 3;
        if (GUI.Button(new Rect(5, 100, 140, 30), "GARAGE"))
            menu = 4;
        if (GUI.Button(new Rect(5, 130, 140, 30), "SETTINGS"))
            menu = 5;
        if (GUI.Button(new Rect(5, 160, 140, 30), "PROFILE"))
            menu = 6;
        if (GUI.Button(new Rect(5, 190, 140, 30), "MULTIPLAYER"))
            menu = 7;
    }

    private void ShowGhostRaceMenu()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "ghosts");
        // Plus and minus step the ghost track. The label after them reads CurrentTrack back, so a
        // step shows on the next pass.
        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
            GameManager.Instance.multiplayer.ghosts.nextTrack();
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
            GameManager.Instance.multiplayer.ghosts.prevTrack();
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.multiplayer.ghosts.CurrentTrack.name));

        if (GUI.Button(new Rect(150, 60, 30, 30), "+"))
            GameManager.Instance.multiplayer.ghosts.NextMultiplayerDifficultyLevel();
        if (GUI.Button(new Rect(180, 60, 30, 30), "-"))
            GameManager.Instance.multiplayer.ghosts.PrevMultiplayerDifficultyLevel();
        GUI.Label(new Rect(210, 60, 250, 30), string.Format("Difficulty: {0}", GameManager.Instance.multiplayer.ghosts.MultiplayerDifficulty.ToString()));
        // PLAY is offered only for an unlocked track; a locked one gets a label in the same spot.
        if (!GameManager.Instance.multiplayer.ghosts.CurrentTrack.IsUnlocked)
            GUI.Label(new Rect(210, 90,250,30), "LOCKED");
        else
        {
            if (GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
                GameManager.Instance.multiplayer.ghosts.loadLevel();
        }

        // Both out variables are reused for the two prizes, and each call overwrites both before
        // its label is drawn. For example, hard 5 and soft 20 show as "FIRST PRIZE - 5.20 $.".
        int hardPrize; int softPrize;
        GameManager.Instance.multiplayer.ghosts.GetFirstPrize(out hardPrize, out softPrize);
        GUI.Label(new Rect(210, 120, 250, 30), string.Format("FIRST PRIZE - {0}.{1} $.", hardPrize, softPrize));
        GameManager.Instance.multiplayer.ghosts.GetSecondPrize(out hardPrize, out softPrize);
        GUI.Label(new Rect(210, 150, 250, 30), string.Format("SECOND PRIZE - {0}.{1} $.", hardPrize, softPrize));
    }

    /// <summary>
    /// Same layout as the ghost race page, but it steps a position instead of a difficulty, shows
    /// no prizes, and shows RaceStars of the current track component.
    /// </summary>
    private void ShowGhostDebugMenu()
    {
        GUI.Label(new Rect(150, 0, 250, 30), "ghosts debug (adding ghost only)");
        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
            GameManager.Instance.multiplayer.ghostDebug.nextTrack();
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
            GameManager.Instance.multiplayer.ghostDebug.prevTrack();
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.multiplayer.ghostDebug.CurrentTrack.name));

        if (GUI.Button(new Rect(150, 60, 30, 30), "+"))
            GameManager.Instance.multiplayer.ghostDebug.nextPosition();
        if (GUI.Button(new Rect(180, 60, 30, 30), "-"))
            GameManager.Instance.multiplayer.ghostDebug.prevPosition();
        GUI.Label(new Rect(210, 60, 250, 30), string.Format("Position: {0}", GameManager.Instance.multiplayer.ghostDebug.Position));
        if (!GameManager.Instance.multiplayer.ghostDebug.CurrentTrack.IsUnlocked)
            GUI.Label(new Rect(210, 90, 250, 30), "LOCKED");
        else
        {
            if (GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
                GameManager.Instance.multiplayer.ghostDebug.loadLevel();
        }
        GUI.Label(new Rect(150, 120, 250, 30), string.Format("STARS: {0}", GameManager.Instance.multiplayer.ghostDebug.CurrentTrackComponent.RaceStars));
    }

    /// <summary>
    /// Unlike the ghost race page, difficulty is only shown here, with no buttons to change it.
    /// </summary>
    private void ShowMulipplayerMenu()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "multiplayer");
        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
            GameManager.Instance.multiplayer.multiplayer.nextTrack();
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
            GameManager.Instance.multiplayer.multiplayer.prevTrack();
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("TRACK: {0}", GameManager.Instance.multiplayer.multiplayer.CurrentTrack.name));
        GUI.Label(new Rect(210, 60, 250, 30), string.Format("Difficulty: {0}", GameManager.Instance.multiplayer.multiplayer.MultiplayerDifficulty.ToString()));
        if (!GameManager.Instance.multiplayer.multiplayer.CurrentTrack.IsUnlocked)
            GUI.Label(new Rect(210, 90, 250, 30), "LOCKED");
        else
        {
            if (GUI.Button(new Rect(210, 90, 100, 30), "PLAY"))
                GameManager.Instance.multiplayer.multiplayer.loadLevel();
        }
        int hardPrize; int softPrize;
        // The prizes here are read from multiplayer, so they follow the multiplayer track and
        // difficulty.
        GameManager.Instance.multiplayer.multiplayer.GetFirstPrize(out hardPrize, out softPrize);
        GUI.Label(new Rect(210, 120, 250, 30), string.Format("FIRST PRIZE - {0}.{1} $.", hardPrize, softPrize));
        GameManager.Instance.multiplayer.multiplayer.GetSecondPrize(out hardPrize, out softPrize);
        GUI.Label(new Rect(210, 150, 250, 30), string.Format("SECOND PRIZE - {0}.{1} $.", hardPrize, softPrize));
    }

    private void garage()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "garage");
        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
            GameManager.Instance.dummy.player.nextShip();
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
            GameManager.Instance.dummy.player.prevShip();
        GUI.Label(new Rect(210, 30, 250, 30), string.Format("{0}",GameManager.Instance.dummy.player.Selected.getShipProfile().shipName));

        // An unlocked ship can be made current and upgraded; a locked one only offers BUY and its
        // prices.
        if (GameManager.Instance.dummy.player.Selected.IsUnlocked)
        {
            // The current ship is matched by name, so SELECT turns into a label once the selected
            // ship's name equals currentShipName().
            if (GameManager.Instance.dummy.player.Selected.getShipProfile().shipName == GameManager.Instance.dummy.player.currentShipName())
                GUI.Label(new Rect(460, 30, 100, 30), "SELECTED");
            else
                if(GUI.Button(new Rect(460, 30, 90, 30), "SELECT"))
                    GameManager.Instance.dummy.player.makeSelectedCurrent();

            // Skin cycling is offered only once the "skin" upgrade of the selected ship is bought.
            if (GameManager.Instance.dummy.player.Selected.Upgrades["skin"].IsBought)
            {
                if (GUI.Button(new Rect(150, 60, 60, 30), "NEXT"))
                    GameManager.Instance.dummy.player.changeSelectedShipSkin();
                GUI.Label(new Rect(210, 60, 250, 30), string.Format("SKIN: {0}", GameManager.Instance.dummy.player.Selected.Skin));
            }
            else
                GUI.Label(new Rect(210, 60, 300, 30), "BUY SKINS TO CUSTOMIZE YOUR SHIP!");
            // a is the slot index. Each upgrade increments it once in whichever branch runs, so
            // slots sit 100 px apart from x 150; for example, the third upgrade is at 150 + 2 *
            // 100 = 350. Unbought upgrades become buttons showing name, hard price and soft price,
            // and a click buys by upgradeName.
            int a = 0;
            foreach(var u in GameManager.Instance.dummy.player.Selected.Upgrades)
                if (u.Value.IsBought)
                    GUI.Label(new Rect(150 + a++ * 100, 90, 100, 100), u.Value.getUpgradeName());
                else if (GUI.Button(new Rect(150 + a++ * 100, 90, 100, 100), string.Format("{0}\n{1}, {2}", u.Value.getUpgradeName(), u.Value.getHardPrice(), u.Value.getSoftPrice())))
                        GameManager.Instance.dummy.player.buySelectedUpgrade(u.Value.upgradeName);
        }
        else
        {
            // The page is chosen from IsUnlocked on every pass, so a purchase that unlocks the
            // ship switches to the unlocked layout on the next pass.
            if (GUI.Button(new Rect(460, 30, 60, 30), "BUY"))
                GameManager.Instance.dummy.player.buySelectedShip();
            GUI.Label(new Rect(210, 60, 250, 30), string.Format("PRICE HARD: {0}, PRICE SOFT: {1}", GameManager.Instance.dummy.player.Selected.HardPrice, GameManager.Instance.dummy.player.Selected.SoftPrice));
        }
    }

    private void shop()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "shop");
        // Items run left to right at y 30, 100 px apart. a advances after every item, bought or
        // not, so positions stay fixed as items are bought.
        int a = 0;
        foreach (ShopItem item in GameManager.Instance.shop.Items)
        {
            if (item.Bought)
                GUI.Label(new Rect(150 + a * 100, 30, 100, 100), item.getName());
            else if(GUI.Button(new Rect(150 + a * 100, 30, 100, 100), item.getName()))
                        item.buy();
            a++;
        }
    }

    private void settings()
    {
        GUI.Label(new Rect(150, 0, 100, 30), "settings");

        if (GUI.Button(new Rect(150, 30, 30, 30), "+"))
            GameManager.Instance.settings.nextControl();
        if (GUI.Button(new Rect(180, 30, 30, 30), "-"))
            GameManager.Instance.settings.prevControl();
        GUI.Label(new Rect(210, 30, 250, 30), GameManager.Instance.settings.CurrentControlScheme.Name);

        // IMGUI controls return the possibly changed value, so each one is written straight back
        // to its setting on every pass. This scrollbar has thumb size 0.1 over the range 0.2 to 1.
        GameManager.Instance.settings.CurrentControlScheme.Sensitivity = GUI.HorizontalScrollbar(new Rect(460, 30, 100, 30), GameManager.Instance.settings.CurrentControlScheme.Sensitivity, 0.1f, 0.2f, 1f);

        // Each toggle and its volume scrollbar are independent, and the scrollbar stays usable
        // when the toggle is off. Both volume bars span 0 to 1 with thumb size 0.1.
        GameManager.Instance.settings.IsMusicOn = GUI.Toggle(new Rect(150, 60, 250, 30), GameManager.Instance.settings.IsMusicOn, "Enable Music");
        GameManager.Instance.settings.MusicVolume = GUI.HorizontalScrollbar(new Rect(150, 90, 100, 30), GameManager.Instance.settings.MusicVolume, 0.1f, 0, 1f);

        GameManager.Instance.settings.IsSoundOn = GUI.Toggle(new Rect(150, 120, 250, 30), GameManager.Instance.settings.IsSoundOn, "Enable Sounds");
        GameManager.Instance.settings.SoundVolume = GUI.HorizontalScrollbar(new Rect(150, 150, 100, 30), GameManager.Instance.settings.SoundVolume, 0.1f, 0, 1f);

        GameManager.Instance.settings.IsEqualizer = GUI.Toggle(new Rect(150, 180, 250, 30), GameManager.Instance.settings.IsEqualizer, "Enable Equalizer");
    }
}
