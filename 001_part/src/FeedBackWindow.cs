using UnityEngine;

public class FeedBackWindow : MonoBehaviour
{
    public HUDButton SendBtn;
    public HUDButton BackBtn;
    public UIInput InputText;

    public string FromMail;
    public string ToMail;
    public string MailPassword;

    void Start()
    {
        // The input is cleared after every send and on Back, so the form always opens empty.
        SendBtn.OnButtonUp += () =>
        {
            SendFeedback(InputText.text);
            ClearInput();
        };
        BackBtn.OnButtonUp += () =>
        {
            ClearInput();
        };
    }

    private void SendFeedback(string text)
    {
    }

    /// <summary>
    /// Clears the input.
    /// </summary>
    private void ClearInput()
    {
        InputText.text = string.Empty;
    }
}
