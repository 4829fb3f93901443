// Plain stand-in for the Kontagent analytics service: nothing leaves the machine; each session
// start and stop, device report and custom event it is given is written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class KontagentBinding
{
    /// <summary>
    /// Only the key and the test flag reach the log: senderId and enableAcquisitionTracking are
    /// ignored, and no session with the Kontagent service is opened.
    /// </summary>
    public static void startSession(string apiKey, bool testMode, string senderId, bool enableAcquisitionTracking)
    {
        Record("startSession", string.Format("apiKey={0} testMode={1}", apiKey, testMode));
    }

    public static void stopSession()
    {
        Record("stopSession", string.Empty);
    }

    public static void changeMaxQueueSizeForSessionApiKey(int maxQueueSize, string apiKey)
    {
        Record("changeMaxQueueSize", maxQueueSize.ToString());
    }

    public static void enableDebug()
    {
        Record("enableDebug", string.Empty);
    }

    public static void disableDebug()
    {
        Record("disableDebug", string.Empty);
    }

    public static void sendDeviceInformation(Dictionary<string, string> optionalParams)
    {
        Record("sendDeviceInformation", Describe(optionalParams));
    }

    public static void customEvent(string eventName, Dictionary<string, string> optionalParams)
    {
        Record("customEvent " + eventName, Describe(optionalParams));
    }

    private static string Describe(Dictionary<string, string> optionalParams)
    {
        return string.Join(" ", optionalParams.Select(p => p.Key + "=" + p.Value));
    }

    private static void Record(string call, string details)
    {
        Debug.Log(string.Format("Kontagent: {0} {1}", call, details).TrimEnd());
    }
}
