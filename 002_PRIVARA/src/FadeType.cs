/// <summary>
/// FadeIn is 0 and so the value of an unset field.
/// </summary>
public enum FadeType
{
    //PUBLIC ENUM
    /// <summary>
    /// Fade in is increasing the opacity of the panel towards 1.0f
    /// </summary>
    FadeIn,

    /// <summary>
    /// Fade out is decreaseing the opacity of the panel towards 0.0f
    /// </summary>
    FadeOut
}
