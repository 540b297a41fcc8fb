/*
 * A popup that closes either on its OK button or after a set number of seconds, whichever comes
 * first, and then runs the given action. Both paths go through HandleOkButtonClicked, whose Hide
 * stops the timer coroutine and detaches the button handler before the action runs.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Provides InfoWindow-like behaviour with display time duration
/// </summary>
public class FullScreenTimePopup : MonoBehaviour
{
    #region Inspector fields

    /// <summary>
    /// Ok button object
    /// </summary>
    public HUDButton OkButton;

    #endregion

    #region Private fields

    private System.Action _okAction;

    #endregion

    #region Public methods

    public void ShowPopup(System.Action okAction, float time)
    {
        this.Show(okAction);
        StartCoroutine(this.CallAfterSeconds(time, () => HandleOkButtonClicked()));
    }

    #endregion

    #region Private methods

    private IEnumerator CallAfterSeconds(float time, System.Action action)
    {
        // WaitForSeconds counts scaled game time, so a time scale of zero keeps the popup open
        // until OK is pressed.
        yield return new WaitForSeconds(time);
        if (null != action)
        {
            action();
        }
    }

	public GameObject Root;
	
    private void Show(System.Action okAction)
    {
		Root.SetActive(true);
        this._okAction = okAction;
        this.OkButton.OnButtonUp += this.HandleOkButtonClicked;
    }

    private void HandleOkButtonClicked()
    {
        this.Hide();
        if (null != this._okAction)
        {
            this._okAction();
        }
    }

    public void Hide()
    {
		// Stopping coroutines cancels a pending timer, so calling Hide directly closes the popup
		// without running the OK action.
		StopAllCoroutines ();
        this.OkButton.OnButtonUp -= this.HandleOkButtonClicked;
        this.Root.SetActive(false);
    }

    #endregion
}
