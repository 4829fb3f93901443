/// <summary>
/// Three emit types numbered 0 to 2; Default is the zero value.
/// </summary>
public enum MecanimEventEmitTypes
{
    Default,
    Upwards,
    Broadcast
}
