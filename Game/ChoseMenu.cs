/*
 * Drives the main choice menu: single player loads its menu scene, Quit asks for confirmation, and
 * both multiplayer buttons run one connect-then-login flow. GoToMultiplayer subscribes to the
 * server's Connected and Disconnected events and connects. HandleConnected then either loads the
 * login scene or, when fast login is preferred, calls FastLogin, which adds the login result
 * handlers. Cancel, disconnect, login success and login failure each remove the handlers their
 * attempt added. In the WorldPaid build the menu also follows the demo unlock and drops those
 * subscriptions when a level starts loading.
 */
using UnityEngine;
using System;

public class ChoseMenu : MonoBehaviour
{
    public HUDButton SinglePlayerButton;
    public HUDButton QuitBtn;
    public LockableButton MultipplayerButton;

    public HUDButton SinglePlayerButtonChina;
    public HUDButton MultipplayerButtonChina;

    public string SingleplayerMenuSceneName;
    public string MultiplayerLoginMenuscene;
    
    public LoadingScreen LoadingScreenPrefab;
    public InfoWindow InfoPopup;
    public PopupWindow PopupWindow;
    public string ServerConnectionText = "CONNECTING TO SERVER\nPLEASE WAIT...";
    public string ServerNoConnectionText = "UNABLE TO CONNECT TO SERVER";
    public string CancelText = "cancel";
    public string OkText = "ok";
    public string UnlockGameMsg = "unlockGame";
    public string QuitMessage = "doQuitGame";
    
    void Start()
    {
        // WorldPaid builds hide the China-specific pair of buttons, though their handlers below
        // are still attached.
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            SinglePlayerButtonChina.gameObject.SetActive(false);
            MultipplayerButtonChina.gameObject.SetActive(false);
        }

        GameManager.Instance.server.ResumeEventsDispatch();
        // Gives the single player button the initial selection in NGUI's UICamera input.
        UICamera.selectedObject = SinglePlayerButton.gameObject;

        SinglePlayerButton.OnButtonUp += () =>
        {
            GameManager.Instance.setSinglePlayerMode();
            GameManager.Instance.LoadScene(SingleplayerMenuSceneName);
        };

        SinglePlayerButtonChina.OnButtonUp += () =>
        {
            GameManager.Instance.setSinglePlayerMode();
            GameManager.Instance.LoadScene(SingleplayerMenuSceneName);
        };

        MultipplayerButton.OnButtonUp += () =>
        {
            GoToMultiplayer();
        };

        MultipplayerButtonChina.OnButtonUp += () =>
        {
            GoToMultiplayer();
        };

        QuitBtn.OnButtonUp += () =>
        {
            // Confirming quits the application; the second callback does nothing, so declining
            // leaves the game running.
            PopupWindow.ShowLocalizedPopup(() =>
            {
                Debug.Log("game quit");
                Application.Quit();
            }, () =>
            {
            }, QuitMessage);
        };

        // The splash loading screen appears only on the first visit after launch, because the flag
        // is cleared here.
        if (GameManager.Instance.JustStarted)
        {
            GameManager.Instance.JustStarted = false;
            var ldScr = (LoadingScreen)Instantiate(LoadingScreenPrefab);
            ldScr.ShowAsSplash();
        }

        // The multiplayer button is unlocked here regardless of build; HandleGameUnlocked repeats
        // this when the demo lock lifts.
        MultipplayerButton.Lock(false);

        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            // These two subscriptions exist only in WorldPaid builds and are removed by
            // HandleLevelLoadingEvent once a level starts loading.
            GameManager.Instance.LevelLoadingEvent += HandleLevelLoadingEvent;
            GameManager.Instance.DemoLockManager.GameUnlocked += HandleGameUnlocked;
        }

        Debug.Log(string.Format("use GC: {0}", GameManager.Instance.multiplayer.UseGameCenter));
        Debug.Log(string.Format("GC available: {0}", GameManager.Instance.multiplayer.GameCenter != null));
    }

    void HandleGameCenterInvitation()
    {
        // Accepting creates a MultiplayerMenuSurvival object set to open its GameCenter submenu,
        // flags the GameCenter session as invited and auto-starting, then runs the normal connect
        // flow.
        PopupWindow.ShowLocalizedPopup(() =>
        {
            var multiplayerMenu = new GameObject("_multiplayerMenuSurvival", typeof(MultiplayerMenuSurvival));
            var menuSurvival = multiplayerMenu.GetComponent<MultiplayerMenuSurvival>();
            menuSurvival.LastMenu = MultiplayerMenuSurvival.SubMenuType.GameCenter;

            GameManager.Instance.multiplayer.GameCenter.AutostartGame = true;
            GameManager.Instance.multiplayer.GameCenter.WasInvited = true;
            GoToMultiplayer();
        }, () =>
        {
        }, "acceptInvitation");
    }

    private void GoToMultiplayer()
    {
        // Handlers are attached before Connect, so an event raised during Connect still reaches
        // them.
        GameManager.Instance.server.Connected += HandleConnected;
        GameManager.Instance.server.Disconnected += HandleDisconnected;
        // The connecting popup's button cancels the attempt by detaching both handlers before
        // disconnecting, so the disconnect it causes does not bring up the error popup.
        InfoPopup.ShowLocalizedPopup(() =>
        {
            GameManager.Instance.server.Connected -= HandleConnected;
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
            GameManager.Instance.server.Disconnect();
        }, ServerConnectionText, CancelText);

        GameManager.Instance.server.Connect();
    }

    private void HandleGameUnlocked(object sender, EventArgs e)
    {
        MultipplayerButton.Lock(false);
    }

    private void UnsubscribeEvents()
    {
        GameManager.Instance.DemoLockManager.GameUnlocked -= HandleGameUnlocked;
        GameManager.Instance.LevelLoadingEvent -= HandleLevelLoadingEvent;
    }

    private void HandleLevelLoadingEvent(object sender, EventArgs e)
    {
        UnsubscribeEvents();
    }

    /// <summary>
    /// Each connection attempt handles at most one failure: its handlers detach before the error
    /// popup shows.
    /// </summary>
    private void HandleDisconnected(object sender, EventArgs e)
    {
        GameManager.Instance.server.Connected -= HandleConnected;
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;

        // The connecting popup is hidden before the same window shows the error.
        InfoPopup.Hide();
        InfoPopup.ShowLocalizedPopup(() =>
        {
        }, ServerNoConnectionText, OkText);
    }

    private void HandleConnected(object sender, EventArgs e)
    {
        // From here on Connected no longer fires into this attempt; Disconnected stays attached
        // only while a fast login is still pending.
        GameManager.Instance.server.Connected -= HandleConnected;
        if (GameManager.Instance.GameDeployType == GameType.World)
        {
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
            GameManager.Instance.LoadScene(MultiplayerLoginMenuscene);
        }
        else
        {
            // Fast login is the default when the preference has never been saved.
            bool fastLogin = PreferencesWrapper.loadBoolPropery("FastLoginAsDefault", true);
            if (fastLogin)
            {
                InfoPopup.Hide();
                // This popup's button abandons the fast login by removing the remaining handlers
                // and then disconnecting.
                InfoPopup.ShowLocalizedPopup(() =>
                {
                    GameManager.Instance.server.Disconnected -= HandleDisconnected;
                    GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
                    GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
                    GameManager.Instance.server.Disconnect();
                }, ServerConnectionText, OkText);
                FastLogin();
            }
            else
            {
                GameManager.Instance.server.Disconnected -= HandleDisconnected;
                GameManager.Instance.LoadScene(MultiplayerLoginMenuscene);
            }
        }
    }

    void HandleLoginSuccessful(object sender, EventArgs e)
    {
        // All handlers of this attempt are removed before switching to multiplayer mode and
        // loading its menu scene.
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;

        GameManager.Instance.setMultiPlayerMode();
        GameManager.Instance.LoadScene(GameManager.Instance.MultiplayerMenuSceneName);
    }

    /// <summary>
    /// A failed fast login falls back to the manual login scene, with every handler from this
    /// attempt removed first.
    /// </summary>
    void HandleLoginUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        GameManager.Instance.LoadScene(MultiplayerLoginMenuscene);
    }

    private void FastLogin()
    {
        // Result handlers are attached before FastLogin is called, so a result raised during the
        // call is not missed.
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        GameManager.Instance.server.User.FastLogin();
    }

    public void TryToUnlockGame()
    {
        // Buys the shop item carrying the unlock-game ID; the multiplayer button is re-enabled
        // only when DemoLockManager raises GameUnlocked.
        GameManager.Instance.shop.buyItem(GameManager.Instance.shop.unlockGame.getID());
    }
}
