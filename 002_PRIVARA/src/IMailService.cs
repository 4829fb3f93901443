/// <summary>
/// Defines a one-method mail-sending contract, plus a four-value screen-edge direction enum
/// starting at Left.
/// </summary>
public interface IMailService
{
    void Send(MailItem mail);
}

public enum OutOfScreenDirection
{
    Left,
    Right,
    Up,
    Down
}
