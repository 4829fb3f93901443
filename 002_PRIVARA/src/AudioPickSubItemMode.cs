/// <summary>
/// Seven sub-item pick modes numbered 0 to 6; Disabled is the default zero value.
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
}
