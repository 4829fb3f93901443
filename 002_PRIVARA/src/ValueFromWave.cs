using System;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

/// <summary>
/// Contains the information to be able to fade effects between 
/// a current value to a target value with a motion wave.
/// </summary>
public static class ValueFromWave
{
    public enum WaveType
    {
        Sine,
        Triangle,
        Linear,
        Curve
    }

    /// <summary>
    /// Uses maxPoint 0.5, so a Curve wave peaks halfway through.
    /// </summary>
    public static float GetValue(WaveType waveType, float elapsedTimeInSeconds, float duration, float previousValue, float targetValue)
    {
        return GetValue(waveType, elapsedTimeInSeconds, duration, previousValue, targetValue, maxPoint);
    }

    /// <summary>
    /// maxXPoint is read only by the Curve wave. An unlisted wave type returns the target.
    /// </summary>
    public static float GetValue(WaveType waveType, float elapsedTimeInSeconds, float duration, float previousValue, float targetValue, float maxXPoint)
    {
        switch (waveType)
        {
            case WaveType.Linear:
                return GetValueFromLinearWave(elapsedTimeInSeconds, duration, previousValue, targetValue);
            case WaveType.Sine:
                return GetValueFromSineWave(elapsedTimeInSeconds, duration, previousValue, targetValue);
            case WaveType.Triangle:
                return GetValueFromTriangleWave(elapsedTimeInSeconds, duration, previousValue, targetValue);
            case WaveType.Curve:
                return GetValueFromCurveWave(elapsedTimeInSeconds, duration, previousValue, targetValue, maxXPoint);
        }
        return targetValue;
    }

    /// <summary>
    /// Fraction of the duration where the Curve wave peaks; at 0.5 the rise and fall are equal.
    /// </summary>
    public const float maxPoint = 0.5f;

    #region MidDuration

    private static float GetMidDuration(float duration)
    {
        return duration / 2;
    }

    #endregion

    #region Triangle Wave

    /// <summary>
    /// Slope that reaches the full change at the midpoint. From 0 to 10 over 2 seconds it gives 10
    /// per second.
    /// </summary>
    private static float GetTriangleMultiplier(float previousValue, float targetValue, float duration)
    {
        float deltaChange = 0.0f;

        // Get the magnitude of the change between the 2.
        deltaChange = targetValue - previousValue;

        // Divide by time to get the speed of the change per second in tween. Multiply by 2 for mid-point switch
        if (duration > 0)
        {
            return (deltaChange / duration) * 2;
        }
        // For duration 0 or less a slope of 1 is returned in place of a division.
        return 1.0f;
    }

    /// <summary>
    /// Rises from the start to the target at half time and falls back by the end. From 0 to 10 over
    /// 2 s, t 0.5 gives 5, t 1 gives 10, t 1.5 gives 5.
    /// </summary>
    private static float GetValueFromTriangleWave(float elapsedTimeInSeconds, float duration, float previousValue, float targetValue)
    {
        // Get the speed of the change (triangle)
        float triangleMultiplier = GetTriangleMultiplier(previousValue, targetValue, duration);
        float midDuration = GetMidDuration(duration);

        // Positive or negative ramping depending on where the total elapsed time lies compared to its midpoint time.
        if (elapsedTimeInSeconds < midDuration)
        {
            return previousValue + triangleMultiplier * elapsedTimeInSeconds;
        }
        else
        {
            return previousValue + triangleMultiplier * (duration - elapsedTimeInSeconds);
        }
    }

    #endregion

    #region Sine Wave

    /// <summary>
    /// GetValueFromSineWave doesn't call this; the sine value comes from CurveWave.
    /// </summary>
    private static float GetSineMultiplier(float previousValue, float targetValue, float duration)
    {
        float deltaChange = 0.0f;

        // Get the magnitude of the change between the 2.
        deltaChange = targetValue - previousValue;

        // Divide by time to get the speed of the change per second in tween. Multiply by 2 for mid-point switch
        if (duration > 0)
        {
            return (deltaChange / duration) * 2;
        }
        return 1.0f;
    }

    /// <summary>
    /// Gives previous + sin(pi t) × (target − previous): start, target at half time, start at the
    /// end. From 0 to 10, t 0.5 gives 10.
    /// </summary>
    private static float GetValueFromSineWave(float elapsedTimeInSeconds, float duration, float previousValue, float targetValue)
    {
        // Normalize time for sine wave.
        float sineMultiplier = elapsedTimeInSeconds / duration;

        return CurveWave(sineMultiplier, previousValue, targetValue);
    }

    #endregion

    #region Linear Wave

    private static float GetLinearMultiplier(float previousValue, float targetValue, float duration)
    {
        float deltaChange = 0.0f;

        // Get the magnitude of the change between the 2.
        deltaChange = targetValue - previousValue;

        // Divide by time to get the speed of the change per second in tween.
        if (duration > 0)
        {
            return deltaChange / duration;
        }
        return 1.0f;
    }

    /// <summary>
    /// Straight ramp that reaches the target when elapsed equals the duration; it goes past the
    /// target if elapsed runs longer.
    /// </summary>
    private static float GetValueFromLinearWave(float elapsedTimeInSeconds, float duration, float previousValue, float targetValue)
    {
        // Get the speed of the change (linear)
        float linearMultiplier = GetLinearMultiplier(previousValue, targetValue, duration);

        return previousValue + linearMultiplier * elapsedTimeInSeconds;
    }
    #endregion

    #region Curve

    /// <summary>
    /// Bends time so the sine peak lands at maxPoint, not always at half time.
    /// </summary>
    private static float GetValueFromCurveWave(float elapsedTimeInSeconds, float duration, float previousValue, float targetValue, float maxPoint)
    {
        // Percentage of interpolation complete.
        float percentage = elapsedTimeInSeconds / duration;
        // Complete one full curve with a rise and fall.
        var elapsedTimeQuarterModified = 1.0f;
        // Fit into an X period that fits between.
        if (percentage <= maxPoint)
        {
            // Before the peak, percentage 0..maxPoint maps to 0..0.5. With maxPoint 0.25,
            // percentage 0.125 gives 0.25.
            elapsedTimeQuarterModified = (percentage * 1.0f) / (maxPoint * 2);
        }
        else
        {
            // Range example 0.5f->1.0f
            float percentageModifiedForRemainingDuration = maxPoint - (1.0f - maxPoint);
            // Range example 0.5f
            float remainingDuration = (1.0f - maxPoint) * 2; 
            // Range example 0.0f->1.0f
            elapsedTimeQuarterModified = (percentage - percentageModifiedForRemainingDuration) / remainingDuration;
        }

        // Argument order as in the sine wave: the result is previous at 0 and 1 and the target at
        // 0.5.
        return CurveWave(elapsedTimeQuarterModified, previousValue, targetValue);
    }

    #endregion

    /// <summary>
    /// Returns the first value + sin(pi × time) × (second − first): the first value at time 0 and
    /// 1, the second at 0.5.
    /// </summary>
    private static float CurveWave(float time, float previousValue, float targetValue)
    {
        // Normalize time for sine wave.
        double beginTime = 2 * Math.PI * time * 0.5;
        double value = Math.Sin(beginTime);
        return previousValue + (float)(value * (targetValue - previousValue));
    }
}
