/// <summary>
/// Three binding directions numbered 0 to 2; TwoWay is the default zero value.
/// </summary>
public enum NguiBindingDirection
{
    TwoWay,
    ModelToViewOnly,
    ViewToModelOnly,
}
