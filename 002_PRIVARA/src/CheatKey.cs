using UnityEngine;

/// <summary>
/// Turns the cheat GUI (the debug overlay and the cheat buttons) on and off each time its key is
/// pressed.
/// </summary>
public class CheatKey : MonoBehaviour
{
    public static bool showGUI;

    public KeyCode key = KeyCode.BackQuote;

    private void Update()
    {
        if (Input.GetKeyDown(key))
        {
            showGUI = !showGUI;
        }
    }
}
