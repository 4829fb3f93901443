/*
 * Draws a "Clear Readers" button in the bottom-right corner, shown only while CheatKey.showGUI is
 * set. Pressing it deletes every stored reader and starts a new MasterConnection.
 */
using UnityEngine;
using PRIVARA.iBook;
using PRIVARA.iBook.Client.Networking;

public class ClearReaders : MonoBehaviour
{
    void OnGUI()
    {
        if (!CheatKey.showGUI)
            return;

        if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 200, 50), "Clear Readers"))
        {
            ReaderManager.DeleteAllReaders();
            ReaderManager.CurrentConnection = new MasterConnection();
        }
    }
}
