/*
 * An empty response type that has only a parameterless constructor.
 */
namespace PRIVARA.Common.UnityLogger
{
    public class LogSetUpdateResponse
    {
        public LogSetUpdateResponse() {}
    }
}
