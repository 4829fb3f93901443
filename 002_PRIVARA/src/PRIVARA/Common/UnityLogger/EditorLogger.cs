/*
 * Queues log entries and writes them to Unity's console from a coroutine, so output appears on the
 * coroutine's schedule rather than when the entry is logged. EnableLogging stores the callback to
 * restore and starts the loop on a MonoBehaviour that the caller supplies. Until EnableLogging
 * runs, entries only pile up in the queue. Each pass empties the whole queue, then waits for a
 * period read from settings. Each write unregisters Unity's log callback and then registers it
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

namespace PRIVARA.Common.UnityLogger
{
    public class EditorLogger
    {
        private const string KEY_COROUTINE_SLEEP_VALUE = "K9EditorLoggerCoroutineSleepSeconds";

        private readonly Queue<LogEntry> _logs = new Queue<LogEntry>();

        /// <summary>
        /// Stays null until EnableLogging runs; while it is null, writes leave Unity's callback
        /// registration alone.
        /// </summary>
        private Application.LogCallback _currentLogCallback = null;

        public EditorLogger()
        {

        }

        #region Public Methods

        /// <summary>
        /// The coroutine belongs to coroutinesExecuter and stops when that component's object is
        /// destroyed or deactivated.
        /// </summary>
        public void EnableLogging(MonoBehaviour coroutinesExecuter, Application.LogCallback currentLogCallback)
        {
            _currentLogCallback = currentLogCallback;

            coroutinesExecuter.StartCoroutine(ProcessLogs());
        }

        public void Log(LogEntry logEntry)
        {
            if (logEntry != null)
            {
                _logs.Enqueue(logEntry);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private IEnumerator ProcessLogs()
        {
            while (true)
            {
                ProcessPendingLogs();

                // The delay is read from settings on every pass, so a changed value takes effect
                // after the current wait.
                yield return new WaitForSeconds(PRIVARASettings.Get<float>(KEY_COROUTINE_SLEEP_VALUE));
            }
        }

        private void ProcessPendingLogs()
        {
            while (_logs.Count > 0)
            {
                var logEntry = _logs.Dequeue();

                ProcessEditorLog(logEntry);
            }
        }

        private void ProcessEditorLog(LogEntry logEntry)
        {
            //In order to prevent a infinite loop not to call the HandleUnityLog method because we are writing on Debug.Log
            if (_currentLogCallback != null)
            {
                Application.RegisterLogCallback(null);
            }

            string editorLogMessage = GetEditorLogMessage(logEntry);

            // A level that matches none of these cases writes nothing, but the callback is still
            // restored below.
            switch (logEntry.level)
            {
                case LogLevel.Info:
                case LogLevel.Debug:
                    Debug.Log(editorLogMessage);
                    break;

                case LogLevel.Exception:
                case LogLevel.Error:
                    Debug.LogError(editorLogMessage);
                    break;

                case LogLevel.Warning:
                    Debug.LogWarning(editorLogMessage);
                    break;
            }

            if (_currentLogCallback != null)
            {
                Application.RegisterLogCallback(_currentLogCallback);
            }
        }

        /// <summary>
        /// E.g. an Exception entry from "A.B" with message "boom" and no trace gives "EXCEPTION:
        /// A.B - boom" and a blank line; a trace adds its text and another blank line.
        /// </summary>
        private string GetEditorLogMessage(LogEntry logEntry)
        {
            var stringBuilder = new StringBuilder();

            if (logEntry.level == LogLevel.Exception)
            {
                stringBuilder.Append("EXCEPTION: ");
            }

            stringBuilder.AppendFormat("{0} - {1}", logEntry.classMethodName, logEntry.message);
            stringBuilder.AppendLine();
            stringBuilder.AppendLine();

            if (!string.IsNullOrEmpty(logEntry.stackTrace))
            {
                stringBuilder.AppendLine(logEntry.stackTrace);
                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        #endregion Private Methods
    }
}
