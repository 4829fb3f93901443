using System;

/// <summary>
/// One mail: who it goes to, its subject and its text.
/// </summary>
[Serializable]
public class MailItem
{
    public string To = string.Empty;
    public string Subject = string.Empty;
    public string Body = string.Empty;
}
