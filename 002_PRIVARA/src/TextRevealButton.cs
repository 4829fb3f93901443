/// <summary>
/// Pairs a UISprite with a ShouldBeHidden flag; contains no logic.
/// </summary>
public class TextRevealButton
{
    public UISprite Sprite;
    public bool ShouldBeHidden;
}
