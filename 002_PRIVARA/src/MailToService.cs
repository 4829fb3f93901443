using System;
using UnityEngine;

/// <summary>
/// Hands a mail to the device's mail program as a mailto: link; the user sends it from there.
/// </summary>
public class MailToService : IMailService
{
    public void Send(MailItem mail)
    {
        Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", mail.To, Uri.EscapeDataString(mail.Subject), Uri.EscapeDataString(mail.Body)));
    }
}
