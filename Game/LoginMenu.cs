/*
 * Signs into the multiplayer server with typed credentials, quick login, or automatic login when
 * the menu starts, and loads the multiplayer menu on success. Each sign-in path attaches both
 * result handlers and shows a wait popup whose callback detaches them. Whichever handler fires
 * first also detaches both. Saved settings supply the login, an optional password and the two
 * flags, and the checkboxes display those flags inverted. On the first visit recorded by
 * ChinaMultiFirstEntry, CreateAccountMenu opens in first-time mode.
 */
using System;
using UnityEngine;

public class LoginMenu : MonoBehaviour
{
    public UIInput LoginInput;
    public UIInput PasswordInput;
    public UICheckbox RememberPasswordCheckbox;
    public UICheckbox LoginAutoCheckbox;

    public HUDButton RestorePasswordButton;
    public HUDButton LoginButton;
    public HUDButton QuickLoginButton;
    public HUDButton CreateAccountButton;
    public HUDButton BackButton;

    public PopupWindow Popup;
    public InfoWindow Info;

    public CreateAccountMenu CreateAccountMenu;

    public string OkText = "ok";
    public string Cancel = "cancel";
    public string DisconnectedMessage = "disconnected";
    public string UnsuccessfulLoginMessage;
    public string LoginWaitMessage;

    public string MultiplayerMenuSceneName;
    public string GameTypeSelectSceneName;

    private void Start()
    {
        // Starts in single-player mode and resumes server event dispatch before any handler is
        // attached. Only a successful login switches to multiplayer.
        GameManager.Instance.setSinglePlayerMode();
        GameManager.Instance.server.ResumeEventsDispatch();
        LoginButton.OnButtonUp += () =>
        {
            if (LoginInput.text != string.Empty && PasswordInput.text != string.Empty)
            {
                Login();
            }
            else
            {
                CreateAccountMenu.ShowNeedLoginPopup();
            }
        };

        BackButton.OnButtonUp += () =>
        {
            // Disconnects before leaving for the main menu.
            GameManager.Instance.server.Disconnect();
            GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
        };

        CreateAccountButton.OnButtonUp += () => 
        {
            CreateAccountMenu.Show(false);
        };

        QuickLoginButton.OnButtonUp += () => 
        {
            FastLogin();
        };
        
        // Checked means the setting is off. For example, AutoLogin true shows unchecked, and
        // checking the box sets AutoLogin to false.
        LoginAutoCheckbox.isChecked = !GameManager.Instance.settings.AutoLogin;
        LoginAutoCheckbox.onStateChange += (bool state) =>
        {
            GameManager.Instance.settings.AutoLogin = !state;
        };

        RememberPasswordCheckbox.isChecked = !GameManager.Instance.settings.RememberPassword;
        RememberPasswordCheckbox.onStateChange += (bool state) =>
        {
            GameManager.Instance.settings.RememberPassword = !state;
        };

        // Both fields are cleared, then the saved login is filled in. The password stays empty
        // unless the condition below holds.
        LoginInput.text = string.Empty;
        PasswordInput.text = string.Empty;
        LoginInput.text = GameManager.Instance.settings.SavedLogin;

        // The && binds first, so this reads RememberPassword || (!BlockAutologin && AutoLogin).
        // For example, RememberPassword false with BlockAutologin true leaves the password empty.
        if (GameManager.Instance.settings.RememberPassword || !GameManager.Instance.server.User.BlockAutologin && GameManager.Instance.settings.AutoLogin)
        {
            PasswordInput.text = GameManager.Instance.settings.SavedPassword;
        }
       
        // Automatic login needs the block to be off, AutoLogin to be on and both fields to be
        // filled. It calls AutoLogin rather than Login, so the fields are not sent here.
        if (!GameManager.Instance.server.User.BlockAutologin && GameManager.Instance.settings.AutoLogin && LoginInput.text != string.Empty && PasswordInput.text != string.Empty)
        {
            GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;

            Info.ShowLocalizedPopup(() =>
            {
                GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
                GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
            }, LoginWaitMessage, Cancel);
            
            GameManager.Instance.server.User.AutoLogin();
        }
        // The block is cleared after being read, so it suppresses automatic login for this one
        // start only.
        GameManager.Instance.server.User.BlockAutologin = false;

		// The flag defaults to true, so the first visit opens account creation with the help
		// arrows, and the flag is then stored as false.
		if(PreferencesWrapper.loadBoolPropery("ChinaMultiFirstEntry",true))
        {
            CreateAccountMenu.Show(true);
			PreferencesWrapper.savePropery("ChinaMultiFirstEntry",false);
        }
    }
	
    private void UnsubscribeEvents()
    {
    }

    private void HandleDisconnected(object sender, EventArgs e)
    {
        Info.ShowLocalizedPopup(()=>{}, DisconnectedMessage, "ok");
    }

    private void BackToSelect()
    {
        UnsubscribeEvents();
        GameManager.Instance.server.User.Logout();
        GameManager.Instance.LoadScene(GameManager.Instance.MainMenuSceneName);
    }

    /// <summary>
    /// Also called by CreateAccountMenu after registration, once it has copied the new credentials
    /// into these inputs. The handlers and popup are set up before the request goes out.
    /// </summary>
    public void Login()
    {
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;
        Info.ShowLocalizedPopup(() =>
        {
            GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        }, LoginWaitMessage, Cancel);
        GameManager.Instance.server.User.Login(LoginInput.text, PasswordInput.text);
    }

    private void HandleLoginUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;

        Info.Hide();
        Info.ShowLocalizedPopup(()=>{},UnsuccessfulLoginMessage, OkText);
    }

    /// <summary>
    /// The password is saved only when RememberPassword is on, while the login is always saved
    /// before the scene change.
    /// </summary>
    private void HandleLoginSuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;

        GameManager.Instance.setMultiPlayerMode();

        if (GameManager.Instance.settings.RememberPassword)
        {
            GameManager.Instance.settings.SavedPassword = PasswordInput.text;
        }

        GameManager.Instance.settings.SavedLogin = LoginInput.text;
        GameManager.Instance.LoadScene(GameManager.Instance.MultiplayerMenuSceneName);
    }

    /// <summary>
    /// Follows Login's subscribe-then-wait pattern, but FastLogin passes no typed credentials.
    /// </summary>
    private void FastLogin()
    {
        GameManager.Instance.server.User.LoginSuccessful += HandleLoginSuccessful;
        GameManager.Instance.server.User.LoginUnsuccessful += HandleLoginUnsuccessful;

        Info.ShowLocalizedPopup(() =>
        {
            GameManager.Instance.server.User.LoginSuccessful -= HandleLoginSuccessful;
            GameManager.Instance.server.User.LoginUnsuccessful -= HandleLoginUnsuccessful;
        }, LoginWaitMessage, Cancel);

        GameManager.Instance.server.User.FastLogin();

        UnsubscribeEvents();
    }
}
