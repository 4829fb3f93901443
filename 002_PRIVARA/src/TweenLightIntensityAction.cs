using UnityEngine;
using PRIVARA.Common.UnityLogger;
using System.Linq;

/// <summary>
/// Tweens the intensity for the Light component on the selected object.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Light Intensity")]
[HutongGames.PlayMaker.Tooltip("Tween light intensity ")]
public class TweenLightIntensityAction : HutongGames.PlayMaker.FsmStateAction
{
	[HutongGames.PlayMaker.RequiredField]
	[HutongGames.PlayMaker.Tooltip("The Light GameObject to change its intensity.")]
	public Light light;
    [HutongGames.PlayMaker.Tooltip("The light intensity.")]
    [HutongGames.PlayMaker.RequiredField]
    public HutongGames.PlayMaker.FsmFloat intensity;
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("The intensity duration.")]
    public HutongGames.PlayMaker.FsmFloat duration;
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("Wave type.")]
    public ValueFromWave.WaveType waveType;
    
    private float elapsedTimeInSeconds;
    /// <summary>
    /// Intensity captured on entry, used as the wave start and restored at the end.
    /// </summary>
    private float _previousIntensity;
    
    public override void Reset()
    {
        this.duration = 1.0f;
        this.elapsedTimeInSeconds = 0.0f;
    }

    /// <summary>
    /// Sets the initial values
    /// </summary>
    public override void OnEnter()
	{
		this.elapsedTimeInSeconds = 0.0f;

		// Leaving early skips the capture while OnUpdate still uses the light.
		if (light == null)
		{
			return;
		}

		this._previousIntensity = this.light.intensity;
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
        if (duration.Value == 0f)
        {
            this.light.intensity = intensity.Value;
            Finish();
            return;
        }

        // Finish operation when the desired duration completes.
        if (elapsedTimeInSeconds >= duration.Value)
        {
            // Revert back to the initial intensity
            this.light.intensity = _previousIntensity;

            Finish();
            return;
        }

        // Update the intensity from the selected wave between the initial intensity and target intensity.
        this.light.intensity = 
            ValueFromWave.GetValue(
            waveType,
            this.elapsedTimeInSeconds,
            duration.Value, 
            _previousIntensity, 
            intensity.Value);
    }
}
