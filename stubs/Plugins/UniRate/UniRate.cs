// Plain stand-in for the UniRate app rating prompt: when the app asks, it raises
// OnPromptedForRating unless the user has already rated or declined; it keeps the user's choice in
// PlayerPrefs and writes it to the log. There is no store to open here.
using System;
using UnityEngine;

public class UniRate : MonoBehaviour
{
    private const string KEY_CHOICE = "UniRateChoice";

    private static UniRate _instance;

    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UniRate").AddComponent<UniRate>();
            }

            return _instance;
        }
    }

    public event Action OnPromptedForRating;

    public void ShowPrompt()
    {
        string choice = PlayerPrefs.GetString(KEY_CHOICE);
        if (choice != "Rate" && choice != "Decline" && OnPromptedForRating != null)
        {
            OnPromptedForRating();
        }
    }

    private void UniRateUserWantToRate()
    {
        Choose("Rate");
    }

    private void UniRateUserWantRemind()
    {
        Choose("Remind");
    }

    private void UniRateUserDeclinedPrompt()
    {
        Choose("Decline");
    }

    private static void Choose(string choice)
    {
        PlayerPrefs.SetString(KEY_CHOICE, choice);
        Debug.Log("UniRate: the user chose " + choice);
    }
}
