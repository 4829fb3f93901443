using UnityEngine;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Tweens the angle for the Light component on the selected object.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Spot Light Angle")]
[HutongGames.PlayMaker.Tooltip("Tween spot light angle ")]
public class TweenLightAngleAction : HutongGames.PlayMaker.FsmStateAction
{
	
	/// <summary>
	/// Checked for null in OnEnter, but OnUpdate still uses it.
	/// </summary>
	[HutongGames.PlayMaker.Tooltip("The Light GameObject to change its angle.")]
	[HutongGames.PlayMaker.RequiredField]
	public Light light;
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("The light angle.")]
    public HutongGames.PlayMaker.FsmFloat angleInDegrees;
    [HutongGames.PlayMaker.Tooltip("The angle duration.")]
    [HutongGames.PlayMaker.RequiredField]
    public HutongGames.PlayMaker.FsmFloat durationInSeconds;
    [HutongGames.PlayMaker.Tooltip("Wave type.")]
    [HutongGames.PlayMaker.RequiredField]
    public ValueFromWave.WaveType waveType;
    
    private float elapsedTimeInSeconds;
    /// <summary>
    /// Angle captured on entry; the wave starts from it and the light returns to it at the end.
    /// </summary>
    private float _previousAngle;
    
    public override void Reset()
    {
        this.light = null;
        this.durationInSeconds = 1.0f;
        this.elapsedTimeInSeconds = 0.0f;
    }

    /// <summary>
    /// Sets the initial values
    /// </summary>
    public override void OnEnter()
	{
		// Returning early skips the capture but not the updates; with a null light OnUpdate fails.
		if (light == null)
		{
			PRIVARADebug.Log("TweenLightAngleAction", LogLevel.Warning, "LightSource is null");
			return;
		}

		this.elapsedTimeInSeconds = 0.0f;
		this._previousAngle = this.light.spotAngle;
    }

    /// <summary>
    /// Frame per frame update
    /// </summary>
    public override void OnUpdate()
    {
        elapsedTimeInSeconds += Time.deltaTime;
        UpdateValueAndCheckReady();
    }

    private void UpdateValueAndCheckReady()
    {
        // If the desired duration is 0 then change the value and finish.
        if (durationInSeconds.Value == 0f)
        {
            this.light.spotAngle = angleInDegrees.Value;
            Finish();
            return;
        }

        // Finish operation when the desired duration completes.
        if (elapsedTimeInSeconds >= durationInSeconds.Value)
        {
            // Revert back to the initial angle
            this.light.spotAngle = _previousAngle;
            Finish();
            return;
        }

        // Update the angle from the selected wave between the initial angle and target angle.
        this.light.spotAngle = ValueFromWave.GetValue(
            waveType,
            elapsedTimeInSeconds, 
            durationInSeconds.Value, 
            _previousAngle, 
            angleInDegrees.Value);
    }
}
