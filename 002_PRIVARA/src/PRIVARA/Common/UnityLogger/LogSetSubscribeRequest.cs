/*
 * Holds the details of a log set subscription. The constructor sets host to the machine's DNS
 * name, or to Unity's device model when that name is "localhost" in any letter case.
 */
using System;

namespace PRIVARA.Common.UnityLogger
{
    public class LogSetSubscribeRequest
    {
        public string            provider;
        public string            host;
        public string            version;
        public string            platform;
        public string            identity;

        public LogSetSubscribeRequest()
        {
            host = System.Net.Dns.GetHostName();

            if (host.Equals("localhost", StringComparison.InvariantCultureIgnoreCase))
            {
                host = UnityEngine.SystemInfo.deviceModel;
            }
        }
    }
}
