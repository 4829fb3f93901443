/*
 * Holds the file name, line number and method name of one stack frame, as GetCallInfo fills it.
 */
namespace PRIVARA.Common.UnityLogger
{
    public class LogCallInfo
    {
        public string Filename { get; set; }
        public int Line { get; set; }
        public string Method { get; set; }

        public LogCallInfo() {}
    }
}
