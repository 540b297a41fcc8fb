/*
 * Runs a connect, login, register and logged-in flow for a test screen as a state machine held in
 * menu: 0 waiting for connection, 1 login, 2 disconnected, 3 logged in, 4 register. Server and
 * user events arrive through handlers that change menu, and OnGUI draws the screen for the current
 * value on each pass. Handlers for a state are attached when it is entered and detached when it is
 * left, which keeps repeated entries from stacking subscriptions. Once logged in, it switches
 * GameManager to multiplayer mode and hosts a TestMultiplayerLoggedInMenu. Back, Logout and a
 * disconnect in that state each clear the submenu and return to single-player mode.
 */
using UnityEngine;
using System;

public class TestMultiplayerMenu : ITestSubmenu
{

    /// <summary>
    /// Defaults to 0, the waiting state the constructor leaves when it has to connect.
    /// </summary>
    private int menu;
    private System.Action backAction;
    private ITestSubmenu submenu;

    /// <summary>
    /// Text from the last failed login or registration, shown under the login and register forms;
    /// it is never cleared here.
    /// </summary>
    private string ServerMessage = string.Empty;
    private string Username = string.Empty;
    private string Password = string.Empty;

    public TestMultiplayerMenu()
    {
        // When already connected, waiting is skipped: the flow goes to state 3 if the user is
        // still logged in, or else to login with its handlers attached.
        if (GameManager.Instance.server.IsConnected)
        {
            GameManager.Instance.server.Disconnected += HandleDisconnected;
            if (GameManager.Instance.server.User.IsLoggedIn)
            {
                menu = 3;
            }
            else
            {
                menu = 1;
                GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
                GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
            }
        }
        else
        {
            GameManager.Instance.server.Connected += HandleConnected;
            GameManager.Instance.server.Disconnected += HandleDisconnected;
            // Connect is called after both handlers are attached, so a Connected raised during the
            // call still reaches HandleConnected.
            GameManager.Instance.server.Connect();
        }
    }

    void HandleLoginUnsuccessful(object sender, System.EventArgs e)
    {
        ServerMessage = "Unable to login. Try again";
    }

    void HandleLoginSuccessful(object sender, System.EventArgs e)
    {
        // The login handlers are detached before entering state 3 so no later login result lands
        // here; Logout attaches them again.
        GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;
        // Once logged in, player data is saved through a RemoteDataSaver.
        GameManager.Instance.dummy.player.setDataSaver(new RemoteDataSaver());
        menu = 3;
    }

    void HandleDisconnected(object sender, System.EventArgs e)
    {
        // Which handlers to drop depends on the state the disconnect arrives in.
        // HandleDisconnected itself stays attached until Back is pressed.
        switch (menu)
        {
            case 0:
                GameManager.Instance.server.Connected -= this.HandleConnected;
                break;
            case 1:
                GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
                GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;
                break;
            case 3:
                submenu = null;
                GameManager.Instance.setSinglePlayerMode();
                break;
            case 4:
                GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
                GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
                break;
        }

        // After its state's cleanup, every disconnect ends in state 2, including one that arrives
        // while already in 2.
        menu = 2;
    }

    void HandleConnected(object sender, System.EventArgs e)
    {
        // Connected is detached right away, and the login handlers are attached because state 1
        // expects them.
        GameManager.Instance.server.Connected -= this.HandleConnected;
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        menu = 1;
    }

    public void SetBackAction(System.Action backAction)
    {
        this.backAction = backAction;
    }

    public void OnGUI()
    {
        switch (menu)
        {
            case 0:
                WaitForConnection();
                break;
            case 1:
                Login();
                break;
            case 2:
                Disconnected();
                break;
            case 3:
                ShowBackButton(() =>
                {
                    submenu = null;
                    GameManager.Instance.setSinglePlayerMode();
                    menu = 2;
                });
                // Logout only clears the submenu and returns to single-player mode here;
                // ShowLogoutButton then logs out and moves to state 1.
                ShowLogoutButton(() =>
                {
                    submenu = null;
                    GameManager.Instance.setSinglePlayerMode();
                });
                // Back or Logout may have changed menu earlier in this pass. Stopping here keeps
                // multiplayer mode from being set again and a new submenu from being created after
                // leaving.
                if (menu != 3)
                    break;
                // On the first pass in state 3 the submenu is only created; it starts drawing on
                // the next pass.
                if (submenu == null)
                {
                    GameManager.Instance.setMultiPlayerMode();
                    submenu = new TestMultiplayerLoggedInMenu();
                }
                else
                    submenu.OnGUI();
                break;
            case 4:
                Register();
                break;
        }
    }

    private void ShowBackButton(System.Action additionalBackOperation)
    {
        if (GUI.Button(new Rect(5, Screen.height - 40, 100, 30), "BACK"))
        {
            if (additionalBackOperation != null)
                additionalBackOperation();
            // Every Back path drops HandleDisconnected, disconnects and then calls backAction.
            // backAction must have been set through SetBackAction before the first click, or the
            // call throws.
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
            GameManager.Instance.server.Disconnect();
            backAction();
        }
    }

    private void ShowLogoutButton(System.Action logoutAdditionalAction)
    {
        if (GUI.Button(new Rect(105, Screen.height - 40, 100, 30), "Logout"))
        {
            if (logoutAdditionalAction != null)
                logoutAdditionalAction();
            // The logout call follows the extra action that clears the submenu. Login handlers are
            // reattached because state 1 expects them.
            GameManager.Instance.server.User.Logout();
            GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
            menu = 1;
        }
    }

    private void WaitForConnection()
    {
        ShowBackButton(() =>
        {
            GameManager.Instance.server.Connected -= HandleConnected;
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
        });
        GUI.Label(new Rect(5, 40, 250, 30), "Waiting for connection...");
    }

    private void Login()
    {
        ShowBackButton(() => 
        {
            GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        });
        GUI.Label(new Rect(5, 40, 150, 30), "Username");
        Username = GUI.TextField(new Rect(155, 40, 150, 30), Username);
        GUI.Label(new Rect(5, 70, 150, 30), "Password");
        Password = GUI.PasswordField(new Rect(155, 70, 150, 30), Password, '*');
        if (GUI.Button(new Rect(5, 100, 150, 30), "Login"))
        {
            // The result comes back through HandleLoginSuccessful or HandleLoginUnsuccessful, not
            // from this call.
            GameManager.Instance.server.User.Login(Username, Password);
        }
        if (GUI.Button(new Rect(155, 100, 150, 30), "Register"))
        {
            // Login handlers are swapped for register handlers so that state 4 listens only for
            // registration results.
            GameManager.Instance.server.User.LoginSuccessful -= this.HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful -= this.HandleLoginUnsuccessful;
            GameManager.Instance.server.User.RegisterSuccessful += HandleRegisterSuccessful;
            GameManager.Instance.server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
            menu = 4;
        }
        GUI.Label(new Rect(5, 130, 100, 30), ServerMessage);
    }

    private void HandleRegisterUnsuccessful(object sender, EventArgs e)
    {
        ServerMessage = "Registration Failed! Username is already reserved.";
    }

    private void HandleRegisterSuccessful(object sender, EventArgs e)
    {
        // After registration, the login handlers are put back before logging in with the same
        // Username and Password. Success then reaches HandleLoginSuccessful and goes straight from
        // the register screen to state 3.
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;

        GameManager.Instance.server.User.Login(Username, Password);

    }

    private void Register()
    {
        ShowBackButton(() =>
        {
            GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
            GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
        });
        GUI.Label(new Rect(5, 40, 150, 30), "Username");
        Username = GUI.TextField(new Rect(155, 40, 150, 30), Username);
        GUI.Label(new Rect(5, 70, 150, 30), "Password");
        Password = GUI.PasswordField(new Rect(155, 70, 150, 30), Password, '*');
        if (GUI.Button(new Rect(5, 100, 150, 30), "Register"))
        {
            GameManager.Instance.server.User.Register(Username, Password);
        }
        // Returning to login restores the login handlers and drops the register ones, mirroring
        // the Register button on the login screen.
        if (GUI.Button(new Rect(155, 100, 150, 30), "Back to Login"))
        {
            GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
            GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
            GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
            menu = 1;
        }
        GUI.Label(new Rect(5, 130, 300, 30), ServerMessage);
    }

    /// <summary>
    /// Only Back leaves state 2: it disconnects and calls backAction, and this screen offers no
    /// reconnect.
    /// </summary>
    private void Disconnected()
    {
        ShowBackButton(() => 
        {
            GameManager.Instance.server.Disconnected -= HandleDisconnected;
        });
        GUI.Label(new Rect(5, 40, 250, 30), "You have been disconnected from server!");
    }
}
