/*
 * Collects BI data for Giggle Pigs games. Each new game stores the character name and a list of
 * tickle timings, and a stopwatch measures whole seconds between consecutive tickles. The
 * stopwatch is halted and restarted in step with both game-session pausing and application
 * pausing, so paused time is not counted. The score is added when the game stops.
 */
using System.Collections.Generic;
using System.Diagnostics;

using PRIVARA.Common.BI;

namespace PRIVARA.iBook.BI
{
    public class GigglePigsGameBI : PRIVARAMiniGameBI
    {
        #region Private Fields
        private const string TICKLES_PARAMETER_NAME = "Tickles";
        private const string GAME_NAME = "TickleGigglePigs";
        /// <summary>
        /// Started at game start and restarted after every tickle, so each reading is the time
        /// since the previous tickle or since the game began.
        /// </summary>
        private Stopwatch _tickleDuration;
        private List<int> _tickleData;
        #endregion

        #region Overriden Methods
        protected override void OnApplicationPause(bool pause)
        {
            base.OnApplicationPause(pause);

            // Only pause the tickle duration stopwatch if the game session was created
            if (!_isNewGameSessionPending) return;

            // On resume, restart only if the game session itself is not paused; in that case
            // ResumeCurrentGameSession restarts it later.
            if (pause)
            {
                _tickleDuration.Stop();
            }
            else if (!_isCurrentGameSessionPaused)
            {
                _tickleDuration.Start();
            }
        }

        public override void StartSession(string accessType, int readerId)
        {
            StartSession(GAME_NAME, accessType, readerId);
        }
        #endregion

        #region Public Methods
        public void StartNewGame(string characterName)
        {
            if (StartNewGameSession())
            {
                // Store character name
                CurrentGamePlayData.Add("CharacterName", characterName);

                // Add the array for storing tickle data
                _tickleData = new List<int>();
                CurrentGamePlayData.Add(TICKLES_PARAMETER_NAME, _tickleData);

                // Start stopwatch to time tickles to store as BI information
                _tickleDuration = new Stopwatch();
                _tickleDuration.Start();
            }
        }

        public void StopCurrentGame(int score)
        {
            if (StopCurrentGameSession())
            {
                CurrentGamePlayData.Add("Score", score);
            }
        }

        public void TickleCompleted()
        {
            if (!CheckGameSession()) return;

            // Record seconds since last tickle finished
            _tickleData.Add((int)_tickleDuration.Elapsed.TotalSeconds);

            // Reset tickle duration stopwatch
            _tickleDuration.Reset();
            _tickleDuration.Start();
        }

        /// <summary>
        /// The stopwatch follows the base result, so it stops only when the base reports that it
        /// paused the session.
        /// </summary>
        public override bool PauseCurrentGameSession()
        {
            if (base.PauseCurrentGameSession())
            {
                _tickleDuration.Stop();
                return true;
            }

            return false;
        }

        public override bool ResumeCurrentGameSession()
        {
            if (base.ResumeCurrentGameSession())
            {
                _tickleDuration.Start();
                return true;
            }

            return false;
        }
        #endregion
    }
}
