/*
 * Collects log entries in a queue and sends each one as JSON to a log server from a background
 * thread. EnableLogging starts a coroutine that subscribes to the server to get a log set ID, and
 * only on success starts the worker thread with that ID. Log stamps each entry, enqueues it and
 * signals an event. The worker wakes on that signal, drains up to 100 entries and posts them.
 * Dispose stops the loop, wakes the worker and waits for it to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HTTP;
using Newtonsoft.Json;
using PRIVARA.Common.HTTP;
using PRIVARA.Common.K9HTTP;
using PRIVARA.Common.UnitySettings;
using UnityEngine;
using System.Threading;

namespace PRIVARA.Common.UnityLogger
{
    public class ServerLogger : IDisposable
    {
        /// <summary>
        /// Most entries sent per wake-up; any left over wait for the next signal, which comes from
        /// a later Log call or from Dispose.
        /// </summary>
        public const int MAXIMUM_QUEUE_LENGTH = 100;
        /// <summary>
        /// In debug builds, Dispose discards the queue if it holds more than this many entries, so
        /// quitting does not wait on sending them.
        /// </summary>
        public const int CLEAR_ON_QUIT_QUEUE_LENGTH = 100;

        private const int THREAD_SLEEP_TIME_MILLISECONDS = 10;

        private const string SUBSCRIBE_PATH = "api/log/subscribe";
        private const string CREATE_PATH = "api/log/entry";
        private const string UPDATE_PATH = "api/log/update";
        private const string KEY_HOST = "K9ServerLoggerHost";

        private int _logSetID;

        /// <summary>
        /// Shared by the thread calling Log and the worker; ProcessPendingLogs also locks SyncRoot
        /// so the empty check and the dequeue happen together.
        /// </summary>
        private readonly Queue _logs = Queue.Synchronized(new Queue());

        /// <summary>
        /// Manual reset: the worker resets it itself after waking, so one Set wakes it once.
        /// </summary>
        private readonly ManualResetEvent _pendingServerLogs = new ManualResetEvent(false);
        /// <summary>
        /// Written by the main thread and read by the worker loop. It starts true, so entries queue
        /// up before subscription finishes.
        /// </summary>
        private volatile bool _isProcessingLogs = true;
        private Thread _backgroundWorker;

        private string _providerName;

        private bool _isDisposed;

        private MonoBehaviour _coroutinesExecuter;

        public ServerLogger()
        {

        }

        /// <summary>
        /// Static, so every instance shares one counter; the first entry gets 0.
        /// </summary>
        private static int CurrentSequenceNumber = 0;

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The steps run in this order: clearing the flag ends the worker loop after its current
        /// pass, Set wakes a worker blocked in WaitOne, and Join then waits for that final batch.
        /// If subscription never succeeded, no thread exists and nothing is joined.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _isProcessingLogs = false;

                    if (_backgroundWorker != null)
                    {
                        if (Debug.isDebugBuild)
                        {
                            if (_logs.Count > CLEAR_ON_QUIT_QUEUE_LENGTH)
                            {
                                // We've already tried to send the logs and could not. Don't freeze up on editor quit
                                _logs.Clear();
                            }
                        }

                        _pendingServerLogs.Set();
                        _backgroundWorker.Join();
                        _backgroundWorker = null;
                    }
                }

                _isDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Subscription runs as a coroutine on the given MonoBehaviour, so it completes
        /// asynchronously; the worker thread starts only once the server returns an ID.
        /// </summary>
        public void EnableLogging(MonoBehaviour coroutinesExecuter, string providerName)
        {
            _providerName = providerName;

            _coroutinesExecuter = coroutinesExecuter;
            coroutinesExecuter.StartCoroutine(SubscribeToLogServer());
        }

        public void UpdateLogSet(string Identity)
        {
            UpdateLogSetDetails(Identity);
        }

        public void Log(LogEntry logEntry)
        {
            if (logEntry != null && _isProcessingLogs)
            {
                logEntry.sequence = CurrentSequenceNumber++;
                logEntry.offsetFromStart = Time.realtimeSinceStartup;
                _logs.Enqueue(logEntry);
                _pendingServerLogs.Set();
            }
        }

        private string GetVersion()
        {
            var versionTextAsset = Resources.Load("version") as TextAsset;
            if (versionTextAsset != null && !String.IsNullOrEmpty(versionTextAsset.text))
            {
                // Keeps the text before the first 'D', e.g. "1.2.3D45" gives "1.2.3"; text without
                // 'D' is returned whole.
                return versionTextAsset.text.Split('D')[0];
            }

            UnityEngine.Debug.LogError("K9ServerLogger.GetVersion - Logger was not able to obtain a version number");
            return "-1";
        }

        private IEnumerator SubscribeToLogServer()
        {
            var logSubscribeData = new LogSetSubscribeRequest
            {
                provider = _providerName,
                version = GetVersion(),
                platform = Application.platform.ToString(),
                identity = string.Empty
            };

            string serverHost = PRIVARASettings.Get<string>(KEY_HOST);
            string subscribeUrl = serverHost + SUBSCRIBE_PATH;

            UnityEngine.Debug.Log(string.Format("K9ServerLogger.SubscribeToLogServer - Subscribing to Log Server. Url={0}", subscribeUrl));

            var request = new JSONRequest<LogSetSubscribeResponse>();
            yield return _coroutinesExecuter.StartCoroutine(request.Send(logSubscribeData, subscribeUrl));

            // On failure, no worker is started and the flag is cleared, so later Log calls drop
            // their entries.
            if (request.Result == null)
            {
                _isProcessingLogs = false;
                _logs.Clear();
                UnityEngine.Debug.LogError("K9ServerLogger.SubscribeToLogServer - Logger was not able to obtain a log set ID.");
                yield break;
            }

            _logSetID = request.Result.logSetID;

            PRIVARADebug.Log("K9ServerLogger.SubscribeToLogServer",
                LogLevel.Info,
                string.Format("Successfully Subscribed to Log Server. ServerHost={0}, Operating System = {1}, LogSetID={2}",
                    serverHost,
                    UnityEngine.SystemInfo.operatingSystem,
                    _logSetID));

            // The ID is passed as the thread start argument and unboxed in ProccessLogs.
            _backgroundWorker = new Thread(ProccessLogs);
            _backgroundWorker.Start(_logSetID);
        }

        private void UpdateLogSetDetails(string Identity)
        {
            var logSetUpdateObject = new LogSetUpdateRequest
            {
                logSetID = _logSetID,
                identity = Identity
            };

            // Uses the current _logSetID, which is still 0 if subscription has not completed.
            UnityEngine.Debug.Log(string.Format("ServerLogger.UpdateLogSetDetails - Updating LogSetID: {0} with identity: {1}", _logSetID, Identity));

            string LogSubscriberURL = PRIVARASettings.Get<string>(KEY_HOST) + UPDATE_PATH;

            HTTPClient.Put(LogSubscriberURL, logSetUpdateObject);

        }

        private void ProccessLogs(object logSetIdObject)
        {
            int logSetId = (int)logSetIdObject;

            while (_isProcessingLogs)
            {
                _pendingServerLogs.WaitOne();

                // Resetting before processing means a Log call made during ProcessPendingLogs sets
                // the event again, so the loop runs another pass.
                _pendingServerLogs.Reset();

                ProcessPendingLogs(logSetId);
            }
        }

        private void ProcessPendingLogs(int logSetId)
        {
            // Snapshot of the count, capped at 100; entries added after this wait for the next
            // pass.
            int logsToProcess = (_logs.Count >= MAXIMUM_QUEUE_LENGTH) ? MAXIMUM_QUEUE_LENGTH : _logs.Count;

            for (int i = 0; i < logsToProcess; i++)
            {
                LogEntry currentLog;
                lock (_logs.SyncRoot)
                {
                    // The queue may have been cleared since the count was taken.
                    if (_logs.Count == 0)
                    {
                        break;
                    }
                    currentLog = _logs.Dequeue() as LogEntry;
                }
                currentLog.logSetID = logSetId;
                ProcessLogEntry(currentLog);
            }
        }

        private void ProcessLogEntry(LogEntry logEntry)
        {
            // Entries whose message contains "Skipped rendering" are dropped without being sent.
            if (logEntry.message.Contains("Skipped rendering"))
            {
                return;
            }

            // The host is read from settings again for each entry rather than cached.
            string URL = PRIVARASettings.Get<string>(KEY_HOST) + CREATE_PATH;

            var request = new Request("POST", URL);

            request.headers.Add("Content-Type", "application/json");
            request.Text = JsonConvert.SerializeObject(logEntry);
            request.Send();
        }
    }
}
