/*
 * Carries one log record to the editor and server loggers; PRIVARADebug fills only level, caller
 * name, message and stack trace.
 */
namespace PRIVARA.Common.UnityLogger
{
    public class LogEntry
    {
        public int               logSetID;
        public LogLevel          level;
        public string            classMethodName;
        public string            message;
        public string            stackTrace;
        public int               sequence;
        public double            offsetFromStart;

        public LogEntry() {}
    }
}
