using UnityEngine;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Tweens the colour for the Light component on the selected object.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Light Colour")]
[HutongGames.PlayMaker.Tooltip("Tween light colour ")]
public class TweenLightColourAction : HutongGames.PlayMaker.FsmStateAction
{
    [HutongGames.PlayMaker.Tooltip("The Light GameObject to change its colour.")]
    [HutongGames.PlayMaker.RequiredField]
    public Light light;
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("The light colour.")]
    public Color colour;
    [HutongGames.PlayMaker.Tooltip("The light duration. 0 means infinite")]
    [HutongGames.PlayMaker.RequiredField]
    public HutongGames.PlayMaker.FsmFloat durationInSeconds;
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("Wave type.")]
    public ValueFromWave.WaveType waveType;
    
    private float elapsedTimeInSeconds;
    /// <summary>
    /// Colour captured on entry, used as the wave start and restored at the end.
    /// </summary>
    private Color _previousColour;
    
    /// <summary>
    /// light and colour are kept through Reset; only the timing is cleared.
    /// </summary>
    public override void Reset()
    {
        this.durationInSeconds = 1.0f;
        this.elapsedTimeInSeconds = 0.0f;
    }

    /// <summary>
    /// Sets the initial values
    /// </summary>
    public override void OnEnter()
	{
		this.elapsedTimeInSeconds = 0.0f;

		// Returning here skips the capture, yet OnUpdate still uses the light.
		if (light == null)
		{
			return;
		}

        this._previousColour = this.light.color;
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
            this.light.color = colour;
            Finish();
            return;
        }

        // Finish operation when the desired duration completes.
        if (elapsedTimeInSeconds >= durationInSeconds.Value)
        {
            // Revert back to the initial colour
            this.light.color = _previousColour;

            Finish();
            return;
        }

        // Update the colour from the selected wave between the initial colour and target colour.
        float r = ValueFromWave.GetValue(
            waveType,
            elapsedTimeInSeconds,
            durationInSeconds.Value,
            _previousColour.r,
            colour.r);
        float g = ValueFromWave.GetValue(
            waveType,
            elapsedTimeInSeconds, 
            durationInSeconds.Value, 
            _previousColour.g, 
            colour.g);
        float b = ValueFromWave.GetValue(
            waveType,
            elapsedTimeInSeconds, 
            durationInSeconds.Value, 
            _previousColour.b, 
            colour.b);

        // A new Color gets alpha 1, so the light's own alpha is not kept.
        this.light.color =
            new Color (r, g, b);
    }
}
