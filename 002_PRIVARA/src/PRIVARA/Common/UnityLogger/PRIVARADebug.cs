/*
 * Routes log calls to up to three sinks: an editor logger, a server logger and a UDP sender, each
 * enabled by its own setting. The first instance to wake stores them in static fields and hooks
 * Unity's log callback, so the static Log methods work from anywhere. Every call passes through
 * LogStackTrace, which captures at most one stack trace and hands it only to sinks whose trace
 * threshold allows it. The editor and server sinks then apply a level threshold and shared text
 * filters, while the UDP sink takes every call while connected. Unity's own messages return
 * through HandleUnityLogs to the server sink only.
 */
using PRIVARA.Common.UnitySettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

namespace PRIVARA.Common.UnityLogger
{
    public class PRIVARADebug : MonoBehaviour
    {
        private const string KEY_EDITOR_LOGGER_ENABLED = "K9EditorLoggerEnabled";
        private const string KEY_EDITOR_LOGGER_POSITIVE_LOG_FILTER = "K9EditorLoggerPositiveLogFilter";
        private const string KEY_EDITOR_LOGGER_NEGATIVE_LOG_FILTER = "K9EditorLoggerNegativeLogFilter";
        private const string KEY_EDITOR_LOGGER_MINIMUM_LOG_LEVEL = "K9EditorLoggerMinimumLogLevel";
        private const string KEY_EDITOR_LOGGER_MINIMUM_STACKTRACE_LOG_LEVEL = "K9EditorLoggerMinimumStackTraceLogLevel";

        private const string KEY_SERVER_LOGGER_ENABLED = "K9ServerLoggerEnabled";
        private const string KEY_SERVER_LOGGER_POSITIVE_LOG_FILTER = "K9ServerLoggerPositiveLogFilter";
        private const string KEY_SERVER_LOGGER_NEGATIVE_LOG_FILTER = "K9ServerLoggerNegativeLogFilter";
        private const string KEY_SERVER_LOGGER_MINIMUM_LOG_LEVEL = "K9ServerLoggerMinimumLogLevel";
        private const string KEY_SERVER_LOGGER_MINIMUM_STACKTRACE_LOG_LEVEL = "K9ServerLoggerMinimumStackTraceLogLevel";

        private const string KEY_UDP_SERVER_LOGGER_ENABLED = "K9UDPServerLoggerEnabled";
        private const string KEY_UDP_SERVER_IP = "K9UDPServerLoggerIP";
        private const string KEY_UDP_SERVER_PORT = "K9UDPServerPort";

        /// <summary>
        /// These are static so the static Log methods can reach the loggers. _instance is set by
        /// the first instance to wake and cleared by that instance's OnDestroy.
        /// </summary>
        private static PRIVARADebug                         _instance               = null;
        private static EditorLogger                     _editorLogger           = null;
        private static ServerLogger                     _serverLogger           = null;
        private static UDPSend                          _udpSend                = null;
        /// <summary>
        /// Built on first use by the properties below and never reset in this class, so filter
        /// settings changed after first use are not seen.
        /// </summary>
        private static Collection<string>               _positiveLogFilters     = null;
        private static Collection<string>               _negativeLogFilters     = null;

        /// <summary>
        /// Cleared on a duplicate instance so its OnDestroy leaves the shared callback and static
        /// loggers of the first instance alone.
        /// </summary>
        private bool                                    _canCleanupOnDestroy    = true;

        /// <summary>
        /// Handed to the server and UDP loggers when Awake enables them, so changing it later does
        /// not change what they already hold.
        /// </summary>
        public string providerName = "Undefined";

        /// <summary>
        /// Trims each configured filter. Both the editor check and the server check use this list,
        /// which is read from the editor positive filter key.
        /// </summary>
        private static Collection<string> PositiveLogFilters
        {
            get
            {
                if (_positiveLogFilters == null)
                {
                    _positiveLogFilters = new Collection<string>();

                    var filterValues = PRIVARASettings.Get<List<string>>(KEY_EDITOR_LOGGER_POSITIVE_LOG_FILTER);

                    foreach (string filter in filterValues)
                    {
                        _positiveLogFilters.Add(filter.Trim());
                    }
                }

                return _positiveLogFilters;
            }
        }

        /// <summary>
        /// Works like PositiveLogFilters, but reads the editor negative filter key.
        /// </summary>
        private static Collection<string> NegativeLogFilters
        {
            get
            {
                if (_negativeLogFilters == null)
                {
                    _negativeLogFilters = new Collection<string>();

                    var filterValues = PRIVARASettings.Get<List<string>>(KEY_EDITOR_LOGGER_NEGATIVE_LOG_FILTER);

                    foreach (string filter in filterValues)
                    {
                        _negativeLogFilters.Add(filter.Trim());
                    }
                }

                return _negativeLogFilters;
            }
        }

        public void Awake()
        {
            // We this is more than one object with this script in the scene. We only need
            // one instance of this.
            if (_instance != null && _instance != this)
            {
                // Destroy triggers this duplicate's OnDestroy, and without this flag that call
                // would unregister the callback and dispose loggers the first instance still uses.
                _canCleanupOnDestroy = false;

                Destroy(gameObject);

                // The warning goes through the first instance's loggers, because the static fields
                // still point at them.
                Log("PRIVARADebug.Awake", LogLevel.Warning, "The PRIVARADebug script was added to more than one game object in the scene. Only one instance should exist.");
            }
            else
            {
                _instance = this;

                //DontDestroyOnLoad ensures Persistence.
                UnityEngine.Object.DontDestroyOnLoad(gameObject);

                // Registered before the loggers are built, so the editor logger receives this same
                // method and can restore it after each of its writes.
                UnityEngine.Application.RegisterLogCallback(HandleUnityLogs);

                // Each TrySetup call creates its logger only when the matching enabled setting is
                // true. The Enable call then starts that logger with this instance and
                // providerName.
                if (TrySetupServerLogger())
                {
                    EnableServerLogger();
                }

                if (TrySetupEditorLogger())
                {
                    EnableEditorLogger();
                }

                if (TrySetupUDPServerLogger())
                {
                    EnableUDPServerLogger();
                }
            }
        }

        public void OnDestroy()
        {
            if (!_canCleanupOnDestroy)
            {
                return;
            }

            // Unregistering first stops Unity messages from reaching HandleUnityLogs on an object
            // that is being destroyed.
            UnityEngine.Application.RegisterLogCallback(null);

            // The editor logger has no Dispose; its coroutine ran on this MonoBehaviour and stops
            // when the MonoBehaviour is destroyed.
            _editorLogger = null;

            if (_serverLogger != null)
            {
                _serverLogger.Dispose();
            }

            if (_udpSend != null)
            {
                _udpSend.Dispose();
            }

            // Clearing this lets a later PRIVARADebug become the instance in its own Awake.
            _instance = null;
        }

        #region Public Methods

        /// <summary>
        /// Each overload with a named caller passes an empty trace and sets obtainStackTraceIfEmpty
        /// to true, so LogStackTrace may capture a trace, subject to each sink's threshold.
        /// </summary>
        public static void Log(string classMethodName, LogLevel level, string message)
        {
            LogStackTrace(classMethodName, level, message, string.Empty, true);
        }

        /// <summary>
        /// string.Format runs before any level or filter check, so the cost of formatting is paid
        /// even for entries that no sink keeps.
        /// </summary>
        public static void Log(string classMethodName, LogLevel level, string messageFormat, params object[] args)
        {
            LogStackTrace(classMethodName,
                level,
                string.Format(messageFormat, args),
                string.Empty,
                true);
        }

        public static void LogDebug(string classMethodName, string message)
        {
            LogStackTrace(classMethodName, LogLevel.Debug, message, string.Empty, true);
        }

        public static void LogDebug(string classMethodName, string messageFormat, params object[] args)
        {
            LogStackTrace(classMethodName,
                LogLevel.Debug,
                string.Format(messageFormat, args),
                string.Empty,
                true);
        }

        /// <summary>
        /// Frame 0 is this method, so GetFrame(1) is the direct caller. E.g. a call from Start in
        /// type Game.Player yields the classMethodName "Game.Player.Start".
        /// </summary>
        public static void Log(LogLevel level, string message)
        {
            var stackTrace = new StackTrace();
            var stackFrame = stackTrace.GetFrame(1);
            string classMethodName = stackFrame.GetMethod().DeclaringType + "." + stackFrame.GetMethod().Name;

            LogStackTrace(classMethodName, level, message, string.Empty, true);
        }

        /// <summary>
        /// Finds the caller the same way as Log(LogLevel, string) and always logs at Debug level.
        /// </summary>
        public static void Log(string message)
        {
            var stackTrace = new StackTrace();
            var stackFrame = stackTrace.GetFrame(1);
            string classMethodName = stackFrame.GetMethod().DeclaringType + "." + stackFrame.GetMethod().Name;

            LogStackTrace(classMethodName, LogLevel.Debug, message, string.Empty, true);
        }

        /// <summary>
        /// Passes the given trace through with obtainStackTraceIfEmpty set to false. An empty trace
        /// stays empty, and a non-empty one reaches every sink whatever the trace thresholds are.
        /// </summary>
        public static void LogException(string classMethodName, string message, string stackTrace)
        {
            LogStackTrace(classMethodName, LogLevel.Exception, message, stackTrace, false);
        }

        /// <summary>
        /// With a null frame it starts two frames up, past GetCallingStackframe and this method,
        /// and takes the first frame outside PRIVARADebug. Filename and Line come from debug
        /// symbols and are null or 0 without them.
        /// </summary>
        public static LogCallInfo GetCallInfo(StackFrame frame)
        {
            if (frame == null)
            {
                frame = GetCallingStackframe(2);
            }

            return new LogCallInfo
            {
                Filename = frame.GetFileName(),
                Line = frame.GetFileLineNumber(),
                Method = frame.GetMethod().Name
            };
        }

        /// <summary>
        /// Skips stepsBack frames, then returns the first remaining frame whose method is not
        /// declared on PRIVARADebug. Returns null when there are no frames or every remaining frame
        /// belongs to this class.
        /// </summary>
        public static StackFrame GetCallingStackframe(int stepsBack)
        {
            var trace = new StackTrace(stepsBack, true);
            StackFrame[] frames = trace.GetFrames();

            if (frames == null)
            {
                return null;
            }

            foreach (StackFrame stackFrame in frames)
            {
                if (stackFrame.GetMethod().DeclaringType != typeof(PRIVARADebug))
                {
                    return stackFrame;
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing when no server logger exists, e.g. when the server enabled setting is off.
        /// </summary>
        public static void UpdateServerLoggerIdentity(string identity)
        {
            if (_serverLogger != null)
            {
                _serverLogger.UpdateLogSet(identity);
            }
        }

        #endregion Public Methods

        #region Private Log Methods

        private static void LogStackTrace(string classMethodName, LogLevel level, string message, string stackTrace, bool obtainStackTraceIfEmpty)
        {
            string editorStackTrace = stackTrace;
            string serverStackTrace = stackTrace;

            if (string.IsNullOrEmpty(stackTrace) && obtainStackTraceIfEmpty)
            {
                // Skipping two frames drops this method and the public overload that called it.
                // E.g. App.Run calling Log(msg) gives the frames LogStackTrace, Log and App.Run,
                // so the text starts at App.Run.
                string stackTraceText = new StackTrace(2, true).ToString();

                // Each sink receives the captured trace only if its threshold allows the entry's
                // level; otherwise it keeps the empty string.
                if (CanGetStackTraceForEditorLogging(level))
                {
                    editorStackTrace = stackTraceText;
                }

                if (CanGetStackTraceForServerLogging(level))
                {
                    serverStackTrace = stackTraceText;
                }
            }

            LogToEditor(classMethodName, level, message, editorStackTrace);
            LogToServer(classMethodName, level, message, serverStackTrace);
            // The UDP sink gets the same trace choice as the server and has no level or filter
            // check of its own here.
            LogToUDPServer(classMethodName, level, message, serverStackTrace);
        }

        private static void LogToUDPServer(string classMethodName, LogLevel level, string message, string serverStackTrace)
        {
            // Returns quietly when UDP logging is off or the sender has marked itself
            // disconnected.
            if (_udpSend == null || !_udpSend.IsConnected)
            {
                return;
            }

            _udpSend.Log(classMethodName, level, message, serverStackTrace);
        }

        /// <summary>
        /// Unity calls this for each log message while it is registered, and the message is
        /// forwarded only to the server sink, not to the editor or UDP sinks.
        /// </summary>
        private void HandleUnityLogs(string logString, string stackTrace, LogType type)
        {
            LogLevel level = LogTypeToLogLevel(type);

            // Captures a trace that skips this frame when Unity gave none and the server threshold
            // allows one. It blanks Unity's trace when the threshold does not allow one, e.g. for
            // a Warning that the threshold rejects.
            if (string.IsNullOrEmpty(stackTrace) && CanGetStackTraceForServerLogging(level))
            {
                stackTrace = new StackTrace(1, true).ToString();
            }
            else if (!string.IsNullOrEmpty(stackTrace) && !CanGetStackTraceForServerLogging(level))
            {
                stackTrace = string.Empty;
            }

            // The method name of the first frame outside PRIVARADebug becomes classMethodName,
            // without its type.
            var call = GetCallInfo(null);

            LogToServer(call.Method, level, logString, stackTrace);
        }

        /// <summary>
        /// Assert maps to Error, and any LogType not listed here stays Info.
        /// </summary>
        private LogLevel LogTypeToLogLevel(LogType type)
        {
            LogLevel level = LogLevel.Info;

            switch (type)
            {
                case LogType.Assert:
                case LogType.Error:
                    level = LogLevel.Error;
                    break;

                case LogType.Exception:
                    level = LogLevel.Exception;
                    break;

                case LogType.Log:
                    level = LogLevel.Debug;
                    break;

                case LogType.Warning:
                    level = LogLevel.Warning;
                    break;
            }

            return level;
        }

        #endregion Private Log Methods

        #region Editor Logger Methods

        /// <summary>
        /// Creates the editor logger the first time it is asked while the enabled setting is true,
        /// and reports whether one exists. LogToEditor calls it for every entry, so the setting is
        /// read on each call until a logger exists.
        /// </summary>
        private static bool TrySetupEditorLogger()
        {
            if (_editorLogger == null && PRIVARASettings.Get<bool>(KEY_EDITOR_LOGGER_ENABLED))
            {
                _editorLogger = new EditorLogger();
            }

            return _editorLogger != null;
        }

        /// <summary>
        /// Hands over this MonoBehaviour to run the draining coroutine, and HandleUnityLogs as the
        /// callback to restore after each editor write.
        /// </summary>
        private void EnableEditorLogger()
        {
            _editorLogger.EnableLogging(this, HandleUnityLogs);
        }

        private static void LogToEditor(string classMethodName, LogLevel level, string message, string stackTrace)
        {
            if (!TrySetupEditorLogger())
            {
                return;
            }

            var logEntry = new LogEntry
            {
                level           = level,
                classMethodName = classMethodName,
                message         = message,
                stackTrace      = stackTrace
            };

            // Entries that fail the level threshold or the filters are dropped here and never
            // queued.
            if (CanLogEntryOnEditor(logEntry))
            {
                _editorLogger.Log(logEntry);
            }
        }

        #endregion Editor Logger Methods

        #region Server Logger Methods

        /// <summary>
        /// Creates the server logger lazily under the same rule as TrySetupEditorLogger, keyed on
        /// the server enabled setting.
        /// </summary>
        private static bool TrySetupServerLogger()
        {
            if (_serverLogger == null && PRIVARASettings.Get<bool>(KEY_SERVER_LOGGER_ENABLED))
            {
                _serverLogger = new ServerLogger();
            }

            return _serverLogger != null;
        }

        private void EnableServerLogger()
        {
            _serverLogger.EnableLogging(this, providerName);
        }

        /// <summary>
        /// Shared by LogStackTrace and HandleUnityLogs, and creates the server logger on demand
        /// when its setting is on.
        /// </summary>
        private static void LogToServer(string classMethodName, LogLevel level, string message, string stackTrace)
        {
            if (!TrySetupServerLogger())
            {
                return;
            }

            var logEntry = new LogEntry
            {
                level = level,
                classMethodName = classMethodName,
                message = message,
                stackTrace = stackTrace
            };

            if (CanLogEntryOnServer(logEntry))
            {
                _serverLogger.Log(logEntry);
            }
        }

        #endregion Server Logger Methods

        #region UDP Server Logger Methods

        /// <summary>
        /// The host and port are read from settings only when the sender is created. A sender whose
        /// socket setup failed still counts as set up, and LogToUDPServer then skips it through
        /// IsConnected.
        /// </summary>
        private static bool TrySetupUDPServerLogger()
        {
            if (_udpSend == null && PRIVARASettings.Get<bool>(KEY_UDP_SERVER_LOGGER_ENABLED))
            {
                _udpSend = new UDPSend(PRIVARASettings.Get<string>(KEY_UDP_SERVER_IP), PRIVARASettings.Get<int>(KEY_UDP_SERVER_PORT));
            }

            return _udpSend != null;
        }

        /// <summary>
        /// Stores providerName in the sender and sends its first log set id request.
        /// </summary>
        private void EnableUDPServerLogger()
        {
            _udpSend.EnableLogging(providerName);
        }

        #endregion UDP Server Logger Methods

        #region Private Methods

        /// <summary>
        /// The setting is read on every call, so a change applies to the next entry. An entry gets
        /// a trace when its level is at or below the configured value in LogLevel's numeric order.
        /// </summary>
        private static bool CanGetStackTraceForServerLogging(LogLevel logLevel)
        {
            return PRIVARASettings.Get<LogLevel>(KEY_SERVER_LOGGER_MINIMUM_STACKTRACE_LOG_LEVEL) >= logLevel;
        }

        private static bool CanGetStackTraceForEditorLogging(LogLevel logLevel)
        {
            return PRIVARASettings.Get<LogLevel>(KEY_EDITOR_LOGGER_MINIMUM_STACKTRACE_LOG_LEVEL) >= logLevel;
        }

        /// <summary>
        /// Messages that contain "Skipped rendering" are kept off the server whatever their level,
        /// before the threshold and the filters are checked.
        /// </summary>
        private static bool CanLogEntryOnServer(LogEntry logEntry)
        {
            if (logEntry.message != null && logEntry.message.Contains("Skipped rendering"))
            {
                return false;
            }

            return (PRIVARASettings.Get<LogLevel>(KEY_SERVER_LOGGER_MINIMUM_LOG_LEVEL) >= logEntry.level) && HasPassedLogFiltering(logEntry);
        }

        private static bool CanLogEntryOnEditor(LogEntry logEntry)
        {
            return (PRIVARASettings.Get<LogLevel>(KEY_EDITOR_LOGGER_MINIMUM_LOG_LEVEL) >= logEntry.level) && HasPassedLogFiltering(logEntry);
        }

        /// <summary>
        /// With both lists empty, every entry passes. Otherwise an entry needs a positive match
        /// when positive filters exist, and no negative match. E.g. with positive {"Net"} and
        /// negative {"Ping"}, "Net up" passes, "Net Ping lost" fails and "Disk full" fails.
        /// </summary>
        private static bool HasPassedLogFiltering(LogEntry logEntry)
        {
            return
                (
                    PositiveLogFilters.Count == 0 || HasFilterInLogEntry(logEntry, PositiveLogFilters)
                ) &&
                (
                    NegativeLogFilters.Count == 0 || !HasFilterInLogEntry(logEntry, NegativeLogFilters)
                );
        }

        /// <summary>
        /// Tests the message and then classMethodName against each filter, and stops at the first
        /// hit.
        /// </summary>
        private static bool HasFilterInLogEntry(LogEntry logEntry, Collection<string> filters)
        {
            foreach (string filter in filters)
            {
                if (HasFilterInValue(logEntry.message, filter) ||
                    HasFilterInValue(logEntry.classMethodName, filter))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs a case-sensitive substring test. A null value never matches, and a filter that
        /// trims to an empty string matches any non-null value.
        /// </summary>
        private static bool HasFilterInValue(string value, string filter)
        {
            return (value != null) && value.Contains(filter.Trim());
        }

        #endregion Private Methods
    }
}
