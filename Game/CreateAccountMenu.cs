/*
 * Registers a new multiplayer account from the typed login and password, then signs straight in
 * through LoginMenu once the server confirms it. Registration runs through the server's User
 * object. Both result handlers are attached before Register is sent, and they are detached in
 * three places: in the wait popup's callback, in the success handler and in the failure handler.
 * This means one attempt's outcome is handled once. Show and Hide play the Root hierarchy's
 * group-0 tweens forward or backward.
 */
using System;
using UnityEngine;

public class CreateAccountMenu : MonoBehaviour
{
    public LoginMenu LoginMenu;
    public HUDButton CancelBtn;
    public HUDButton CreateBtn;
    public InfoWindow Info;
    public InfoWindow InfoChina;
    public GameObject Root;

    public UIInput LoginInput;
    public UIInput PasswordInput;

    public string OK = "ok";
    public string Cancel = "cancel";
    public string RegisterWaitMessage;
    public string UnsuccessfulRegisterMessage;

    /// <summary>
    /// Set by Show. When true, Cancel also shows the need-login popup with both help arrows before
    /// hiding.
    /// </summary>
    private bool firstTimeShow = false;
	
	public GameObject helpArrow1;
	public GameObject helpArrow2;
    private void Start()
    {
        CancelBtn.OnButtonUp += () => 
        {
            if(firstTimeShow)
            {
                ShowNeedLoginPopup();
            }
            Hide();
        };
        CreateBtn.OnButtonUp += () =>
        { 
            // Both fields must be non-empty. Otherwise no request is sent and only the plain
            // InfoChina popup appears.
            if (LoginInput.text != string.Empty && PasswordInput.text != string.Empty)
            {
                // Handlers go on before Register is called. The wait popup's callback removes
                // them, so a reply after that callback runs is not processed here.
                GameManager.Instance.server.User.RegisterUnsuccessful += HandleRegisterUnsuccessful;
                GameManager.Instance.server.User.RegisterSuccessful += HandleRegisterSuccessful;

                GameManager.Instance.server.User.Register(LoginInput.text, PasswordInput.text);
                Info.ShowLocalizedPopup(() =>
                {
                    GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
                    GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;
                }, RegisterWaitMessage, Cancel);
                // The menu closes at once while the wait popup stays up until a result handler
                // hides it.
                Hide();
            }
            else
            {
                ShowNeedLoginPopupSimple();
            }
        };
    }
	/// <summary>
	/// Turns both help arrows on and turns them off in the InfoChina popup's callback. LoginMenu
	/// also calls this when its own fields are empty.
	/// </summary>
	public void ShowNeedLoginPopup()
    {
		helpArrow1.SetActive(true);
		helpArrow2.SetActive(true);
        InfoChina.Show(()=>{
			helpArrow1.SetActive(false);
			helpArrow2.SetActive(false);
			
		});
    }
    private void ShowNeedLoginPopupSimple()
    {
        InfoChina.Show(()=>{});
    }

    /// <summary>
    /// The credentials are copied into LoginMenu's inputs before LoginMenu.Login runs, because
    /// Login reads those inputs. FIRST_TIME_IN_MULTI_MENU is stored as false first.
    /// </summary>
    private void HandleRegisterSuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;

		GA.API.Design.NewEvent("Multiplayer Account Created");
        LoginMenu.LoginInput.text = LoginInput.text;
        LoginMenu.PasswordInput.text = PasswordInput.text;
        Info.Hide();
		PreferencesWrapper.savePropery ("FIRST_TIME_IN_MULTI_MENU",false);
        LoginMenu.Login();
    }

    /// <summary>
    /// Detaches both handlers, then replaces the wait popup with the failure message and an OK
    /// button.
    /// </summary>
    private void HandleRegisterUnsuccessful(object sender, EventArgs e)
    {
        GameManager.Instance.server.User.RegisterUnsuccessful -= HandleRegisterUnsuccessful;
        GameManager.Instance.server.User.RegisterSuccessful -= HandleRegisterSuccessful;

        Info.Hide();
        Info.ShowLocalizedPopup(()=>{},UnsuccessfulRegisterMessage, OK);
    }

    public void Show(bool firstTime)
    {
        firstTimeShow = firstTime;
        TweenHierarchy(Root, true);
    }

    public void Hide()
    {
        TweenHierarchy(Root, false);
    }

    /// <summary>
    /// A null target falls back to this object. The target is activated once, and only if it is
    /// inactive and at least one tween in the group is found. With three group-0 tweens under an
    /// inactive Root, Root is activated once and all three play. With no tweens, nothing happens at
    /// all.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
        UITweener[] tweens = go.GetComponentsInChildren<UITweener>();

        if (tweens.Length != 0)
        {
            bool activated = false;

            for (int i = 0, imax = tweens.Length; i < imax; ++i)
            {
                UITweener tw = tweens[i];

                if (tw.tweenGroup == tweenGroup)
                {
                    if (!activated && !NGUITools.GetActive(go))
                    {
                        activated = true;
                        NGUITools.SetActive(go, true);
                    }
                    tw.Play(forward);
                }
            }
        }
    }
}
