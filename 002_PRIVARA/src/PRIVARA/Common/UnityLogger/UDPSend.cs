/*
 * Sends log entries as JSON text in UDP datagrams to a host and port, and tags each one with a log
 * set id that the server hands out. The constructor creates the socket and resolves the host.
 * EnableLogging stores the provider name and sends a RequestLogSetID message, whose numeric reply
 * arrives in an asynchronous callback. Log drops entries until that id is known: the first such
 * call resends the request, and the next such call closes the socket. After Dispose or that close,
 * IsConnected is false and Log only warns.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace PRIVARA.Common.UnityLogger
{
    internal class UDPSend : IDisposable
    {
        #region Private Types

        /// <summary>
        /// Newtonsoft's default settings serialize this as its integer value. RequestLogSetID asks
        /// for an id, and AddLogMessage carries an ordinary entry.
        /// </summary>
        public enum LogMessageType
        {
            RequestLogSetID,
            AddLogMessage
        }

        #endregion Private Types

        #region Private COnstants

        private const string REQUEST_LOG_SET_ID = "REQUESTLOGSETID";
        /// <summary>
        /// Passed to Socket.Close as the number of seconds to wait for queued data before closing.
        /// </summary>
        private const int SOCKET_CLOSE_TIMEOUT_SEC = 10;
        private const int SOCKET_RECEIVE_TIMEOUT_MS = 500;
        private const int SOCKET_SEND_TIMEOUT_MS = 500;

        #endregion Private COnstants

        #region Private Fields

        private string _udpServerIP;
        private int _udpServerPort;
        private Socket _sendSocket = null;
        private IPAddress _sendTo = null; // IP address of the machine to send to
        private EndPoint _sendEndPoint = null;
        private string _providerName;
        /// <summary>
        /// Zero means no id has arrived yet. The receive callback stores a reply only while this is
        /// still zero, so the first id received is kept.
        /// </summary>
        private int _logSetID = 0;
        /// <summary>
        /// Set by the first Log call that finds no id; the next call that still finds no id closes
        /// the connection.
        /// </summary>
        private bool _hasRetriedLogSetID = false;

        #endregion Private Fields

        #region Public Constructors

        public UDPSend(string udpServerIP, int udpServerPort)
        {
            try
            {
                CreateSocket(udpServerIP, udpServerPort);
            }
            catch (SocketException)
            {
                Debug.Log("Failed to connect to the UDP Logger Service.");
                _sendSocket.Close();
                _sendSocket = null;
                    IsConnected = false;
            }
        }

        /// <summary>
        /// One shape serves both message types. An id request leaves every field except
        /// logMessageType at null or zero.
        /// </summary>
        public class PRIVARALogMessage
        {
            public LogMessageType logMessageType;
            public int logSetID;
            public string loggerIdentity;
            public string classMethodName;
            public int level;
            public string message;
            public string stackTrace;
            public string args;

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        #endregion Public Constructors

        #region Properties

        /// <summary>
        /// Becomes true once the socket exists and the host resolves. UDP has no handshake, so this
        /// does not mean the server is reachable.
        /// </summary>
        public bool IsConnected { get; private set; }
        /// <summary>
        /// Set from the receive callback once a numeric reply has been parsed.
        /// </summary>
        public bool HasLogSetId { get; private set; }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Uses the first address DNS returns for the host. It also stores the host and port, which
        /// the send retry in Log reuses.
        /// </summary>
        private void CreateSocket(string udpServerIP, int udpServerPort)
        {
            _udpServerIP = udpServerIP;
            _udpServerPort = udpServerPort;

            _sendSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            _sendSocket.ReceiveTimeout = SOCKET_RECEIVE_TIMEOUT_MS;
            _sendSocket.SendTimeout = SOCKET_SEND_TIMEOUT_MS;

            _sendTo = Dns.GetHostAddresses(udpServerIP)[0];
            _sendEndPoint = new IPEndPoint(_sendTo, udpServerPort);

            IsConnected = true;
        }

        #endregion Private Methods

        #region Public Methods

        public void Log(string classMethodName, LogLevel level, string message, string stackTrace)
        {
            if (!IsConnected)
            {
                Debug.LogWarning("You are trying to create a log after destroying the object. The log will be lost.");
                return;
            }

            // Each entry is discarded until the id arrives. E.g. a server that never replies sees
            // the request from EnableLogging, then a second request on the first Log call. On the
            // second Log call the socket is closed, after which GetLogSetID returns at once
            // because IsConnected is false.
            if (!HasLogSetId)
            {
                if (_hasRetriedLogSetID)
                {
                    Debug.LogWarning("PRIVARADebug cannot get a LogSetID. Closing connection and exiting...");
                    IsConnected = false;
                    _sendSocket.Close(SOCKET_CLOSE_TIMEOUT_SEC);
                }

                _hasRetriedLogSetID = true;

                GetLogSetID();
                return;
            }
            
            var messageBody = new PRIVARALogMessage();
            messageBody.logMessageType = LogMessageType.AddLogMessage;
            messageBody.logSetID = _logSetID;
            messageBody.loggerIdentity = _providerName;
            messageBody.classMethodName = classMethodName;
            // The level goes through a byte cast, so the enum's numeric value is sent cut down to
            // one byte.
            messageBody.level = (byte)level;
            messageBody.message = message;
            messageBody.stackTrace = stackTrace;
            messageBody.args = string.Empty;

            byte[] byteValue;

            try
            {
                // ASCII encoding replaces any non-ASCII character with '?', so such text arrives
                // altered.
                byteValue = Encoding.ASCII.GetBytes(messageBody.ToJson());
            }
            catch (InvalidCastException ex)
            {
                Debug.LogWarning("Failed to convert to JSON! Need to check this out.");
                Debug.Log(ex.ToString());

                Debug.Log(string.Format("logMessageType: \"{0}\"", messageBody.logMessageType));
                Debug.Log(string.Format("messageBody.args: \"{0}\"", messageBody.args));
                Debug.Log(string.Format("messageBody.classMethodName: \"{0}\"", messageBody.classMethodName));
                Debug.Log(string.Format("messageBody.level: \"{0}\"", messageBody.level));
                Debug.Log(string.Format("messageBody.loggerIdentity: \"{0}\"", messageBody.loggerIdentity));
                Debug.Log(string.Format("messageBody.logSetID: \"{0}\"", messageBody.logSetID));
                Debug.Log(string.Format("messageBody.message: \"{0}\"", messageBody.message));
                Debug.Log(string.Format("messageBody.stackTrace: \"{0}\"", messageBody.stackTrace));

                return;
            }

            
            try
            {
                _sendSocket.SendTo(byteValue, 0, byteValue.Length, SocketFlags.None, _sendEndPoint);
            }
            catch (SocketException)
            {
                // On a send error, if the socket reports it is not connected, a new socket is
                // built from the stored host and port and the datagram is sent once more. The log
                // set id and provider name carry over.
                if (IsConnected && !_sendSocket.Connected)
                {
                    Debug.Log("UDP Connection lost. Restoring Connection...");
                    CreateSocket(_udpServerIP, _udpServerPort);
                    _sendSocket.SendTo(byteValue, 0, byteValue.Length, SocketFlags.None, _sendEndPoint);
                }
            }
        }

        /// <summary>
        /// Sets the loggerIdentity used for later entries and sends the first id request.
        /// </summary>
        public void EnableLogging(string providerName)
        {
            _providerName = providerName;
            GetLogSetID();
        }

        private void GetLogSetID()
        {
            if (!IsConnected)
            {
                Debug.Log("Failed to connect to the UDP Logger Service. The Logger cannot be enabled.");
                return;
            }

            var messageBody = new PRIVARALogMessage();
            messageBody.logMessageType = LogMessageType.RequestLogSetID;

            byte[] byteValue = Encoding.ASCII.GetBytes(messageBody.ToJson());
            _sendSocket.SendTo(byteValue, SocketFlags.None, _sendEndPoint);

            // Async receive of the log set id is important because the UDP server can be offline and this will not lock
            // the thread for more than the socket timeout.
            byte[] logSetIDBuffer = new byte[20];
            // Capturing the socket makes the callback end the receive on the socket that began it,
            // even if CreateSocket replaces _sendSocket or Dispose clears it in the meantime.
            // Twenty bytes hold any decimal int as text.
            var receiveSocket = _sendSocket;
            _sendSocket.BeginReceiveFrom(logSetIDBuffer, 0, logSetIDBuffer.Length, SocketFlags.None, ref _sendEndPoint, ar =>
            {
                try
                {
                    // E.g. a reply of the ASCII text "42" gives a received count of 2 and an id of
                    // 42. A non-numeric reply leaves HasLogSetId false.
                    int received = receiveSocket.EndReceiveFrom(ar, ref _sendEndPoint);
                    int logSetID;

                    // The id is marked present only after a reply has been received and parsed.
                    if (received > 0 && int.TryParse(Encoding.ASCII.GetString(logSetIDBuffer, 0, received), out logSetID))
                    {
                        // A later reply leaves the stored id unchanged but still marks the id as
                        // present.
                        if (_logSetID == 0)
                        {
                            _logSetID = logSetID;
                        }

                        HasLogSetId = true;
                    }
                }
                catch (SocketException)
                {
                    Debug.Log("Failed to receive a log set id from the UDP Logger Service.");
                }
                catch (ObjectDisposedException)
                {
                    // The socket was closed while the receive was pending.
                }
            }, null);
        }

        public void Dispose()
        {
            // Cleared first so that Log calls made afterwards warn and return instead of touching
            // the socket.
            IsConnected = false;

            if (_sendSocket != null)
            {
                _sendSocket.Close(SOCKET_CLOSE_TIMEOUT_SEC);
                _sendSocket = null;
            }
        }

        #endregion Public Methods
    }
}
