using UnityEngine;
using PRIVARA.Common.BI;

namespace PRIVARA.iBook
{
    public class ApplicationManager : MonoBehaviour
    {
        void Start()
        {
            // Disable the hidden input field in the UniWeb plugin by making it persistent
            DontDestroyOnLoad(this.gameObject);

            // Start new session if needed
            if (TRCBI.StartSession())
            {
                // The page timer is reset only when a new session actually starts.
                ReaderManager.SetTimeLastPageLoad();
                TRCBI.SendDeviceInformation();
            }

            // Applies the current reader's saved audio toggles at startup.
            AudioSettingsHelper.UpdateSpeech(ReaderManager.CurrentReader.Settings.NarrationOn);
            AudioSettingsHelper.UpdateSound(ReaderManager.CurrentReader.Settings.MusicOn);
        }

        /// <summary>
        /// On pause, the page transition is sent before the session stops, so it still belongs to
        /// the open session.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            // Check if the app is pausing
            if (pause)
            {
                // Save preferences
                ReaderManager.UpdatePrefs();

                // Get the seconds since the last page was loaded.
                TRCBI.SendPageTransition(Application.loadedLevelName, "SESSION STOP", SceneLoader.Instance.GetPercentageComplete(), ReaderManager.CurrentReader.ReaderId, ReaderManager.SecondsSinceLastPageLoad);

                // Stop the current BI session
                TRCBI.StopSession();
            }
            else
            {
                // The app is resuming, so start a new BI session if it hasn't 
                // already been started
                if (TRCBI.StartSession())
                {
                    // On resume, the paused time is left out of the next page duration.
                    ReaderManager.SetTimeLastPageLoad();
                }
            }
        }

        /// <summary>
        /// Mini-game sessions are closed before preferences are saved.
        /// </summary>
        void OnApplicationQuit()
        {
            // Stop all mini game BI sessions
            PRIVARAMiniGameBI.EnsureAllSessionsStopped();

            // Save preferences
            ReaderManager.UpdatePrefs();
            PRIVARA.Common.UnityLogger.PRIVARADebug.Log("Quitting application. Goodbye!");
        }

        void Update()
        {
        }

    }
}
