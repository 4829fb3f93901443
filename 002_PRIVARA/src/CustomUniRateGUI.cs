/*
 * Shows a full-screen rating prompt when UniRate asks for one and turns the player's choice into
 * an AppRating call. OnEnable creates the AppRating and subscribes to the prompt event. The
 * handler sets a flag that makes OnGUI draw the window, and any of the three buttons clears the
 * flag again.
 */
using UnityEngine;

public class CustomUniRateGUI : MonoBehaviour
{
    private const int margin = 20;

    /// <summary>
    /// The window is inset 20 pixels on every side, since margin &lt;&lt; 1 is 40. A 1024x768
    /// screen gives a 984x728 window at (20,20).
    /// </summary>
    private Rect windowRect = new Rect(margin, margin, Screen.width - (margin << 1), Screen.height - (margin << 1));

    private AppRating _appRating;

    private bool _isShowing;

    void OnEnable()
    {

        _isShowing = false;

        _appRating = new AppRating();
        UniRate.Instance.OnPromptedForRating += PromptedForRating;
    }

    void PromptedForRating()
    {
        _isShowing = true;
    }

    void OnDisable()
    {

        _isShowing = false;

        _appRating = null;
        UniRate.Instance.OnPromptedForRating -= PromptedForRating;
    }
    
    void OnGUI()
    {
        if (!_isShowing)
        {
            return;
        }

        // Storing the returned rect keeps the window where the player drags it.
        this.windowRect = GUILayout.Window(123456, this.windowRect, RatingPromptWindow, "RATE THIS APP!!!");
    }
    
    /// <summary>
    /// Creates the rating window contents
    /// </summary>
    /// <param name="windowID"> The ID of the window </param>
    void RatingPromptWindow(int windowID)
    {
        GUILayout.Label("Pleaaseeeee DO IT FOR ME! I GIVE YOU ANYTHING.. ANYTHING!!");

        if (GUILayout.Button("Rate meh!", GUILayout.Height(80.0f)))
        {
            _appRating.Rate();
            HidePrompt();
        }

        if (GUILayout.Button("Later", GUILayout.Height(80.0f)))
        {
            _appRating.RemindMeLater();
            HidePrompt();
        }

        if (GUILayout.Button("Never", GUILayout.Height(80.0f)))
        {
            _appRating.DeclinePrompt();
            HidePrompt();
        }
    }

    void HidePrompt()
    {
        _isShowing = false;
    }
}
