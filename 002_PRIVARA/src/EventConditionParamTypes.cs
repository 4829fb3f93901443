/// <summary>
/// Three parameter types numbered 0 to 2, with Int as the default value.
/// </summary>
public enum EventConditionParamTypes
{
    Int,
    Float,
    Boolean
}
