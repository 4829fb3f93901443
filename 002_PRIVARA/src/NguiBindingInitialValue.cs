/// <summary>
/// Two initial-value sources; TakeFromModel is the default zero value, TakeFromView is 1.
/// </summary>
public enum NguiBindingInitialValue
{
    TakeFromModel,
    TakeFromView
}
