/// <summary>
/// Five parameter types numbered 0 to 4, with None as the default zero value.
/// </summary>
public enum MecanimEventParamTypes
{
    None,
    Int32,
    Float,
    String,
    Boolean
}
