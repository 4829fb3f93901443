/*
 * Pairs an existing log set id with a new identity string.
 */
namespace PRIVARA.Common.UnityLogger
{
    public class LogSetUpdateRequest
    {
        public int               logSetID;
        public string            identity;

        public LogSetUpdateRequest() {}
    }
}
