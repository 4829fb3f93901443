/// <summary>
/// Mutable value type of four ints and a MecanimEvent reference, copied on assignment.
/// </summary>
public struct EventContext
{
    public int controllerId;
    public int layer;
    public int stateHash;
    public int tagHash;
    public MecanimEvent current;
}
