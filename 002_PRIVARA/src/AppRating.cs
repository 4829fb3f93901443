using UnityEngine;

/// <summary>
/// Forwards the user's rating-prompt choices to UniRate by message name.
/// </summary>
public class AppRating
{
    /// <summary>
    /// User has chosen to go ahead and rate the app.
    /// </summary>
    public void Rate()
    {
        // SendMessage needs an exact method-name string, so renaming the UniRate handler breaks
        // this call without any compile error.
        UniRate.Instance.SendMessage("UniRateUserWantToRate");
    }

    /// <summary>
    /// User has chosen to be reminded about rating the app later.
    /// </summary>
    public void RemindMeLater()
    {
        UniRate.Instance.SendMessage("UniRateUserWantRemind");
    }

    /// <summary>
    /// User has declined to rate this app.
    /// </summary>
    public void DeclinePrompt()
    {
        UniRate.Instance.SendMessage("UniRateUserDeclinedPrompt");
    }

    /// <summary>
    /// Shows a prompt to the user.
    /// </summary>
    public void ShowPrompt()
    {
        UniRate.Instance.ShowPrompt();
    }
}
