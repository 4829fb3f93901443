/*
 * Produces current times with stopwatch resolution by adding elapsed ticks to a captured
 * DateTime.Now anchor, and re-captures the anchor once ten seconds have passed since it was taken.
 */
using System;
using System.Diagnostics;

namespace PRIVARA.Common.Helpers
{
    public class HiResDateTime
    {
        private static TimeSpan maxIdle = TimeSpan.FromSeconds(10);

        private static Stopwatch stopWatch = null;
        private static DateTime startTime;

        public static DateTime Now
        {
            get
            {
                // The anchor is refreshed only when Now is read, the first time any read finds it
                // more than ten seconds old.
                if (stopWatch == null || startTime.Add(maxIdle) < DateTime.Now)
                {
                    Reset();
                }

                return startTime.AddTicks(stopWatch.Elapsed.Ticks);
            }
        }

        private static void Reset()
        {
            startTime = DateTime.Now;
            stopWatch = Stopwatch.StartNew();
        }
    }
}
