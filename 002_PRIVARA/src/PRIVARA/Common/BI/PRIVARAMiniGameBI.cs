using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PRIVARA.Common.UnityLogger;

using UnityEngine;

namespace PRIVARA.Common.BI
{
    /// <summary>
    /// Base of the mini-game BI controllers. A session runs from StartSession until the controller
    /// is destroyed or the application quits, and is then sent as one mini-game session event with
    /// its duration and the data of every game played in it, each with its own duration. Time the
    /// application spends paused is left out of both, and a paused game's time out of the game's.
    /// While a session runs, the controller is found by the session's game name.
    /// </summary>
    public abstract class PRIVARAMiniGameBI : MonoBehaviour
    {
        #region Private Fields
        private static readonly Dictionary<string, PRIVARAMiniGameBI> _sessions = new Dictionary<string, PRIVARAMiniGameBI>();

        private string _gameName;
        private string _accessType;
        private int _readerId;
        private Stopwatch _sessionDuration;
        private Stopwatch _gameDuration;
        private List<object> _gamePlays;
        #endregion

        #region Protected Fields
        /// <summary>
        /// True from the start of a game until it is stopped.
        /// </summary>
        protected bool _isNewGameSessionPending;
        protected bool _isCurrentGameSessionPaused;
        #endregion

        #region Properties
        /// <summary>
        /// The data of the game last started; it is sent with the session.
        /// </summary>
        protected Dictionary<string, object> CurrentGamePlayData { get; private set; }
        #endregion

        #region Public Static Methods
        public static PRIVARAMiniGameBI GetInstanceByMiniGameName(string miniGameName)
        {
            PRIVARAMiniGameBI instance;
            _sessions.TryGetValue(miniGameName, out instance);
            return instance;
        }

        public static void EnsureAllSessionsStopped()
        {
            foreach (var instance in _sessions.Values.ToArray())
            {
                instance.StopSession();
            }
        }
        #endregion

        #region Public Methods
        public abstract void StartSession(string accessType, int readerId);

        public virtual bool PauseCurrentGameSession()
        {
            if (!CheckGameSession() || _isCurrentGameSessionPaused) return false;

            _isCurrentGameSessionPaused = true;
            _gameDuration.Stop();
            return true;
        }

        public virtual bool ResumeCurrentGameSession()
        {
            if (!CheckGameSession() || !_isCurrentGameSessionPaused) return false;

            _isCurrentGameSessionPaused = false;
            _gameDuration.Start();
            return true;
        }
        #endregion

        #region Protected Methods
        protected void StartSession(string gameName, string accessType, int readerId)
        {
            StopSession();

            _gameName = gameName;
            _accessType = accessType;
            _readerId = readerId;
            _gamePlays = new List<object>();
            _sessionDuration = Stopwatch.StartNew();
            _sessions[gameName] = this;
        }

        protected bool StartNewGameSession()
        {
            if (_sessionDuration == null || _isNewGameSessionPending)
            {
                PRIVARADebug.Log("PRIVARAMiniGameBI.StartNewGameSession", LogLevel.Warning,
                    "A game can't start in {0}: no session, or a game is not stopped yet.", _gameName ?? GetType().Name);
                return false;
            }

            CurrentGamePlayData = new Dictionary<string, object>();
            _gamePlays.Add(CurrentGamePlayData);
            _isNewGameSessionPending = true;
            _isCurrentGameSessionPaused = false;
            _gameDuration = Stopwatch.StartNew();
            return true;
        }

        protected bool StopCurrentGameSession()
        {
            if (!CheckGameSession()) return false;

            _isNewGameSessionPending = false;
            _isCurrentGameSessionPaused = false;
            CurrentGamePlayData.Add(TRCBI.DURATION_PARAMETER_NAME, (int)_gameDuration.Elapsed.TotalSeconds);
            return true;
        }

        protected bool CheckGameSession()
        {
            if (!_isNewGameSessionPending)
            {
                PRIVARADebug.Log("PRIVARAMiniGameBI.CheckGameSession", LogLevel.Warning,
                    "No game is running in {0}.", _gameName ?? GetType().Name);
            }

            return _isNewGameSessionPending;
        }

        protected virtual void OnApplicationPause(bool pause)
        {
            if (_sessionDuration == null) return;

            if (pause)
            {
                _sessionDuration.Stop();
                if (_isNewGameSessionPending) _gameDuration.Stop();
            }
            else
            {
                _sessionDuration.Start();
                if (_isNewGameSessionPending && !_isCurrentGameSessionPaused)
                {
                    _gameDuration.Start();
                }
            }
        }

        protected virtual void OnDestroy()
        {
            StopSession();
        }
        #endregion

        #region Private Methods
        private void StopSession()
        {
            if (_sessionDuration == null) return;

            // A game still running ends with the session.
            if (_isNewGameSessionPending) StopCurrentGameSession();
            _sessions.Remove(_gameName);
            TRCBI.SendMiniGameSession(_gameName, (int)_sessionDuration.Elapsed.TotalSeconds, _accessType, _readerId, _gamePlays);
            _sessionDuration = null;
        }
        #endregion
    }
}
