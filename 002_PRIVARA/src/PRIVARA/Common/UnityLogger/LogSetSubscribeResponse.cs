/*
 * Holds only a numeric log set id, in the shape of a response body.
 */
namespace PRIVARA.Common.UnityLogger
{
    public class LogSetSubscribeResponse
    {
        public int               logSetID;

        public LogSetSubscribeResponse() {}
    }
}
