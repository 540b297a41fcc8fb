/*
 * Sends the text typed into the feedback box as an email over SMTP using the configured account,
 * and clears the box after sending or when going back.
 */
using System.Net;
using System.Net.Mail;
using UnityEngine;

public class FeedBackWindow : MonoBehaviour
{
    public HUDButton SendBtn;
    public HUDButton BackBtn;
    public UIInput InputText;

    public string FromMail;
    public string ToMail;
    public string MailPassword;
    public string MailHost;
    public int MailPort;

    void Start()
    {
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
        using (var client = new SmtpClient(MailHost, MailPort))
        {
            client.Credentials = new NetworkCredential(FromMail, MailPassword);
            // Send blocks until the SMTP exchange ends; if it throws, control leaves before
            // ClearInput runs, so the typed text stays in the box.
            client.Send(FromMail, ToMail, "Feedback", text);
        }
    }

    /// <summary>
    /// Clears the input.
    /// </summary>
    private void ClearInput()
    {
        InputText.text = string.Empty;
    }
}
