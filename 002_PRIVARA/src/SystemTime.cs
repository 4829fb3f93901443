using UnityEngine;

/// <summary>
/// Allows actual time tracking, by using DateTime instead of Time.time. Not affected by Time.timeScale. 
/// </summary>
public static class SystemTime
{
    private static double _timeAtLaunch = time;

    /// <summary>
    /// Gets actual time.
    /// </summary>
    /// <value>Actual time.</value>
    public static double time
    {
        get
        {
            ulong rawTime = (ulong)System.DateTime.Now.Ticks;
            // Ticks are 100-nanosecond units, so scaling by 0.0000001 gives seconds: 25,000,000
            // ticks become 2.5 seconds.
            double preciseTime = rawTime * 0.0000001;
            return preciseTime;
        }
    }
    
    /// <summary>
    /// Gets the time passed since launch. 
    /// </summary>
    /// <value>The time since launch.</value>
    public static double timeSinceLaunch
    {
        get
        {
            // This is the difference of two readings, in seconds.
            return time - _timeAtLaunch;
        }
    }
}
